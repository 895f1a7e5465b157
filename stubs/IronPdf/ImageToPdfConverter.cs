// Stand-in for IronPdf's ImageToPdfConverter, ChromePdfRenderOptions, ImageBehavior and ChangeTrackingModes:
// an image becomes a one-page PDF (PDFsharp), the page cut to the image at 96 pixels per inch.
using IronSoftware.Drawing;
using PdfSharp.Drawing;
using SkiaSharp;

namespace IronPdf
{
    public class ChromePdfRenderOptions
    {
        public double MarginTop { get; set; }
        public double MarginLeft { get; set; }
        public double MarginRight { get; set; }
        public double MarginBottom { get; set; }
    }

    public static class ImageToPdfConverter
    {
        public static PdfDocument ImageToPdf(AnyBitmap image, Imaging.ImageBehavior behavior = Imaging.ImageBehavior.CropPage, ChromePdfRenderOptions options = null)
        {
            options ??= new ChromePdfRenderOptions();
            SKBitmap bmp = (SKBitmap)image;
            using var png = new MemoryStream();
            bmp.Encode(png, SKEncodedImageFormat.Png, 100);
            png.Position = 0;

            // margins are in millimetres, the image in points at 96 pixels per inch
            double w = bmp.Width * 0.75, h = bmp.Height * 0.75;
            double l = XUnit.FromMillimeter(options.MarginLeft).Point, t = XUnit.FromMillimeter(options.MarginTop).Point;
            var doc = new PdfSharp.Pdf.PdfDocument();
            var page = doc.AddPage();
            page.Width = XUnit.FromPoint(w + l + XUnit.FromMillimeter(options.MarginRight).Point);
            page.Height = XUnit.FromPoint(h + t + XUnit.FromMillimeter(options.MarginBottom).Point);
            using (var gfx = XGraphics.FromPdfPage(page))
            using (var ximg = XImage.FromStream(png))
                gfx.DrawImage(ximg, l, t, w, h);
            return new PdfDocument(doc, false);
        }
    }
}

namespace IronPdf.Imaging
{
    public enum ImageBehavior { CropPage }
}

namespace IronPdf.Rendering
{
    public enum ChangeTrackingModes { AutoChangeTracking }
}
