// Stand-in for IronPdf's PdfDocument (the commercial IronPdf library is not served): the members the
// code calls, done with PDFsharp (open, pages, copy/insert/remove, save, metadata) and PDFtoImage (render).
using IronSoftware.Drawing;
using IronSoftware.Exceptions;
using PdfSharp.Pdf.IO;
using SharpDoc = PdfSharp.Pdf.PdfDocument;

namespace IronPdf
{
    public class PdfDocument : IDisposable
    {
        internal SharpDoc Doc;
        // PDFsharp imports pages only from a document opened for import.
        private readonly bool _import;

        internal PdfDocument(SharpDoc doc, bool import)
        {
            Doc = doc;
            _import = import;
        }

        /// <summary>A new document with one blank page; width and height in millimetres.</summary>
        public PdfDocument(double width, double height) : this(new SharpDoc(), false)
        {
            var page = Doc.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromMillimeter(width);
            page.Height = PdfSharp.Drawing.XUnit.FromMillimeter(height);
        }

        public static PdfDocument FromFile(string path, string password = "", string ownerPassword = "",
            Rendering.ChangeTrackingModes trackChanges = Rendering.ChangeTrackingModes.AutoChangeTracking)
        {
            try
            {
                string pw = string.IsNullOrEmpty(password) ? ownerPassword : password;
                return new PdfDocument(PdfReader.Open(path, pw ?? "", PdfDocumentOpenMode.Import), true);
            }
            catch (Exception e) when (e is PdfReaderException or InvalidOperationException)
            {
                // A file that can't be read is the library's native error; "password" is in the
                // message when one is needed or wrong.
                throw new IronSoftwareNativeException(e.Message.Contains("password", StringComparison.OrdinalIgnoreCase)
                    ? "The document needs a valid password: " + e.Message : e.Message);
            }
        }

        public int PageCount => Doc.PageCount;

        public IReadOnlyList<PdfPage> Pages => Doc.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => new PdfPage(p)).ToList();

        public PdfMetaData MetaData => new PdfMetaData(Doc);

        private SharpDoc ImportSource()
        {
            if (_import)
                return Doc;
            var ms = new MemoryStream(ToBytes());
            return PdfReader.Open(ms, PdfDocumentOpenMode.Import);
        }

        public PdfDocument CopyPage(int pageIndex)
        {
            var copy = new SharpDoc();
            copy.AddPage(ImportSource().Pages[pageIndex]);
            return new PdfDocument(copy, false);
        }

        public PdfDocument InsertPdf(PdfDocument other, int atIndex)
        {
            var src = other.ImportSource();
            for (int i = 0; i < src.PageCount; i++)
                Doc.Pages.Insert(atIndex + i, src.Pages[i]);
            return this;
        }

        public PdfDocument RemovePage(int pageIndex)
        {
            Doc.Pages.RemoveAt(pageIndex);
            return this;
        }

        public PdfDocument SaveAs(string fileName, bool saveAsRevision = false)
        {
            System.IO.File.WriteAllBytes(fileName, ToBytes());
            return this;
        }

        private byte[] ToBytes()
        {
            if (_import)
                using (var copy = CopyAll())
                    return copy.ToBytes();
            var ms = new MemoryStream();
            Doc.Save(ms, false);
            return ms.ToArray();
        }

        private PdfDocument CopyAll()
        {
            var copy = new SharpDoc();
            foreach (var p in Doc.Pages)
                copy.AddPage(p);
            return new PdfDocument(copy, false);
        }

        /// <summary>Renders one page into a bitmap of at most width x height pixels at the given dpi.</summary>
        public AnyBitmap PageToBitmap(int pageIndex, int imageMaxWidth, int imageMaxHeight, int dpi = 96, bool flatten = false)
        {
            var options = new PDFtoImage.RenderOptions(Dpi: dpi, Width: imageMaxWidth > 0 ? imageMaxWidth : null,
                Height: imageMaxHeight > 0 ? imageMaxHeight : null, WithAnnotations: true, WithFormFill: flatten,
                BackgroundColor: SkiaSharp.SKColors.White);
#pragma warning disable CA1416
            return new AnyBitmap(PDFtoImage.Conversion.ToImage(ToBytes(), pageIndex, null, options));
#pragma warning restore CA1416
        }

        public void Dispose()
        {
            Doc?.Dispose();
            Doc = null;
        }
    }

    /// <summary>One page; Width and Height in millimetres.</summary>
    public class PdfPage
    {
        private readonly PdfSharp.Pdf.PdfPage _page;
        internal PdfPage(PdfSharp.Pdf.PdfPage page) => _page = page;
        public double Width => _page.Width.Millimeter;
        public double Height => _page.Height.Millimeter;
    }

    /// <summary>The document information entries.</summary>
    public class PdfMetaData
    {
        private readonly SharpDoc _doc;
        internal PdfMetaData(SharpDoc doc) => _doc = doc;

        public Dictionary<string, string> GetMetaDataDictionary()
        {
            var map = new Dictionary<string, string>();
            foreach (var key in _doc.Info.Elements.Keys)
                map[key.TrimStart('/')] = _doc.Info.Elements.GetString(key);
            return map;
        }
    }
}
