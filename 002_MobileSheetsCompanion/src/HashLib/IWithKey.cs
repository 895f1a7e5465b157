/*
 * Extends IHash with a settable byte-array key and an optional key length.
 */
namespace HashLib
{
    public interface IWithKey : IHash
    {
        byte[] Key { get; set; }

        int? KeyLength { get; }
    }
}
