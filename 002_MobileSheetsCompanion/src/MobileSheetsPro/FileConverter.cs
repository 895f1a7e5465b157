/*
 * Converts one input file (image or text-based) into a PDF in the app's cache directory, with
 * progress shown in a dialog. Start works out the output path, prepares an in-memory PdfDocument
 * and temp path through InitDoc, then runs ConvertTask, which calls Convert. Convert has the file
 * rendered to bitmaps page by page, and each bitmap is appended to the shared document as a PDF
 * page. When the task finishes, the dialog closes and either the completion or the error callback
 * gets the output path. EndConvert then saves the document to the output or temp path and disposes
 * it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MobileSheetsCompanion.Dialogs;
using SkiaSharp;
using MobileSheetsPro;
using Avalonia.Controls;
using IronPdf;
using IronPdf.Imaging;
using IronSoftware.Drawing;

namespace MobileSheetsPro
{
    public class FileConverter
    {
        const int PDF_FILE_TYPE = 1;

    	string _inputFile;
        public string OutputFile { get { return _outputFile; } }
        string _outputFile;

        string _tempFile;

        PdfDocument _document = null;

        bool _first = false;

        Func<FileConverter, string, Task> _onConvertComplete;

        Func<FileConverter, string, Task> _onError;

        /// <summary>
        /// Held weakly so a pending conversion does not keep the window alive; the progress dialog
        /// is only shown if the window still exists.
        /// </summary>
        public WeakReference<Window> _owner;

        public FileConverter(Window owner, string inputFile, Func<FileConverter, string, Task> onConvertComplete, Func<FileConverter, string, Task> onError)
        {
            _owner = new WeakReference<Window>(owner);

            _inputFile = inputFile;
            _onConvertComplete = onConvertComplete;
            _onError = onError;
        }

        private bool InitDoc()
        {
            try
            {
                // Non-PDF inputs get their extension swapped for ".pdf"; PDF inputs keep their own
                // name.
                int inputType = FilePath.DetermineFileType(_inputFile);
                string outputFilename = CommonUtils.GetFileName(_inputFile);
                if (inputType != PDF_FILE_TYPE)
                    outputFilename = CommonUtils.GetFileNameWithoutExtension(outputFilename) + ".pdf";

                //create temporary directory
                string tempDir = StorageConfig.CacheDir + Path.DirectorySeparatorChar + Guid.NewGuid();
                Directory.CreateDirectory(tempDir);

                //file output will be in directory by filename
                string tempFile = StorageConfig.CacheDir + Path.DirectorySeparatorChar + outputFilename;

                //actual file will be that directory with a .pdf file in it
                string newFilename = CommonUtils.GetFileNameWithoutExtension(tempFile) + ".pdf";
                tempFile = tempFile + Path.DirectorySeparatorChar + newFilename;
                _tempFile = tempFile;

                // Any failure while building paths or the document makes InitDoc return false,
                // which Start reports as failure.
                _document = new PdfDocument(210d, 270d);

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }
        public async Task<bool> Start()
        {
            try
            {
                // For input "song.jpg", curFilename becomes "song.pdf" and the output path is
                // built from the directory part of CacheDir/song.pdf plus that name.
                string outputDir = StorageConfig.CacheDir + Path.DirectorySeparatorChar;
                string curFilename = CommonUtils.GetFileName(_inputFile);

                if (FilePath.DetermineFileType(_inputFile) != PDF_FILE_TYPE)
                    curFilename = CommonUtils.GetFileNameWithoutExtension(curFilename) + ".pdf";

                string file = outputDir + curFilename;

                file = CommonUtils.GetDirectoryName(file, true) + Path.DirectorySeparatorChar + curFilename;
                _outputFile = file;

                // InitDoc must succeed before the task runs, because ConvertFile returns false
                // while _tempFile or _outputFile is still null.
                if(!InitDoc())
                    return false;

                AsyncTask<object, object, bool> task = new ConvertTask(this);
                // Start returns true once the task has run, even if conversion failed; failure
                // reaches the caller only through the error callback.
                await task.Execute();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> Convert()
        {
            return await ConvertFile();
        }

        /// <summary>
        /// With writeToOutput, any existing output file is deleted and then overwritten, and the
        /// temp file is removed if its path differs; otherwise the document is saved to the temp
        /// path only. In both cases the document is disposed and cleared, so later calls do
        /// nothing.
        /// </summary>
        public void EndConvert(bool writeToOutput)
        {
            if (_document != null)
            {
                if (writeToOutput)
                {
                    new File(_outputFile).Delete();
                    _document.SaveAs(_outputFile, false);
                } else
                {
                    _document.SaveAs(_tempFile, false);
                }

                if (writeToOutput && !_tempFile.Equals(_outputFile))
                {
                    new File(_tempFile).Delete();
                }

                _document.Dispose();
                _document = null;
            }
        }

        protected async Task<bool> ConvertFile()
        {
            if (_tempFile == null || _outputFile == null)
                return false;

            // A throwaway Song titled "temp" wraps the input, so the shared song renderers can
            // process it; the first file it holds is the one converted.
            Song newSong = new Song();
            newSong.Title = "temp";
            bool success = await CommonUtils.CreateSongFile(newSong, "", _inputFile, false);
            if (!success)
                return false;

            SongFile file = newSong.Files[0];

            if (file.IsImage)
                return HandleImage(newSong, file);
            else if (file.IsTextBased)
                return HandleText(newSong, file);
            else
                return false;
        }

        protected bool HandleImage(Song song, SongFile file)
        {
            var renderer = new SinglePageRenderer();
            // Scaling to screen and rotation are both turned off, so the bitmap keeps the page's
            // own size and orientation.
            renderer.ScaleToScreen = false;
            renderer.ProcessRotation = false;

            NPointF pt;
            BitmapData result = renderer.RenderPage(song, file, 0, out pt);
            if (result == null)
                return false;

            renderer.Clear();

            if (!AddImage(result))
                return false;

            return true;
        }

        /// <summary>
        /// Each bitmap becomes a margin-free one-page PDF cropped to the image, which is appended
        /// after the current last page.
        /// </summary>
        private bool AddImage(BitmapData data)
        {
            if (data == null)
                return false;

            try
            {
                using (SKBitmap bmp = data.CreateFromBytes())
                {
                    var options = new ChromePdfRenderOptions
                    {
                        MarginTop = 0,
                        MarginLeft = 0,
                        MarginRight = 0,
                        MarginBottom = 0
                    };
                    var newPdf = IronPdf.ImageToPdfConverter.ImageToPdf(bmp, ImageBehavior.CropPage, options);
                    _document.InsertPdf(newPdf, _document.PageCount);
                    // Page 0 is removed once, on the first image added; _first stops later images
                    // from removing pages.
                    if (!_first)
                    {
                        _document.RemovePage(0);
                        _first = true;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool HandleText(Song song, SongFile file)
        {
            var renderer = new SimpleRenderer();
            renderer.ProcessCropping = false;
            renderer.ProcessRotation = false;

            NPointF pt;
            // Text pages are rendered at twice their base scale in both directions.
            double scale = 2d;
            renderer.SetScale(scale, scale);

            int startPage = song.GetStartingPage(file);
            // count is an exclusive end index; with startPage 2 and NumPages 3, pages 2, 3 and 4
            // are rendered.
            int count = startPage + file.NumPages;
            try
            {
                for (int i = startPage; i < count; i++)
                {
                    BitmapData data = renderer.RenderPage(song, file, i, out pt);
                    if (data == null)
                        return false;

                    AddImage(data);

                    //If is text, we might actually have more pages due to ChordPro splitting and other changes.
                    if (i == startPage && (file.IsText || file.IsChordPro))
                    {
                        TextDocument doc = renderer.TextDocMap[file];
                        if (doc != null)
                            count = startPage + doc.NumPages;
                    }
                    else if (i == startPage && file.IsAbc)
                    {
                        AbcReader.AbcFile abc = AbcScripter.Instance.GetFile(file.Path);
                        if (abc != null)
                        {
                            count = startPage + abc.NumPages;

                            // The song file is given pages until its page count is no longer below
                            // the ABC page count.
                            while (count > file.NumPages)
                            {
                                song.AddPage(file);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The renderer is cleared even when rendering throws or returns early.
                renderer.Clear();
            }
            return true;
        }

        class ConvertTask : AsyncTask<object, object, bool>
        {
            WeakReference<FileConverter> _fp;

            ProgressDialog _progressDialog = null;

            public ConvertTask(FileConverter fp)
            {
                // A weak reference, so the background task does not keep the converter alive; each
                // step first checks whether it still exists.
                _fp = new WeakReference<FileConverter>(fp);;
            }

            protected override Task OnPreExecute()
            {
                // Returns null instead of a task when the converter has already been collected.
                if (!_fp.TryGetTarget(out FileConverter fp))
                    return null;

                _progressDialog = new ProgressDialog(StringLoader.Get("str_converting_pdf"), StringLoader.Get("str_converting_file_to_pdf", CommonUtils.GetFileName(fp._inputFile)));
                if (fp._owner.TryGetTarget(out Window owner))
                    _progressDialog.Show(owner);

                return Task.CompletedTask;
            }
            protected override async Task<bool> DoInBackground(params object?[]? par)
            {
                if (!_fp.TryGetTarget(out FileConverter fp))
                    return false;

                return await fp.Convert();
            }

            protected override async Task OnPostExecute(bool result)
            {
                // The dialog is closed before the converter is checked, so it is closed even when
                // the converter is gone.
                _progressDialog.Close();

                if (!_fp.TryGetTarget(out FileConverter fp))
                    return;

                if (result)
                    await fp._onConvertComplete(fp, fp._outputFile);
                else
                    await fp._onError(fp, fp._outputFile);

                // Cleanup runs only after the callback has finished.
                Cleanup();
            }
        }
    }
}
