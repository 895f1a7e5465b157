using SkiaSharp;

namespace MobileSheetsPro;

/// <summary>
/// Renders one page of a song (PDF page, image file, blank page, text or ChordPro page) into a BitmapData taken from
/// BMM, turned by the page's rotation and cut to its crop bounds when asked. The scale is the
/// caller's (SetScale), the one that gives a page as wide as the default 210 mm PDF page
/// (SetPdfPageScale), the display density (ScaleToScreen) or 1; RenderPage hands it back, so crop
/// bounds found in the bitmap divide back into page units.
/// </summary>
public class BitmapRenderer
{
    public bool ProcessRotation { get; set; } = true;
    public bool ProcessCropping { get; set; } = true;
    public bool ScaleToScreen { get; set; } = true;

    private double _scaleX = -1, _scaleY = -1;
    private bool _pdfPageScale;
    // PDFs this renderer opened itself, closed again by Clear.
    private readonly List<SongFile> _loadedFiles = new();

    /// <summary>The laid-out text and ChordPro documents, one per file, kept until Clear.</summary>
    public Dictionary<SongFile, TextDocument> TextDocMap { get; } = new();

    public void SetScale(double scaleX, double scaleY)
    {
        _scaleX = scaleX;
        _scaleY = scaleY;
        _pdfPageScale = false;
    }

    public void SetPdfPageScale()
    {
        _pdfPageScale = true;
        _scaleX = _scaleY = -1;
    }

    /// <summary>
    /// page is the song's page index. Returns null when the page, its file or its document can't
    /// be had.
    /// </summary>
    public virtual BitmapData RenderPage(Song song, SongFile file, int page, out NPointF scale)
    {
        scale = new NPointF(1, 1);
        PageInfo info = song?.GetPageInfo(page);
        if (info == null || file == null)
            return null;
        try
        {
            if (file.IsPdf && file.DocumentId < 0)
            {
                bool needPassword = false;
                int id = PdfLibrary.LoadPdf(file.Path, ref needPassword, file.Password ?? "", true);
                if (id < 0)
                    return null;
                file.DocumentId = id;
                _loadedFiles.Add(file);
            }

            int rotation = ProcessRotation ? info.Rotation : 0;
            NPointF size = new FileManager().GetPageSize(info, null);
            if (size == null || size.X <= 0 || size.Y <= 0)
                return null;
            // GetPageSize swaps the sides for 90/270; the render works on the unturned page.
            if (info.Rotation == 90 || info.Rotation == 270)
                size = new NPointF(size.Y, size.X);

            if (_scaleX > 0)
                scale = new NPointF(_scaleX, _scaleY);
            else if (_pdfPageScale)
                scale = new NPointF(PdfLibrary.GetPixels(210, 96) / size.X, PdfLibrary.GetPixels(210, 96) / size.X);
            else if (ScaleToScreen)
                scale = new NPointF(DisplayConfig.Density, DisplayConfig.Density);

            int width = Math.Max(1, (int)(size.X * scale.X));
            int height = Math.Max(1, (int)(size.Y * scale.Y));
            BitmapData data;
            if (file.IsPdf)
            {
                if (!PdfLibrary.RenderBitmap(file, file.GetPage(info.RelativePage), scale.X, scale.Y, rotation, 0, 0,
                                             width, height, false, ref width, ref height, out byte[] bytes))
                    return null;
                data = BMM.Instance.AddBitmapData(bytes, width, height);
            }
            else if (file.IsImage || file.IsBlank)
            {
                using var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul));
                using (var canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.White);
                    if (file.IsImage)
                    {
                        using var image = SKBitmap.Decode(file.Path);
                        if (image == null)
                            return null;
                        using var paint = new SKPaint { FilterQuality = SKFilterQuality.High };
                        canvas.DrawBitmap(image, new SKRect(0, 0, width, height), paint);
                    }
                }
                data = BMM.Instance.AddBitmapData(bitmap.Bytes, width, height);
                if (rotation != 0)
                    data = BitmapData.Rotate(data, rotation);
            }
            else if (file.IsText || file.IsChordPro)
            {
                if (!TextDocMap.TryGetValue(file, out TextDocument doc) || doc == null)
                {
                    doc = file.IsChordPro ? new ChordProDocument(DisplayConfig.Density) : new TextDocument(DisplayConfig.Density);
                    doc.DocFile = file;
                    if (!TextDocument.InitializeTextDocument(doc, file, true))
                        return null;
                    TextDocMap[file] = doc;
                }
                using var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul));
                using (var canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.White);
                    canvas.Scale((float)scale.X, (float)scale.Y);
                    doc.Render(canvas, file.GetPage(info.RelativePage));
                }
                data = BMM.Instance.AddBitmapData(bitmap.Bytes, width, height);
                if (rotation != 0)
                    data = BitmapData.Rotate(data, rotation);
            }
            else
            {
                return null;
            }

            if (ProcessCropping && info.IsCropped)
            {
                NRect b = info.Bounds;
                data = BitmapData.Crop(data, (int)(b.Left * scale.X), (int)(b.Top * scale.Y),
                                       (int)(b.Width * scale.X), (int)(b.Height * scale.Y));
            }
            return data;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>Closes the documents this renderer opened.</summary>
    public virtual void Clear()
    {
        foreach (var file in _loadedFiles)
            PdfLibrary.ClearDocument(file);
        _loadedFiles.Clear();
        foreach (var doc in TextDocMap.Values)
            doc?.Cleanup();
        TextDocMap.Clear();
    }
}

/// <summary>A raw page: no crop unless asked, so crop bounds can be measured on it.</summary>
public class SinglePageRenderer : BitmapRenderer
{
    public SinglePageRenderer()
    {
        ProcessCropping = false;
    }
}

/// <summary>A page as the song shows it (rotation and crop unless turned off).</summary>
public class SimpleRenderer : BitmapRenderer
{
}
