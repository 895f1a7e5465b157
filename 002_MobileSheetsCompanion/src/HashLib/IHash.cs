namespace HashLib
{
    /// <summary>
    /// A hash algorithm; IWithKey adds a key to it.
    /// </summary>
    public interface IHash
    {
    }
}
