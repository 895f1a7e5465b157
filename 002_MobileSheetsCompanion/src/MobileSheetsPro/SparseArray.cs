/*
 * Dictionary subclasses with Android-style Get and Put, where Get returns a default instead of
 * throwing on a missing key.
 */
namespace MobileSheetsPro;

/// <summary>
/// Integer-keyed maps in the Android style: Get returns the default for a missing key.
/// </summary>
public class SparseArray<T> : Dictionary<int, T>
{
    public SparseArray()
    {
    }

    public SparseArray(IDictionary<int, T> other) : base(other)
    {
    }

    /// <summary>
    /// A missing key gives default(T): null for reference types, 0 for int.
    /// </summary>
    public T Get(int key) => TryGetValue(key, out T value) ? value : default;

    public void Put(int key, T value) => this[key] = value;

    /// <summary>
    /// Overwrites an existing key, where Dictionary.Add would throw.
    /// </summary>
    public void Append(int key, T value) => this[key] = value;
}

public class SparseBooleanArray : Dictionary<int, bool>
{
    /// <summary>
    /// defValue is returned only when the key is absent.
    /// </summary>
    public bool Get(int key, bool defValue = false) => TryGetValue(key, out bool value) ? value : defValue;

    public void Put(int key, bool value) => this[key] = value;
}

public class SparseIntArray : Dictionary<int, int>
{
    public int Get(int key, int defValue = 0) => TryGetValue(key, out int value) ? value : defValue;

    public void Put(int key, int value) => this[key] = value;
}
