using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using MobileSheetsCompanion.PageOrder;
using MobileSheetsPro;
using PdfSharp.Drawing;
using SkiaSharp;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

/// <summary>PDF jobs on PDFs and images the tests make.</summary>
public class PdfJobTests
{
    private static string TempPath(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pdfjobs-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    // A PDF with one page per width (mm, 100 mm high), a black box on each page.
    private static string MakePdf(string password, params double[] widthsMm)
    {
        string path = TempPath("doc.pdf");
        var doc = new PdfSharp.Pdf.PdfDocument();
        foreach (double w in widthsMm)
        {
            var page = doc.AddPage();
            page.Width = XUnit.FromMillimeter(w);
            page.Height = XUnit.FromMillimeter(100);
            using var gfx = XGraphics.FromPdfPage(page);
            gfx.DrawRectangle(XBrushes.Black, 10, 10, 100, 100);
        }
        if (password != null)
            doc.SecuritySettings.UserPassword = password;
        doc.Save(path);
        return path;
    }

    private static SongFile MakeFile(string path, int type, int pages) =>
        new SongFile(path, FilePath.FILE_SOURCE_INTERNAL, type, "1-" + pages, pages, 0, 0, 0) { LocalPath = path, IsFromTablet = false };

    // A protected PDF opens with its password; 3 pages; a rendered page has ink; closing releases it.
    [Fact]
    public async Task PdfOpensWithPasswordAndRendersPages()
    {
        SongFile file = MakeFile(MakePdf("secret", 100, 120, 140), FilePath.FILE_TYPE_PDF, 3);
        var fileManager = new FileManager();

        int id = await fileManager.LoadPdf(file, null, "secret", true, 0);

        Assert.True(id >= 0);
        Assert.Equal(3, await fileManager.GetNumOfPages(null, file));
        int w = PdfLibrary.GetImageWidth(file, 1, 0), h = PdfLibrary.GetImageHeight(file, 1, 0);
        Assert.Equal((340, 283), (w, h));
        Assert.True(PdfLibrary.RenderBitmap(file, 1, 1, 1, 0, 0, 0, w, h, false, ref w, ref h, out byte[] bytes));
        Assert.Contains(Enumerable.Range(0, bytes.Length / 4), i => bytes[i * 4] < 128);
        // the reference count LoadPdf sets lets the last release close the document
        Assert.True(PdfLibrary.ClearDocument(file));
        Assert.Equal(0, PdfLibrary.GetPdfPageCount(id));
    }

    // The wrong password opens nothing and asks for one (FileManager then shows PasswordDialog).
    [Fact]
    public void WrongPasswordIsRefused()
    {
        string path = MakePdf("secret", 100);
        bool needPassword = false;

        Assert.Equal(-1, PdfLibrary.LoadPdf(path, ref needPassword, "wrong", false));
        Assert.True(needPassword);
    }

    // A PDF (2 pages), an image, a blank page and a PDF (1 page) become one 5-page PDF in that order.
    [AvaloniaFact]
    public async Task CombineFilesKeepsPagesInOrder()
    {
        string png = TempPath("photo.png");
        using (var bmp = new SKBitmap(400, 200))
        {
            bmp.Erase(SKColors.Gray);
            using var data = bmp.Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(png, data.ToArray());
        }
        var song = new Song();
        song.AddFile(MakeFile(MakePdf(null, 100, 120), FilePath.FILE_TYPE_PDF, 2), true);
        song.AddFile(MakeFile(png, FilePath.FILE_TYPE_IMAGE, 1), true);
        song.AddFile(MakeFile(TempPath("blank"), FilePath.FILE_TYPE_BLANK, 1), true);
        song.AddFile(MakeFile(MakePdf(null, 150), FilePath.FILE_TYPE_PDF, 1), true);
        string output = null;
        var combiner = new FileCombiner(song, new List<int> { 0, 1, 2, 3 }, song.Files.Select(f => f.Path).ToList(), false,
            (c, s) => { c.EndCombine(true); output = c.OutputPath; return Task.CompletedTask; },
            (c, f) => Task.CompletedTask);

        Assert.True(await combiner.Start());

        using var result = PdfSharp.Pdf.IO.PdfReader.Open(output, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
        var widths = result.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => (int)Math.Round(p.Width.Millimeter)).ToList();
        Assert.Equal(new[] { 100, 120, 106, 210, 150 }, widths);
    }

    // A 210x100 mm page (595x283) fits the 180x240 box by its width, at twice the density: 360x172.
    [AvaloniaFact]
    public async Task ThumbnailHasTheBoxSize()
    {
        bool needPassword = false;
        int doc = PdfLibrary.LoadPdf(MakePdf(null, 210, 210), ref needPassword, "", false);
        var rendered = new TaskCompletionSource<WriteableBitmap>();
        var renderer = new ThumbnailRenderer(doc, new CustomPageOrder("1-2"), new List<int> { 0, 0 },
            (page, pdfPage, bitmap, id) => rendered.TrySetResult(bitmap));

        renderer.StartRendering();
        renderer.RenderPage(1, 7);
        WriteableBitmap thumb = await rendered.Task.WaitAsync(TimeSpan.FromSeconds(20));
        renderer.StopRendering();

        Assert.Equal(new Avalonia.PixelSize(360, 172), thumb.PixelSize);
    }
}
