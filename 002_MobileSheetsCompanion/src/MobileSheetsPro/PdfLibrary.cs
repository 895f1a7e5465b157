/*
 * Keeps every opened PDF in a static table keyed by an integer id, and renders, measures and
 * releases pages by that id, given either directly or read from a SongFile's DocumentId. LoadPdf
 * resolves the path, opens the file, stores the document with a reference count of one and returns
 * the new id. ClearDocument lowers that count and disposes the document when it reaches zero,
 * while ForceClearDocument and ClearCaches dispose it whatever the count. Every method that
 * touches the tables takes the same static lock, so loads, renders and releases run one at a time
 * across threads. Page sizes are converted to pixels at 72 dpi by GetPixels and GetPixelsI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using IronPdf;
using IronSoftware.Drawing;
using SkiaSharp;

namespace MobileSheetsPro
{
    /// <summary>
    /// This class wraps the PDF library.  An abstraction layer to avoid effort to port to a different PDF library.
    /// </summary>
    public class PdfLibrary
    {
        /// <summary>
        /// The one lock used by all the static members. A render holds it for the whole
        /// rasterization, so calls on any other document wait until the render finishes.
        /// </summary>
        private static object _mutex = new object();

        /// <summary>
        /// Open documents by id. Ids handed out by LoadPdf are positive, and the lookups here skip
        /// negative ids, so a negative DocumentId means the file has no loaded document.
        /// </summary>
        public static Dictionary<int, IronPdf.PdfDocument> _docMap = new Dictionary<int, IronPdf.PdfDocument>();
        /// <summary>
        /// Outstanding holders per id. LoadPdf adds this entry together with the _docMap entry, and
        /// each removal path here removes both together.
        /// </summary>
        private static Dictionary<int, int> _docRefCountMap = new Dictionary<int, int>();
        /// <summary>
        /// The last id handed out. It is incremented before use, so the first id is 1. ClearCaches
        /// does not reset it, so later loads get fresh ids.
        /// </summary>
        private static int _docId = 0;


        public static void Initialize()
        {
            string licenseKey = "YOUR-IRONPDF-LICENSE-KEY";
            // The key is applied only when IronPdf reports it as valid; otherwise the license
            // setting is left unchanged.
            if (IronPdf.License.IsValidLicense(licenseKey))
            {
                IronPdf.License.LicenseKey = licenseKey;
            }
        }
        
        /// <summary>
        /// Returns the page count of a loaded document, or 0 when the id is negative or not loaded.
        /// A return of 0 therefore does not tell an empty document apart from a missing one.
        /// </summary>
        public static int GetPdfPageCount(int documentId)
        {
            lock (_mutex)
            {
                if (documentId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(documentId, out doc))
                    {
                        return doc.PageCount;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as the id overload, but the id is read from the file. A file whose
        /// DocumentId was set negative by a release gives 0.
        /// </summary>
        public static int GetPdfPageCount(SongFile file)
        {
            lock (_mutex)
            {
                int docId = file.DocumentId;
                if (docId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(docId, out doc))
                    {
                        return doc.PageCount;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Renders one page of the file's document to raw 4-byte pixels in bytes and returns true.
        /// It returns false, with bytes null, when the file has no loaded document. bpWidth and
        /// bpHeight work both ways: on input they set the size of the cropped bitmap, and on output
        /// they hold the size of the returned pixels after any crop and rotation.
        /// </summary>
        public static bool RenderBitmap(SongFile file, int pageNum, double zoomX, double zoomY,
                                        int rotation, int left, int top, int width, int height, bool savePage,
                                        ref int bpWidth, ref int bpHeight, out byte[] bytes)
        {
            bytes = null;
            lock (_mutex)
            {
                int docId = file.DocumentId;
                if (docId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(docId, out doc))
                    {
                        // Copying the page into its own one-page document lets the rest of the
                        // method address it as page 0. The using block disposes that copy on every
                        // return path.
                        using (IronPdf.PdfDocument pageDoc = doc.CopyPage(pageNum))
                        {
                            // Calculate dimensions with zoom
                            int renderWidth = (int)(GetPixels(pageDoc.Pages[0].Width) * zoomX);
                            // Example: a page width of 210 converts to about 595.3 pixels at 72
                            // dpi, so zoomX 2.0 gives a renderWidth of 1190 after truncation.
                            int renderHeight = (int)(GetPixels(pageDoc.Pages[0].Height) * zoomY);
                            
                            int dpi = 96;
                            // The dpi rises only when zooming in. A zoomX of 2.0 gives 96 * 2.0 *
                            // 1.5 = 288, while any zoomX of 1 or less keeps 96. zoomY never
                            // affects it.
                            if (zoomX > 1)
                            {
                                dpi = (int)(dpi * zoomX * 1.5);
                            }

                            AnyBitmap pageBitmap = pageDoc.PageToBitmap(0, renderWidth, renderHeight, dpi, false);
                            // The library bitmap is converted to a SkiaSharp bitmap so that
                            // cropping, format conversion and pixel access all go through
                            // SkiaSharp.
                            SKBitmap outputBitmap = (SKBitmap)pageBitmap;

                            // Handle cropping if needed
                            if (left != 0 || top != 0 || renderWidth != width || renderHeight != height)
                            {
                                // Cropping runs whenever the offset is nonzero or the requested
                                // size differs from the rendered size. The width x height region
                                // at (left, top) of the render is scaled into a new opaque bitmap
                                // whose size comes from the incoming bpWidth and bpHeight.
                                SKBitmap bmp = new SKBitmap(bpWidth, bpHeight, isOpaque: true);
                                using (var canvas = new SKCanvas(bmp))
                                {
                                    canvas.DrawBitmap(outputBitmap,
                                                      new SKRect(left, top, left + width, top + height),
                                                      new SKRect(0, 0, bpWidth, bpHeight),
                                                      null);
                                }
                                // The full-page render is disposed once its pixels have been drawn
                                // into the cropped bitmap, which then takes its place.
                                outputBitmap.Dispose();
                                outputBitmap = bmp;
                            }

                            // Convert to appropriate color type
                            if (OperatingSystem.IsMacOS() && outputBitmap.ColorType != SKColorType.Rgba8888)
                            {
                                // Pixel order is RGBA on macOS and BGRA elsewhere. A bitmap
                                // already in the wanted order is used as is; otherwise its pixels
                                // are converted into a new bitmap of the same size.
                                var copy = new SKBitmap(new SKImageInfo(outputBitmap.Width, outputBitmap.Height, SKColorType.Rgba8888));
                                outputBitmap.CopyTo(copy, SKColorType.Rgba8888);
                                outputBitmap = copy;
                            }
                            else if (!OperatingSystem.IsMacOS() && outputBitmap.ColorType != SKColorType.Bgra8888)
                            {
                                var copy = new SKBitmap(new SKImageInfo(outputBitmap.Width, outputBitmap.Height, SKColorType.Bgra8888));
                                outputBitmap.CopyTo(copy, SKColorType.Bgra8888);
                                outputBitmap = copy;
                            }

                            // ByteCount covers the whole final bitmap, and bpWidth and bpHeight
                            // are updated to its size before the pixels are copied.
                            bytes = new byte[outputBitmap.ByteCount];
                            bpWidth = outputBitmap.Width;
                            bpHeight = outputBitmap.Height;
                            // Copies the pixel buffer out of SkiaSharp's unmanaged memory into the
                            // managed array, so bytes stays valid after the bitmap is disposed
                            // below.
                            Marshal.Copy(outputBitmap.GetPixels(), bytes, 0, bytes.Length);

                            // Apply rotation if needed
                            if (rotation != 0)
                            {
                                // A nonzero rotation is applied to the copied bytes rather than to
                                // the bitmap, and the buffer and dimensions that BitmapData.Rotate
                                // returns become the result.
                                var resBm = BitmapData.Rotate(new BitmapData(bytes, bpWidth, bpHeight, bytes.Length), rotation);
                                bytes = resBm.RawData;
                                bpWidth = resBm.Width;
                                bpHeight = resBm.Height;
                            }

                            // Disposes whichever bitmap ended up final: the render, the crop or
                            // the converted copy.
                            outputBitmap.Dispose();
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Same pipeline as the SongFile overload, but looked up by id. Here canvasWidth and
        /// canvasHeight set the size of the source region taken from the rendered page.
        /// </summary>
        public static bool RenderBitmap(int documentId, int pageNum, double zoomX, double zoomY,
                                        int rotation, int left, int top, int canvasWidth, int canvasHeight, bool savePage,
                                        ref int bpWidth, ref int bpHeight, out byte[] bytes)
        {
            bytes = null;
            lock (_mutex)
            {
                if (documentId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(documentId, out doc))
                    {
                        using (IronPdf.PdfDocument pageDoc = doc.CopyPage(pageNum))
                        {
                            // Calculate dimensions with zoom
                            int renderWidth = (int)(GetPixels(pageDoc.Pages[0].Width) * zoomX);
                            int renderHeight = (int)(GetPixels(pageDoc.Pages[0].Height) * zoomY);
                            
                            int dpi = 96;
                            if (zoomX > 1)
                            {
                                dpi = (int)(dpi * zoomX * 1.5);
                            }

                            AnyBitmap pageBitmap = pageDoc.PageToBitmap(0, renderWidth, renderHeight, dpi, false);
                            SKBitmap outputBitmap = (SKBitmap)pageBitmap;

                            // Handle cropping if needed
                            if (left != 0 || top != 0 || canvasWidth != renderWidth || canvasHeight != renderHeight)
                            {
                                // Same crop as in the SongFile overload: the canvasWidth x
                                // canvasHeight region at (left, top) is scaled into a bpWidth x
                                // bpHeight bitmap.
                                SKBitmap bmp = new SKBitmap(bpWidth, bpHeight, isOpaque: true);
                                using (var canvas = new SKCanvas(bmp))
                                {
                                    canvas.DrawBitmap(outputBitmap,
                                                      new SKRect(left, top, left + canvasWidth, top + canvasHeight), 
                                                      new SKRect(0, 0, bpWidth, bpHeight), 
                                                      null);
                                }
                                outputBitmap.Dispose();
                                outputBitmap = bmp;
                            }

                            // Convert to appropriate color type
                            if (OperatingSystem.IsMacOS() && outputBitmap.ColorType != SKColorType.Rgba8888)
                            {
                                var copy = new SKBitmap(new SKImageInfo(outputBitmap.Width, outputBitmap.Height, SKColorType.Rgba8888));
                                outputBitmap.CopyTo(copy, SKColorType.Rgba8888);
                                outputBitmap = copy;
                            }
                            else if (!OperatingSystem.IsMacOS() && outputBitmap.ColorType != SKColorType.Bgra8888)
                            {
                                var copy = new SKBitmap(new SKImageInfo(outputBitmap.Width, outputBitmap.Height, SKColorType.Bgra8888));
                                outputBitmap.CopyTo(copy, SKColorType.Bgra8888);
                                outputBitmap = copy;
                            }

                            bytes = new byte[outputBitmap.ByteCount];
                            bpWidth = outputBitmap.Width;
                            bpHeight = outputBitmap.Height;
                            Marshal.Copy(outputBitmap.GetPixels(), bytes, 0, bytes.Length);

                            // Apply rotation if needed
                            if (rotation != 0)
                            {
                                BitmapData resBm = BitmapData.Rotate(new BitmapData(bytes, bpWidth, bpHeight, bytes.Length), rotation);
                                bytes = resBm.RawData;
                                bpWidth = resBm.Width;
                                bpHeight = resBm.Height;
                            }

                            outputBitmap.Dispose();
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Disposes every loaded document and empties both tables, whatever the reference counts.
        /// Ids still held by SongFile objects are not reset, but they no longer match any entry, so
        /// lookups with them return 0 or false.
        /// </summary>
        public static void ClearCaches()
        {
            lock (_mutex)
            {
                foreach (var doc in _docMap.Values)
                {
                    doc.Dispose();
                }
                _docMap.Clear();
                _docRefCountMap.Clear();
            }
        }

        //decrement ref count (do not call document.Dispose directly)
        public static bool ClearDocument(SongFile file)
        {
            // Releases one reference. Only when the count reaches zero is the document disposed,
            // both entries removed and the file's DocumentId set to -1. True means the document
            // was disposed; false means it is still referenced or was never loaded.
            lock (_mutex)
            {
                int docId = file.DocumentId;
                if (docId >= 0)
                {
                    int refCount = 0;
                    IronPdf.PdfDocument doc = null;
                    if (_docRefCountMap.TryGetValue(docId, out refCount) && _docMap.TryGetValue(docId, out doc))
                    {
                        // Example: a count of 2 becomes 1 and is stored back, and the method
                        // returns false; the next call brings the count to 0 and disposes the
                        // document.
                        refCount--;
                        _docRefCountMap[docId] = refCount;
                        if (refCount == 0)
                        {
                            doc.Dispose();
                            _docMap.Remove(docId);
                            _docRefCountMap.Remove(docId);
                            file.DocumentId = -1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same release by id. No file is reset here, so a caller that gets true must stop using
        /// this id. A negative id is simply absent from both tables.
        /// </summary>
        public static bool ClearDocument(int docId)
        {
            lock (_mutex)
            {
                IronPdf.PdfDocument doc = null;
                int refCount = 0;
                if (_docRefCountMap.TryGetValue(docId, out refCount) && _docMap.TryGetValue(docId, out doc))
                {
                    refCount--;
                    _docRefCountMap[docId] = refCount;
                    if (refCount == 0)
                    {
                        doc.Dispose();
                        _docMap.Remove(docId);
                        _docRefCountMap.Remove(docId);
                        return true;
                    }
                }
            }
            return false;
        }

        //should almost certainly use ClearDocument instead
        public static bool ForceClearDocument(SongFile file)
        {
            // Disposes the document at once, ignoring its count. Only this file's DocumentId is
            // reset; other SongFile objects holding the same id keep it.
            lock (_mutex)
            {
                int docId = file.DocumentId;
                if (docId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(docId, out doc))
                    {
                        doc.Dispose();
                        _docMap.Remove(docId);
                        _docRefCountMap.Remove(docId);
                        file.DocumentId = -1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the file and registers it, returning the new id. It returns -1 when loading throws
        /// a native IronSoftware error; needPassword is then set to true only if the message
        /// mentions a password, and is otherwise left as passed. Other exception types propagate to
        /// the caller.
        /// </summary>
        public static int LoadPdf(string fileName, ref bool needPassword, string password, bool forceLoad)
        {
            lock (_mutex)
            {
                string fileNameWithPath = GetPath(fileName);
                try
                {
                    IronPdf.PdfDocument doc = IronPdf.PdfDocument.FromFile(fileNameWithPath, password, "", IronPdf.Rendering.ChangeTrackingModes.AutoChangeTracking);
                    if (doc != null)
                    {
                        _docId++;
                        _docMap[_docId] = doc;
                        // ClearDocument releases the document through this count.
                        _docRefCountMap[_docId] = 1;
                        return _docId;
                    }
                }
                catch (IronSoftware.Exceptions.IronSoftwareNativeException e)
                {
                    if (e.Message.Contains("password"))
                    {
                        needPassword = true;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns fileName unchanged when the regex removes nothing. Otherwise the text left after
        /// the removal goes through CommonUtils.GetFileName, and the result is joined to
        /// StorageConfig.NonLocalAppDir. A file already at that path is reused without copying;
        /// otherwise fileName is copied there, and if the copy throws, fileName itself is returned.
        /// </summary>
        protected static string GetPath(string fileName)
        {
            var tempVal = Regex.Replace(fileName, @"file:\/\/([a-zA-Z0-9|\/_~+-////=,:!;@*'()\\]+)", string.Empty);
            if (fileName.Equals(tempVal))
            {
                return tempVal;
            }

            //remove the path to get the raw file name
            string actualFileName = CommonUtils.GetFileName(tempVal);

            //try local path
            string nonLocalDir = StorageConfig.NonLocalAppDir;
            string tempPath = Path.Combine(nonLocalDir, actualFileName);
            if (!System.IO.File.Exists(tempPath))
            {
                //copy the file into the local directory
                try
                {
                    System.IO.File.Copy(fileName, tempPath);
                }
                catch (Exception)
                {
                    return fileName;
                }
            }
            return tempPath;
        }

        /// <summary>
        /// Returns a page's width in pixels, or its height for rotation 90 or 270, because a
        /// quarter turn swaps the axes. Any other rotation value, including 180, uses the width.
        /// Returns 0 when the document is not loaded.
        /// </summary>
        public static int GetImageWidth(SongFile file, int page, int rotation)
        {
            lock (_mutex)
            {
                int docId = file.DocumentId;
                if (docId >= 0)
                {
                    IronPdf.PdfDocument doc = null;
                    if (_docMap.TryGetValue(docId, out doc))
                    {
                        // Swap width/height for 90/270 rotation
                        if (rotation == 90 || rotation == 270)
                        {
                            return GetPixelsI(doc.Pages[page].Height);
                        }
                        return GetPixelsI(doc.Pages[page].Width);
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Height counterpart of GetImageWidth. Example: a 210 x 297 page at rotation 90 reports
        /// the 210 side, which gives 595 pixels.
        /// </summary>
        public static int GetImageHeight(SongFile file, int page, int rotation)
        {
            lock (_mutex)
            {
                int docId = file.DocumentId;
                IronPdf.PdfDocument doc = null;
                if (_docMap.TryGetValue(docId, out doc))
                {
                    // Swap width/height for 90/270 rotation
                    if (rotation == 90 || rotation == 270)
                    {
                        return GetPixelsI(doc.Pages[page].Width);
                    }
                    return GetPixelsI(doc.Pages[page].Height);
                }
                return 0;
            }
        }

        /// <summary>
        /// Same as the SongFile overload, with the id given directly.
        /// </summary>
        public static int GetImageWidth(int documentId, int page, int rotation)
        {
            lock (_mutex)
            {
                IronPdf.PdfDocument doc = null;
                if (_docMap.TryGetValue(documentId, out doc))
                {
                    // Swap width/height for 90/270 rotation
                    if (rotation == 90 || rotation == 270)
                    {
                        return GetPixelsI(doc.Pages[page].Height);
                    }
                    return GetPixelsI(doc.Pages[page].Width);
                }
                return 0;
            }
        }

        /// <summary>
        /// Same as the SongFile height overload, with the id given directly; 90 and 270 report the
        /// width.
        /// </summary>
        public static int GetImageHeight(int documentId, int page, int rotation)
        {
            lock (_mutex)
            {
                IronPdf.PdfDocument doc = null;
                if (_docMap.TryGetValue(documentId, out doc))
                {
                    // Swap width/height for 90/270 rotation
                    if (rotation == 90 || rotation == 270)
                    {
                        return GetPixelsI(doc.Pages[page].Width);
                    }
                    return GetPixelsI(doc.Pages[page].Height);
                }
                return 0;
            }
        }

        /// <summary>
        /// Treats the value as millimetres and converts it at dpi dots per inch: value * dpi /
        /// 25.4. A value of 25.4 gives exactly 72 at the default dpi.
        /// </summary>
        public static double GetPixels(double mm, double dpi = 72.0)
        {
            return mm * (dpi / 25.4);
        }

        /// <summary>
        /// Same conversion, truncated toward zero by the int cast, so 595.27 becomes 595.
        /// </summary>
        public static int GetPixelsI(double mm, double dpi = 72.0)
        {
            return (int)(mm * (dpi / 25.4));
        }
    }
}
