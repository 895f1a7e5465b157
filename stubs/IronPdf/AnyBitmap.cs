// Stand-in for IronSoftware.Drawing.AnyBitmap and IronSoftware.Exceptions.IronSoftwareNativeException
// (from the commercial IronPdf library): a bitmap that converts to and from SkiaSharp's SKBitmap.
using SkiaSharp;

namespace IronSoftware.Drawing
{
    public class AnyBitmap : IDisposable
    {
        private SKBitmap _bitmap;
        public AnyBitmap(SKBitmap bitmap) => _bitmap = bitmap;

        public static explicit operator SKBitmap(AnyBitmap bitmap) => bitmap._bitmap;
        public static implicit operator AnyBitmap(SKBitmap bitmap) => new AnyBitmap(bitmap);

        public void Dispose() => _bitmap?.Dispose();
    }
}

namespace IronSoftware.Exceptions
{
    public class IronSoftwareNativeException : Exception
    {
        public IronSoftwareNativeException(string message) : base(message) { }
    }
}
