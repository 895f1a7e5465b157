/*
 * Holds one named layer of annotations for a page, with a visibility flag, an Index, an Active
 * flag and a separate list of integer counts. Callers read and change the annotation list through
 * index-based helpers. Two of these helpers, Remove and GetAnnotation, return null for a bad
 * index; the rest follow List behaviour and throw. Clone can either share the annotation objects
 * or clone each one.
 */
namespace MobileSheetsPro;

public class AnnotationLayer
{
    private int _id;
    private string? _name;
    private int _page;
    private int _absolutePage;
    private bool _visible;
    private List<MobileSheetsPro.Annotations.Annotation> _annotations = new();
    private int _index;
    /// <summary>
    /// Separate from Count, which is the number of annotations. This list stays empty until
    /// InitializeCounts fills it.
    /// </summary>
    private List<int> _counts = new();
    private bool _active = false;
    
    public int Id
    {
        get => _id;
        set => _id = value;
    }
    
    public string? Name
    {
        get => _name;
        set => _name = value;
    }
    
    public int Page
    {
        get => _page;
        set => _page = value;
    }
    
    public int AbsolutePage
    {
        get => _absolutePage;
        set => _absolutePage = value;
    }

    public bool IsVisible
    {
        get => _visible;
        set => _visible = value;
    }

    public List<MobileSheetsPro.Annotations.Annotation> Annotations
    {
        get => _annotations;
        set => _annotations = value;
    }

    public int Index
    {
        get => _index;
        set => _index = value;
    }

    public List<int> Counts
    {
        get => _counts;
        private set => _counts = value;
    }

    public int Count
    {
        get
        {
            return _annotations.Count;
        }
    }

    public bool Active
    {
        get => _active;
        set => _active = value;
    }

    public AnnotationLayer(int id, string name, int page, bool visible, int index)
    {
        Id = id;
        Name = name;
        Page = page;
        IsVisible = visible;
        Index = index;
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes the caller makes to it change this layer.
    /// </summary>
    public List<MobileSheetsPro.Annotations.Annotation> GetAnnotations()
    {
        return _annotations;
    }
    
    public MobileSheetsPro.Annotations.Annotation Get(int index)
    {
        return _annotations[index];
    }
    
    public int IndexOf(MobileSheetsPro.Annotations.Annotation ann)
    {
        return _annotations.IndexOf(ann);
    }
    
    /// <summary>
    /// Unlike Get, Set and the indexer, an index outside 0..Count-1 returns null here instead of
    /// throwing.
    /// </summary>
    public MobileSheetsPro.Annotations.Annotation Remove(int index)
    {
        if (index < 0 || index >= _annotations.Count) return null;
        
        var ann = _annotations[index];
        _annotations.RemoveAt(index);
        return ann;
    }
    
    public void Add(MobileSheetsPro.Annotations.Annotation annotation)
    {
        _annotations.Add(annotation);
    }
    
    public void Add(int index, MobileSheetsPro.Annotations.Annotation annotation)
    {
        _annotations.Insert(index, annotation);
    }
    
    public void Set(int index, MobileSheetsPro.Annotations.Annotation annotation)
    {
        _annotations[index] = annotation;
    }
    
    public MobileSheetsPro.Annotations.Annotation this[int i]
    {
        get
        {
            return _annotations[i];
        }
        set
        {
            _annotations[i] = value;
        }
    }

    /// <summary>
    /// Counts are always copied into the new layer's own list. With deepCloneAnnotations false,
    /// both layers hold the same Annotation objects, so editing one edits the other.
    /// </summary>
    public AnnotationLayer Clone(bool deepCloneAnnotations)
    {
        var copy = new AnnotationLayer(Id, Name, Page, IsVisible, Index);
        copy.Counts.AddRange(Counts);
        if (deepCloneAnnotations)
        {
            foreach (var ann in _annotations)
            {
                copy.Annotations.Add(ann.Clone());
            }
        }
        else
        {
            copy.Annotations.AddRange(_annotations);
        }

        return copy;
    }
    
    public MobileSheetsPro.Annotations.Annotation? GetAnnotation(int index)
    {
        if (index < 0 || index >= _annotations.Count) return null;
        return _annotations[index];
    }

    /// <summary>
    /// Resets Counts to exactly 15 zeros, discarding any earlier entries.
    /// </summary>
    public void InitializeCounts()
    {
        _counts.Clear();
        for (var i = 0; i < 15; i++)
        {
            _counts.Add(0);
        }
    }
}
