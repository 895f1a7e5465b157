/*
 * Builds one PDF out of several files of a song and rewrites a cloned copy of the song so the
 * merged pages belong to the first listed (base) file. Start picks the output and temporary paths,
 * creates the working PdfDocument and runs CombineTask, which shows a progress dialog, calls
 * Combine and reports through onCombineComplete or onError. Combine sends each file to a handler
 * by type: PDF pages are copied, while image, blank and text pages are rendered to bitmaps and
 * converted, and each handler appends its pages to the end of Pdf. OffsetPageIndices then moves
 * that file's page records, bookmarks, links and smart buttons onto the base file. EndCombine is
 * called afterwards to save and dispose the document.
 */
using IronPdf;
using IronPdf.Imaging;
using MobileSheetsCompanion.Dialogs;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Threading;
using Avalonia.Controls;

namespace MobileSheetsPro
{
    public class FileCombiner
    {
        /** The temporary filepath the combined document is saved to. */
        private string tempDocPath;

        /** The filepath to save the combined document to. */
        private string destDocPath;

        /** The original song. */
        private Song song;

        /** Song with edits applied. */
        private Song clonedSong;

        /** The files to combine in this song. */
        private List<int> filesToCombine;

        /** The input file paths for this document. */
        private List<string> inputFiles;

        /** This function gets called when the combining finishes. */
        private Func<FileCombiner, Song, Task> onCombineComplete;

        /** This function gets called when it couldn't combine the files. */
        private Func<FileCombiner, SongFile, Task> onError;

        /** The starting page of the base file the other files are combined into. */
        private int startPage;

        /** The ending page (inclusive) of the base file the other files are combined into. */
        private int endPage;

        /** The base file in the cloned song. */
        private SongFile currentFile;

        /** The index of the base file in the cloned song. */
        private int currentFileIndex;

        /** The index of the file that is currently being combined. */
        private int combiningFileIndex;

        /// <summary>
        /// The combined document, null before SetupCombine and after EndCombine; every handler
        /// appends its pages at its current PageCount.
        /// </summary>
        private IronPdf.PdfDocument Pdf = null;
        /// <summary>
        /// Counts the pages copied by HandlePdf.
        /// </summary>
        private int pageIndex = 0;

        /// <summary>
        /// Total pages appended to Pdf so far across all files; it becomes the base file's
        /// NumOfSourceFilePages and, for a text-based base, the page count its entry is padded to.
        /// </summary>
        private int numCombinedPages;

        /// <summary>
        /// When set, the base file's page order is reset to "1-N" and every PDF, the base included,
        /// is copied through its page order rather than in source order.
        /// </summary>
        private bool flattenPageOrder = false;

        /// <summary>
        /// False until the blank page the document is created with has been removed, which
        /// CombineFile does after the first file it hands to a handler.
        /// </summary>
        private bool first = false;

        /// <summary>
        /// Only stores its arguments and clones the song; no file is touched until Start.
        /// </summary>
        public FileCombiner(Song song, List<int> filesToCombine, List<string> inputFiles, bool flattenPageOrder, Func<FileCombiner, Song, Task> onCombineComplete, Func<FileCombiner, SongFile, Task> onError)
		{
            this.inputFiles = inputFiles;
			this.song = song;
            this.flattenPageOrder = flattenPageOrder;

            // The clone receives every page, link and smart-button edit, while the original Song
            // is read to locate and render the source files.
            this.clonedSong = new Song();
            this.clonedSong.Clone(this.song, false);

			this.filesToCombine = filesToCombine;
            this.onCombineComplete = onCombineComplete;
            this.onError = onError;
        }

		/// <summary>
		/// When set, the base PDF is copied through its page order like the other files; otherwise
		/// the base PDF's pages are copied in source order unless flattenPageOrder is set.
		/// </summary>
		public bool UsePageOrderForFirstFile { get; set; }

		public Song Song
		{
			get { return song; }
		}

        public Song ClonedSong
        {
            get { return clonedSong; }
        }
		public List<int> FilesToCombine
		{
			get { return filesToCombine; }
		}

		/// <summary>
		/// Gives the combine its temporary path and an empty working document; it needs destDocPath
		/// already set because the temporary file reuses its name, and it returns false instead of
		/// throwing on any failure.
		/// </summary>
		private bool SetupCombine()
		{
            try
            {
                // Each call gets a new GUID-named folder under the cache directory, separate from
                // the output folder created in Start.
                String rootDir = StorageConfig.CacheDir + Path.DirectorySeparatorChar + Guid.NewGuid().ToString();
                Directory.CreateDirectory(rootDir);
                tempDocPath = rootDir + Path.DirectorySeparatorChar
                    + CommonUtils.GetFileNameWithoutExtension(destDocPath) + ".pdf";
                // The document is created with one blank page of this size, which CombineFile
                // removes once real pages have been appended.
                Pdf = new IronPdf.PdfDocument(210, 270);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns false on an empty file list or any exception while preparing; once CombineTask
        /// has run it returns true, and whether the merge itself worked is reported only through
        /// the callbacks.
        /// </summary>
        public async Task<bool> Start()
        {
            if (FilesToCombine.Count == 0)
                return false;

            try
            {
                // The first listed file is the base; its local file name becomes the output name,
                // or "<NumPages> pages" such as "3 pages" when it has none, and a non-PDF name
                // gets a ".pdf" extension.
                currentFile = Song.Files[FilesToCombine[0]];
                int type = FilePath.DetermineFileType(currentFile.Path);
				string fileName = CommonUtils.GetFileName(currentFile.LocalPath);
                if(fileName.Length == 0)
                {
                    fileName = currentFile.NumPages + " pages";
                }
                if(type != FilePath.FILE_TYPE_PDF)
                {
                    fileName = CommonUtils.GetFileNameWithoutExtension(fileName) + ".pdf";

                }
                // The output gets its own GUID folder; a failure to create it is ignored here and
                // only shows up when saving.
                destDocPath = StorageConfig.CacheDir + Path.DirectorySeparatorChar + Guid.NewGuid().ToString();
                try
                {
                    Directory.CreateDirectory(destDocPath);
                }
                catch (Exception ex) { }
                destDocPath = destDocPath + Path.DirectorySeparatorChar + fileName;
                // Must come after destDocPath is set above, since SetupCombine derives the
                // temporary file name from it.
                if (!SetupCombine())
                    return false;
                
                // The base range is measured in the original song and is inclusive, e.g. a base
                // starting at page 4 with 3 pages gives startPage 4 and endPage 6.
                startPage = Song.GetStartingPage(currentFile);
                endPage = startPage + currentFile.NumPages - 1;
                currentFileIndex = FilesToCombine[0];
                // From here currentFile is the clone's copy, the one OffsetPageIndices edits and
                // extends.
                currentFile = clonedSong.Files[currentFileIndex];

                CombineTask task = new CombineTask(this);
				await task.Execute();
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Feeds the files to CombineFile in list order, so the base file's pages come first in
        /// Pdf, and stops at the first failure, leaving combiningFileIndex on the failed file for
        /// onError.
        /// </summary>
        private bool Combine(ProgressDialog progress)
		{
            for (int i = 0; i < filesToCombine.Count; i++)
            {
                var index = filesToCombine[i];
				this.combiningFileIndex = index;
				// A per-iteration copy, so the queued lambda shows this file's name rather than
				// whatever i holds when it runs.
				int messageIndex = i;

				// Posted to the UI thread without waiting, so the message may update after this
				// file has already begun combining.
				Dispatcher.UIThread.InvokeAsync(() =>
				{
					progress.Message = StringLoader.Get("StrCombiningX", Song.Files[FilesToCombine[messageIndex]].Name);
				});

				if (CombineFile(Song.Files[index]) == false)
                {
                    return false;
                }
            }
            return true;
        }

        public PdfDocument Document
        {
            get { return Pdf; }
        }

        public string OutputPath
		{
			get { return destDocPath; }
		}

		public string DocPath
		{
			get { return tempDocPath; }
		}

		/// <summary>
		/// Saves Pdf to the output path when writeToOutput is set, else to the temporary path, then
		/// disposes it; since Pdf is null afterwards, a second call does nothing.
		/// </summary>
		public void EndCombine(bool writeToOutput)
        {
            if (Pdf != null)
            {
                if (writeToOutput)
                {
                    Pdf.SaveAs(destDocPath);
                }
                else
                {
                    Pdf.SaveAs(tempDocPath);
                }

                if(writeToOutput)
                {
                    // The temporary file and folder are removed only after saving to the output;
                    // the folder delete is not recursive and its failure is ignored.
                    if(!tempDocPath.Equals(destDocPath))
                    {
                        System.IO.File.Delete(tempDocPath);
                        try
                        {
                            Directory.Delete(Path.GetDirectoryName(tempDocPath));
                        }
                        catch (Exception) { }
                    }
                }

                Pdf.Dispose();
                Pdf = null;
            }
        }

        /// <summary>
        /// Adds the pages of a single file to the combined PDF document
        /// </summary>
        /// <returns></returns>
        protected bool CombineFile(SongFile file)
        {
			// Returns false without touching Pdf when Start has not set the output path or the
			// file is of no handled type; otherwise the handler's result decides, and page records
			// are rewritten only when the handler succeeded.
			if (destDocPath == null)
			{
				return false;
			}

			bool success;
			if(file.IsImage)
			{
                success = HandleImage(file);
			}
			else if(file.IsPdf)
			{
                success = HandlePdf(file);
            }
            else if (file.IsBlank)
            {
                success = HandleBlankPages(file);
            }
            else if (file.IsTextBased)
			{
                success = HandleText(file);
            }
            else
			{
				return false;
			}

			// Runs once, after the first file that reaches a handler, whether or not that handler
			// succeeded.
			if (first == false)
			{
				Pdf.RemovePage(0);
				first = true;
			}

			if (success && !OffsetPageIndices(file))
			{
				return false;
			}
			return success;
		}

        /// <summary>
        /// Renders only the page at the file's starting position in the song, so an image file
        /// contributes one page.
        /// </summary>
        protected bool HandleImage(SongFile file)
        {
            int physPage = Song.GetStartingPage(file);
            SinglePageRenderer renderer = new SinglePageRenderer();
            NPointF toBeIgnored;
            BitmapData data = renderer.RenderPage(Song, file, physPage, out toBeIgnored);

            if (data == null)
            {
                return false;
            }

            renderer.Clear();

            if (AddImageToPage(data) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Offsets all the page indices of the song to accommodate the inserted file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool OffsetPageIndices(SongFile file)
		{
			//Find the file in the new song
			int fileIndex = -1;
			// The clone is searched by path because each earlier merge removes an entry from
			// clonedSong.Files, so indices taken from the original song no longer match; no match
			// returns false.
			for (int i = 0; i < clonedSong.Files.Count; i++)
			{
				SongFile currFile = clonedSong.Files[i];
				if (currFile.Path.Equals(file.Path))
				{
					fileIndex = i;
					break;
				}
			}
			if (fileIndex < 0)
			{
				return false;
			}

			//If we're combining the base file, change the starting/ending file indices
			if (fileIndex == currentFileIndex)
			{
                // The base file comes first and nothing moves for it: its order is either reset to
                // all of its pages or, for a text-based base whose page count differs from
                // numCombinedPages, the song is padded with pages until it holds numCombinedPages
                // pages.
                if (flattenPageOrder)
                {
					currentFile.SetPageOrder("1-" + currentFile.NumPages);
					currentFile.PageOrder.RebuildString();
				}
                else if(currentFile.IsTextBased && !(currentFile.NumPages == numCombinedPages))
                {
                    //If the current entry we're building off of doesn't have all the pages in it's original doc if it's text-based,
                    //then make sure it does.
					int currentRelPage = numCombinedPages;
					while (clonedSong.TotalPages < currentRelPage)
					{
						clonedSong.AddPage(currentFile);
					}
					currentFile.PageOrder.RebuildString();
                    currentFile.NumOfSourceFilePages = numCombinedPages;
				}
                return true;
			}


            // The merged file's range is half-open, and nextFileAbsOffset is the gap between it
            // and the page after the base; e.g. a base at 0-2, a two-page file at 3-4 and the
            // merged file at 5-6 give start 5, end 7 and offset 2.
            int nextFileStartingPage = clonedSong.GetStartingPage(clonedSong.Files[fileIndex]);
			int nextFileEndingPage = nextFileStartingPage + file.NumPages;

			// With a zero offset the merged file already follows the base, and only the
			// reassignment further down is needed.
			int nextFileAbsOffset = nextFileStartingPage - (endPage + 1);

			int numPages = clonedSong.TotalPages;
            int numPagesToAdd = file.NumPages;

            //If nextFileAbsOffset > 0, we need to move all the following pages back.
            if(nextFileAbsOffset > 0)
			{
                //Offset the next file's pages back
                for (int i = nextFileStartingPage; i < nextFileEndingPage; i++)
				{
					// In the example, pages 5 and 6 get absolute pages 3 and 4, and their
					// bookmarks move the same way.
					PageInfo pageInfo = clonedSong.Pages[i];
					if (pageInfo != null)
					{
						if (pageInfo.Bookmark != null)
						{
							pageInfo.Bookmark.PageNum -= nextFileAbsOffset;
						}

						pageInfo.AbsolutePage -= nextFileAbsOffset;
					}
				}

                //Offset any links on the following pages
                foreach (var link in clonedSong.Links)
                {
                    // Links on the merged file move back by the offset, while links on pages
                    // between the base and the merged file (3 or 4 in the example) move forward by
                    // the merged file's page count, here 2; links on pages before the base's end
                    // or after the merged file stay put.
                    if (link.StartPage < nextFileEndingPage)
                    {
                        if (link.StartPage >= nextFileStartingPage)
                        {
                            link.StartPage -= nextFileAbsOffset;
                        }
                        else if (link.StartPage > endPage)
                        {
                            link.StartPage += numPagesToAdd;
                        }
                    }

                    if (link.EndPage < nextFileEndingPage)
                    {
                        if (link.EndPage >= nextFileStartingPage)
                        {
                            link.EndPage -= nextFileAbsOffset;
                        }
                        else if (link.EndPage > endPage)
                        {
                            link.EndPage += numPagesToAdd;
                        }
                    }
                }

				//Offset any smart buttons on the following pages
				for (int i = (clonedSong.SmartButtons.Count - 1); i >= 0; i--)
				{
                    // Smart buttons follow the same rule as links.
                    var btn = clonedSong.SmartButtons[i];
					if (btn.Page < nextFileEndingPage)
					{
						if (btn.Page >= nextFileStartingPage)
						{
							btn.Page -= nextFileAbsOffset;
						}
						else if (btn.Page > endPage)
						{
							btn.Page += numPagesToAdd;
						}
					}
				}
			}

			//Point the next file's pages to the base file and shift the file indices of the following pages.
			int numCurrFilePages = currentFile.NumPages;

			// Pages of the merged file become pages of the base file numbered after its existing
			// pages, e.g. relative 3 and 4 with absolute 3 and 4 when startPage is 0; every page
			// after the merged file has its FileIndex lowered by one because the merged entry is
			// removed below.
			for (int i = nextFileStartingPage; i < numPages; i++)
			{
				var pageInfo = clonedSong.Pages[i];
				if (pageInfo != null)
				{
					if (i < nextFileEndingPage)
					{
						pageInfo.FileIndex = currentFileIndex;
						pageInfo.File = clonedSong.Files[currentFileIndex];
						pageInfo.RelativePage = numCurrFilePages + (i - nextFileStartingPage);
						pageInfo.AbsolutePage = pageInfo.RelativePage + startPage;
					}
					else
					{
                        pageInfo.FileIndex--;
					}
				}
			}

            //Offset all of the other pages
            if (((endPage + 1) < nextFileStartingPage))
            {
                // The in-between pages from other files shift forward by the merged file's page
                // count, e.g. 3 and 4 become 5 and 6.
                for (int i = (endPage + 1); i < nextFileStartingPage; i++)
                {
                    var pageInfo = clonedSong.Pages[i];
                    if(pageInfo != null)
                    {
						if (pageInfo.Bookmark != null)
						{
							pageInfo.Bookmark.PageNum += numPagesToAdd;
						}

						pageInfo.AbsolutePage += numPagesToAdd;
                    }
				}
            }

			//Copy over the new Page Info values to the other references.
			//NOTE: This is a hacky way of copying the new Pages list over.
			for (int i = nextFileStartingPage; i < nextFileEndingPage; i++)
			{
				// Removing at i and reinserting at i - offset moves each merged page record in
				// front of the in-between ones, e.g. [0,1,2,A,B,M5,M6] becomes [0,1,2,M5,M6,A,B];
				// a null entry is removed and not reinserted.
				var pageInfo = clonedSong.Pages[i];
				clonedSong.Pages.RemoveAt(i);
                if(pageInfo != null)
                {
					clonedSong.Pages.Insert(i - nextFileAbsOffset, pageInfo);
				}
			}

            //Copy the page order over to the cloned song.
            for (int i = nextFileStartingPage; i < nextFileEndingPage; i++)
            {
                // Appends page numbers starting right after the base range, 3 and 4 in the
                // example, before the merged entry is removed and endPage is recomputed from the
                // extended base.
                currentFile.PageOrder.AddPage(((endPage+1) + (i - nextFileStartingPage)), false);
            }
            currentFile.PageOrder.RebuildString();

			//Remove the file from the list
			clonedSong.Files.RemoveAt(fileIndex);

            // Keeps endPage inclusive so the next merged file is placed after these pages.
            endPage = startPage + currentFile.NumPages - 1;
            currentFile.NumOfSourceFilePages = numCombinedPages;
			return true;
		}

        protected bool HandlePdf(SongFile file)
        {
            // These locals shadow the fields of the same name and describe this file's own
            // half-open range in the original song.
            int physPage = Song.GetStartingPage(file);
            int startPage = physPage;
            int endPage = physPage + file.NumPages;
            bool success = true;

            PdfDocument document = null;
            try
            {
                // Shadows the field; comparing the two below tells whether this file is the base.
                int currentFileIndex = -1;
                for (int i = 0; i < clonedSong.Files.Count; i++)
                {
                    SongFile currFile = clonedSong.Files[i];
                    if (currFile.Path.Equals(file.Path))
                    {
                        currentFileIndex = i;
                        break;
                    }
                }

                int indexSong = -1;
                for(int i = 0; i < this.inputFiles.Count; i++)
                {
                    var path = this.inputFiles[i];
                    if (path.Equals(file.Path) == true)
                    {
                        indexSong = i;
                        break;
                    }
                }

                string pdfUrl = indexSong >= 0 ? this.inputFiles[indexSong] : file.Path;

                try
                {
                    // A load failure returns false before anything is appended.
                    document = PdfDocument.FromFile(pdfUrl);
                }catch(Exception ex)
                {
                    return false;
                }

                if (document == null)
                {
                    return false;
                }

                int numDocPages = document.PageCount;

                if (this.Pdf == null)
                {
                    return false;
                }

                // Non-base files, and the base when flattening or UsePageOrderForFirstFile is set,
                // are copied in the order file.GetPage gives, skipping indices past the document's
                // end; otherwise the base gets every source page once in document order.
                if (flattenPageOrder == true || currentFileIndex != this.currentFileIndex || this.UsePageOrderForFirstFile)
                {
                    for (int i = startPage; i < endPage; i++)
                    {
                        int relativePage = i - startPage;
                        int phyPageNum = file.GetPage(relativePage);

                        if (phyPageNum >= numDocPages)
                        {
                            continue;
                        }

                        int index = this.pageIndex++;

                        // Each page is copied into its own document and appended after the last
                        // page of Pdf.
                        PdfDocument copied = document.CopyPage(phyPageNum);
                        this.Pdf.InsertPdf(copied, this.Pdf.PageCount);

                        numCombinedPages++;
                    }
                }
                else
                {
                    for (int i = 0; i < numDocPages; i++)
                    {
                        int index = this.pageIndex++;

                        PdfDocument copied = document.CopyPage(i);
                        this.Pdf.InsertPdf(copied, this.Pdf.PageCount);

                        numCombinedPages++;
                    }
                }
            }
            finally
            {
                // Disposes the source document on every exit, the early returns included.
                document?.Dispose();
            }
            return success;
        }

        /// <summary>
        /// Renders each of the file's song pages with rotation and cropping off at PDF page scale
        /// and appends them as images; the first failed render or conversion returns false, and the
        /// renderer is cleared either way.
        /// </summary>
        protected bool HandleBlankPages(SongFile file)
        {
            int physPage = Song.GetStartingPage(file);
            int startPage = physPage;
            int endPage = physPage + file.NumPages;
            bool success = true;

            SimpleRenderer renderer = null;

            try {
                renderer = new SimpleRenderer();
                renderer.ProcessRotation = false;
                renderer.ProcessCropping = false;
                renderer.SetPdfPageScale();

                NPointF toBeIgnored;
                for (int i = startPage; i < endPage; i++)
                {
                    BitmapData data = renderer.RenderPage(Song, file, i, out toBeIgnored);

                    if (data == null)
                    {
                        return false;
                    }
                    if (AddImageToPage(data) == false)
                    {
                        return false;
                    }
                }
            } finally {
                if (renderer != null) {
                    renderer.Clear();
                }
            }
            return success;
        }

		/// <summary>
		/// Decodes the bitmap data with SkiaSharp, converts it to PDF with zero margins and
		/// ImageBehavior.CropPage, and appends the result; numCombinedPages rises by one per call,
		/// and any exception gives false.
		/// </summary>
		private bool AddImageToPage(BitmapData data)
		{
			if (data == null)
			{
				return false;
			}

            try
            {
                using (SKBitmap bitmap = SkiaExtensions.CreateFromBytes(data))
                {
                    ChromePdfRenderOptions options = new ChromePdfRenderOptions();
                    options.MarginTop = 0;
                    options.MarginLeft = 0;
                    options.MarginRight = 0;
                    options.MarginBottom = 0;

                    PdfDocument doc = ImageToPdfConverter.ImageToPdf(bitmap, ImageBehavior.CropPage, options);
                    this.Pdf.InsertPdf(doc, this.Pdf.PageCount);

                    numCombinedPages++;
                    return true;
                }
            }catch(Exception ex)
            {
                return false;
            }
		}

		/// <summary>
		/// Renders text-based files at twice the normal scale and appends each page as an image.
		/// For text, ChordPro and ABC files, the first page's render reveals how many pages the
		/// content really fills; endPage is extended to that so the loop renders them all, and when
		/// it exceeds the song's total pages the original Song is padded, given a "1-N" page order
		/// and has its annotations reloaded. Afterwards links and smart buttons on the file's pages
		/// are scaled to the larger pages.
		/// </summary>
		public bool HandleText(SongFile file)
        {
            SimpleRenderer simpleRenderer = new SimpleRenderer();
            simpleRenderer.ProcessCropping = false;
            simpleRenderer.ProcessRotation = false;

            NPointF toBeIgnored;
			double textZoom = 2;
			simpleRenderer.SetScale(textZoom, textZoom);

			int physPage = Song.GetStartingPage(file);
            int startPage = physPage;
            int endPage = physPage + file.NumPages;

			try
			{
                // Stays 1; it is the zoom given to annotations, links and smart buttons below.
                double zoom = 1;
				for (int i = physPage; i < endPage; i++)
				{
					BitmapData data = simpleRenderer.RenderPage(Song, file, i, out toBeIgnored);
					if (data == null)
					{
						return false;
					}

					//Add page to combined PDF
					AddImageToPage(data);

                    if(i == physPage && (file.IsText || file.IsChordPro) == true)
                    {
                        var textDoc = simpleRenderer.TextDocMap[file];
                        if(textDoc != null)
                        {
                            //Get new ending page for the song. This will be used to adjust annotations
							endPage = physPage + textDoc.NumPages;

                            if(textDoc.NumPages > Song.TotalPages)
                            {
                                while (Song.TotalPages < textDoc.NumPages)
                                {
                                    Song.AddPage(file);
                                }

                                //Update the page indexes
                                file.SetPageOrder("1-" + textDoc.NumPages);
                                file.NumOfSourceFilePages = textDoc.NumPages;
                                // Song.TotalPages is the count of Song.Pages, which the loop above has
                                // already brought to textDoc.NumPages (it has no setter).
								foreach (var page in Song.Pages)
								{
									// Every page's annotations are emptied before being read back
									// for this song's id.
									if (page?.Annotations != null)
                                    {
                                        page.Annotations.Clear();
                                    }
								}

								MobileSheetsCommonApp.Instance.Ldm.ReadAnnotations(Song, new string[] { Song.Id.ToString() }, MusicFontManager.Instance);
                                foreach(var page in Song.Pages)
                                {
                                    if (page?.Annotations != null)
                                    {
                                        foreach (var layer in page.Annotations.Layers)
                                        {
                                            foreach (var annotation in layer.Annotations)
                                            {
                                                try
                                                {
                                                    // An annotation whose resources fail to initialize
                                                    // is skipped so the combine continues.
                                                    annotation.InitializeResources();
                                                }
                                                catch(Exception ex) { }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    } else if (i == physPage && file.IsAbc == true)
                    {
                        // ABC files are padded the same way as text files, but their reloaded
                        // annotations get no InitializeResources call.
                        AbcReader.AbcFile abcFile = AbcScripter.Instance.GetFile(file.Path);
                        if(abcFile != null)
                        {
                            //Get new ending page for the song. This will be used to adjust annotations
                            endPage = physPage + abcFile.NumPages;

                            if (abcFile.NumPages > Song.TotalPages)
                            {
                                while (Song.TotalPages < abcFile.NumPages)
                                {
                                    Song.AddPage(file);
                                }

                                //Update the page indexes
                                file.SetPageOrder("1-" + abcFile.NumPages);
                                file.NumOfSourceFilePages = abcFile.NumPages;
                                // Song.TotalPages is the count of Song.Pages, which the loop above has
                                // already brought to abcFile.NumPages (it has no setter).
                                foreach (var page in Song.Pages)
                                {
									if (page == null || page.Annotations == null)
									{
										continue;
									}
									page.Annotations.Clear();
								}

                                MobileSheetsCommonApp.Instance.Ldm.ReadAnnotations(Song, new string[] { Song.Id.ToString() }, MusicFontManager.Instance);
                            }
                        }
                    }

                    /*Update annotations for the new zoom level. Annotations are always saved in normal resolution, so
                    we need to make sure it (and the links) scale
                    accordingly to the zoom.*/
                    var pageInfo = clonedSong.GetPageInfo(i);
                    if (pageInfo != null && pageInfo.Annotations != null)
                    {
                        foreach (var layer in pageInfo.Annotations.Layers)
                        {
                            foreach (var annotation in layer.Annotations)
                            {
                                annotation.SetZoom(zoom, zoom);
                            }
                        }
                    }
                }

                //Update the links/Smart Buttons to be concurrent with the high-res pages
                foreach(var link in clonedSong.Links)
                {
                    // Coordinates are multiplied by screen density times textZoom, e.g. at density
                    // 1.5 an x of 100 becomes 300; the range uses endPage as possibly extended
                    // above, so links on added pages are scaled too.
                    if (link.StartPage >= startPage && link.StartPage < endPage)
                    {
						link.StartZoomX = zoom;
						link.StartZoomY = zoom;
						link.StartX *= DisplayConfig.Density * textZoom;
						link.StartY *= DisplayConfig.Density * textZoom;
					}

                    if (link.EndPage >= startPage && link.EndPage < endPage)
                    {
						link.EndZoomX = zoom;
						link.EndZoomY = zoom;
						link.EndX *= DisplayConfig.Density * textZoom;
						link.EndY *= DisplayConfig.Density * textZoom;
                    }
                }

                foreach(var smartButton in clonedSong.SmartButtons)
                {
                    if (smartButton.Page >= startPage && smartButton.Page < endPage)
                    {
						smartButton.ZoomX = zoom;
						smartButton.ZoomY = zoom;
						smartButton.X *= DisplayConfig.Density * textZoom;
						smartButton.Y *= DisplayConfig.Density * textZoom;
					}
                }

            } finally
			{
				simpleRenderer.Clear();
			}
			return true;
        }

        /// <summary>
        /// Runs Combine between a progress dialog and the result callbacks; if the combiner has
        /// been collected, no dialog is shown, DoInBackground returns false and no callback runs.
        /// </summary>
        public class CombineTask : AsyncTask<object, object, bool>
        {
            /** Keep a weak reference between this task and the calling object so the calling object doesn't hold on to
             * memory. */
            private WeakReference<FileCombiner> combinerRef;
            private ProgressDialog mDialog;

            public CombineTask(FileCombiner combiner)
            {
                combinerRef = new WeakReference<FileCombiner>(combiner);
            }

            protected override Task OnPreExecute()
            {
                base.OnPreExecute();

                // mDialog stays null when the combiner is gone, hence the null-conditional Close
                // later.
                if (combinerRef.TryGetTarget(out FileCombiner combiner))
                {
					mDialog = new ProgressDialog(StringLoader.Get("StrPleaseWait"), StringLoader.Get("StrCombiningX", combiner.Song.Files[combiner.FilesToCombine[0]].Name));
				}

                return Task.CompletedTask;
            }

            protected override Task<bool> DoInBackground(params object[] args)
            {
                if (combinerRef.TryGetTarget(out FileCombiner combiner))
                {
					// Combine receives the dialog so it can update the message for each file.
					return Task.FromResult(combiner.Combine(mDialog));
				}

                return Task.FromResult(false);
            }

			protected override async Task OnPostExecute(bool result)
			{
				mDialog?.Close();

                if (combinerRef.TryGetTarget(out FileCombiner combiner))
                {
					if (result)
					{
						await combiner.onCombineComplete(combiner, combiner.ClonedSong);
					}
					else
					{
						// The failed file is looked up in the original song by combiningFileIndex,
						// the last index Combine attempted.
						await combiner.onError(combiner, combiner.Song.Files[combiner.combiningFileIndex]);
					}
				}

				// Cleanup runs only after the awaited callback has finished.
				Cleanup();
			}
		}
    }
}
