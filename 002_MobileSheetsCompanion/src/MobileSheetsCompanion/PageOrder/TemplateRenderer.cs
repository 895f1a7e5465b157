/*
 * Renders thumbnails of bundled template PDFs, one per entry in the supplied resource list, with
 * the page index choosing which template document is shown. On the first document request every
 * resource is copied from the app assets into the cache directory and loaded through PdfLibrary.
 * The handles and temp paths are kept until ClearDocuments unloads the documents and deletes the
 * files. Rotation and PDF page are fixed at 0, so each thumbnail shows its template's first page
 * unrotated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using MobileSheetsPro;

namespace MobileSheetsCompanion.PageOrder;

public class TemplateRenderer : ThumbnailRenderer
{
    private List<string> tmpFiles = [];
    private List<int> loadedDocs;
    private List<string> rawIds;
    public TemplateRenderer(List<string> rawIds, Action<int, int, WriteableBitmap, int> onThumbnailRendered) : base(-1, null, null, onThumbnailRendered)
    {
        // The list is kept by reference and only read later, on the first GetDocument call.
        this.rawIds = rawIds;
    }
    protected override int GetRotation(int page)
    {
        return 0;
    }
    protected override int GetPdfPage(int page)
    {
        return 0;
    }

    /// <summary>
    /// documentToNotClose keeps one handle loaded, and negative handles are skipped; everything is
    /// reset only if documents were loaded, so the next GetDocument loads them all again.
    /// </summary>
    public void ClearDocuments(int documentToNotClose = -1)
    {
        if (loadedDocs != null)
        {
            foreach (int doc in loadedDocs)
            {
                if (doc != documentToNotClose &
                    doc >= 0)
                    PdfLibrary.ClearDocument(doc);
            }
            foreach (string tmp in tmpFiles)
            {
                MobileSheetsPro.File file = new MobileSheetsPro.File(tmp);
                file.Delete();
            }
            loadedDocs = null;
            tmpFiles = [];
        }
    }
            
    /// <summary>
    /// Loads all templates in one pass on the first call; later calls only index the cached list.
    /// </summary>
    protected override int GetDocument(int page)
    {
        if (loadedDocs == null)
        {
            loadedDocs = [];

            foreach (string templatRes in rawIds)
            {
                try
                {
                    string tmpTemplate = StorageConfig.CacheDir + Path.DirectorySeparatorChar + templatRes;

                    using (Stream input = AssetLoader.Open(new Uri(StorageConfig.ResUri + templatRes)))
                    {
                        // The buffer is sized from the stream length, so the whole asset is read
                        // into memory at once.
                        byte[] data = new byte[input.Length];
                        input.ReadExactly(data, 0, data.Length);

                        //make sure it doesn't exist already
                        MobileSheetsPro.File file = new MobileSheetsPro.File(tmpTemplate);
                        // Removes any copy left at the same path by an earlier load before
                        // writing.
                        file.Delete();

                        using (FileOutputStream fileOutput = new FileOutputStream(tmpTemplate))
                        {
                            fileOutput.Write(data, 0, data.Length);
                        }
                    }
                    tmpFiles.Add(tmpTemplate);

                    bool encrypted = false;
                    int loadedDoc = PdfLibrary.LoadPdf(tmpTemplate, ref encrypted, "", false);
                    loadedDocs.Add(loadedDoc);
                }
                catch(Exception){}
            }
        }
        // With three loaded templates, pages 0 to 2 return their handles and page 3 or higher
        // returns -1.
        if (page < loadedDocs.Count)
        {
            return loadedDocs[page];
        }
        return -1;
    }
}
