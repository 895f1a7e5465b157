/*
 * Opens PDF documents through PdfLibrary, asking for passwords on the UI thread when needed. It
 * reports page counts and page sizes for each kind of song file and works out how many PDFs may
 * stay open for a setlist. LoadPdf stores the resulting document id on the SongFile, and
 * GetNumOfPages and GetPageSize treat a negative id as not loaded. CalculateLimits sets
 * _maxPdfFilesToLoad from a sliding-window count of PDFs over the setlist, then lets checkLimit
 * lower it. _forceLoad is passed to every PdfLibrary.LoadPdf call.
 */
using MobileSheetsCompanion.Dialogs;
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Threading;

namespace MobileSheetsPro {
   public class FileManager {
      public const int PDF_AWAITING_PASSWORD = -4;
      public const int PDF_NOT_INITIALIZED = -3;
      public const int PDF_NO_OPEN_SLOTS = -2;
      public const int PDF_FAILED_TO_LOAD = -1;

      /// <summary>
      /// GetNumOfPages returns this when a PDF load answered PDF_AWAITING_PASSWORD.
      /// </summary>
      public const int REQUESTING_PASSWORD = -2;
      public const int DEFAULT_MAX_FILES_TO_LOAD = 30;
      
      /// <summary>
      /// The password dialog's owner window and the saved-password update both come through this
      /// field, so password-protected loads need the app-bound constructor and must run before
      /// Cleanup.
      /// </summary>
      private MobileSheetsCommonApp _app;
      private int _maxPdfFilesToLoad = DEFAULT_MAX_FILES_TO_LOAD;
      private int _currentUsedBitmapMemory = 0;
      private bool _forceLoad = false;

      public FileManager() { 
         _app = null;
      }

      public FileManager(MobileSheetsCommonApp app) {
         _app = app;
      }
      public void Cleanup() {
         _app = null;
      }

      public async Task<int> LoadPdf(SongFile file, Song? song, string password, bool primaryThread, int page) {
         string path = file.Path;
         if (!file.Exists) {
            return PDF_FAILED_TO_LOAD;
         }

         bool doesNeedPassword = false;
         bool isPasswordProtected = false;
         int documentId = -1;         
         
         // An exception from the library leaves documentId at -1, so it is handled like
         // PDF_FAILED_TO_LOAD and reaches the password check below.
         try {
            documentId = PdfLibrary.LoadPdf(path, ref isPasswordProtected, password, _forceLoad);
         } catch(Exception e) { };

         if (documentId == PDF_FAILED_TO_LOAD) {
            if (isPasswordProtected) {
               // The password dialog must be shown from the UI thread, so a background caller
               // reruns the whole load there with primaryThread set and returns that result.
               if (!primaryThread) {
                  var loadResult = new TaskCompletionSource<int>();
                  await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(async () => {
                     loadResult.SetResult(await LoadPdf(file, song, password, true, page));
                  });
                  return await loadResult.Task;
               }

               string? error_message = null;
               // Loops until a password opens the document or the user dismisses the dialog. After
               // a wrong attempt, the next dialog's title carries the incorrect-password message.
               do {
                  var passDialog = new PasswordDialog(file.Path, password, true);

                  if (error_message != null) {                   
                     passDialog.Title = error_message;
                  }

                  bool selected =  await passDialog.ShowDialog<bool>(_app.MainWindow);                  

                  if (!selected) 
                     return PDF_FAILED_TO_LOAD;

                  password = passDialog.Password;
                  // Records whether the user chose to keep the password; only then is it stored
                  // below.
                  doesNeedPassword = passDialog.SavePassword;

                  documentId = PdfLibrary.LoadPdf(path, ref isPasswordProtected, password, _forceLoad);
                  if (documentId < 0)
                     error_message = StringLoader.Get("STR_INCORRECT_PASSWORD");
                  
               } while (documentId < 0);
            } else {
               return documentId;
            }
         } else if (documentId == PDF_NO_OPEN_SLOTS) {
            return documentId;
         }

         // Any other result, including another negative code, is stored on the file. Callers
         // reload only while it stays negative.
         file.DocumentId = documentId;

       // Stores a kept password only when it differs from the file's current one. Songs with a
       // non-negative id go through _app.Ldm.UpdatePassword; other songs only have it set on the
       // SongFile.
       if (doesNeedPassword && password.Length > 0) {
            if ((song != null) && (!password.Equals(file.Password))) {
               if (song.Id >= 0) {
                  _app.Ldm.UpdatePassword(file, password);
               } else {
                  file.Password = password;
               }
            }
         }

         return documentId;
      }

      /// <summary>
      /// Loads an unopened PDF on demand, but only when a song is given. A negative load result
      /// becomes REQUESTING_PASSWORD or PDF_FAILED_TO_LOAD. Images count as one page, unsupported
      /// types return -1, and text-like types report their stored NumPages.
      /// </summary>
      public async Task<int> GetNumOfPages(Song song, SongFile file) {
         if (file.IsPdf) {
            int docId = file.DocumentId;
            if (docId < 0 && song != null) {
               docId = await LoadPdf(file, song, file.Password, true, 0);
            }
            if (docId < 0)
               return docId == PDF_AWAITING_PASSWORD ? REQUESTING_PASSWORD : PDF_FAILED_TO_LOAD;
            return PdfLibrary.GetPdfPageCount(file);
         }
         if (file.IsImage)
            return 1;
         if (!file.IsChordPro && !file.IsText && !file.IsBlank && !file.IsAbc)
            return -1;
         return file.NumPages;
      }

      /// <summary>
      /// Returns null for a missing page, an unloaded PDF, an image that fails to open or decode,
      /// or an unhandled file type.
      /// </summary>
      public NPointF GetPageSize(PageInfo page, NSize screenSize) {
         if (page == null)
            return null;

         int docId = page.File.DocumentId;
         if (page.File.IsPdf && docId < 0)
            return null;

         NPointF result = new NPointF();

         if (page.File.IsPdf) {
            int pageNum = page.File.GetPage(page.RelativePage);

            result.X = PdfLibrary.GetImageWidth(page.File, pageNum, page.Rotation);
            result.Y = PdfLibrary.GetImageHeight(page.File, pageNum, page.Rotation);
         } else if (page.File.IsImage) {
            string path = page.File.Path;
            // FileShare.ReadWrite lets the image be read even while another handle has it open for
            // writing.
            try {
               using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                  using WriteableBitmap bitmap = WriteableBitmap.Decode(stream);
                  using (bitmap.Lock()) {
                     // Quarter turns swap the axes: a 1000×1500 image at 270 degrees reports
                     // 1500×1000.
                     if (page.Rotation == 90 || page.Rotation == 270) {
                        result.X = bitmap.PixelSize.Height;
                        result.Y = bitmap.PixelSize.Width;
                     } else {
                        result.X = bitmap.PixelSize.Width;
                        result.Y = bitmap.PixelSize.Height;
                     }
                  }
               }
            } catch (Exception ex) {
               return null;
            }            
         } else if (page.File.IsTextBased) {
            // Text-based files without a fixed page size default to 1200×1600, or 1800×2400 for
            // ABC files.
            if (page.File.HasPageSize) {
               result.X = page.File.FixedWidth;
               result.Y = page.File.FixedHeight;
            } else {
               if (page.File.IsAbc) {
                  result.X = 1800;
                  result.Y = 2400;                  
               } else {
                  result.X = 1200;
                  result.Y = 1600;
               }
            }
         } else if (page.File.IsBlank) {
            result.X = 1800;
            result.Y = 2400;             
         } else {
            return null;
         }

         return result;
      }
  
      /// <summary>
      /// Finds the largest number of distinct PDF files that fall inside any window of max
      /// consecutive setlist pages, capped at DEFAULT_MAX_FILES_TO_LOAD. pdfCount goes up each time
      /// the walk enters a new PDF file. It goes down when the last page of a PDF file leaves the
      /// window.
      /// </summary>
      private int getPdfPages(Setlist setlist, int max) {

         // Windows of three pages or fewer, and empty setlists, need only one open PDF.
         if (max <= 3 || setlist.TotalPages <= 0) {
            return 1;
         }

         int maxPdfs = 1;
         int pdfCount = 0;
         int curSongPage =0;

         Song [] songs = new Song[max];
         SongFile [] files = new SongFile[setlist.TotalPages];

         int songNum =0;
         int fileNum = 0;

         songs[0] = setlist.GetSong(songNum);
         Song cur = songs[0];
         curSongPage = 1;
         SongFile file = cur.Files[0];
         files[0] = file;

         if (file.IsPdf) {
            pdfCount++;
         }

         // A window wider than the setlist shrinks to the whole setlist.
         if (max >= setlist.TotalPages) {
            max = setlist.TotalPages;
         }

         // Fills the first window: each step either stays on the current file or, once its pages
         // are used up, moves to the next file or the next song's first file.
         for (int index = 1; index < max; index++) {
            if (cur != null && curSongPage >= file.NumPages) {
               fileNum++;
               if (fileNum >= cur.Files.Count) {
                  songNum++;
                  fileNum = 0;
                  curSongPage = 0;
                  cur = setlist.GetSong(songNum);
                  if (cur != null) {
                     file = cur.Files[fileNum];
                     if (file.IsPdf) {
                        pdfCount++;
                     }
                  }
               } else {
                  curSongPage = 0;
                  file = cur.Files[fileNum];
                  if (file.IsPdf) {
                     pdfCount++;
                  }
               }
            }

            files[index] = file;
            songs[index] = cur;
            curSongPage++;
         }

         maxPdfs = pdfCount;

         // Slides the window one page at a time. Example with max 4 over pages A,A,B,C,D,D where
         // A, C and D are PDFs: the first window holds 2. Sliding to A,B,C,D keeps A, since
         // files[0] equals files[1], and adds D, for a peak of 3. The next slide drops A, back to
         // 2, and D adds nothing, so 3 is returned.
         for (int pageIndex = max; pageIndex < setlist.TotalPages; pageIndex++) {
            int relativePage = pageIndex - max;
            if (files[relativePage] != files[relativePage + 1]) {
               if (files[relativePage].IsPdf) {
                  pdfCount--;
               }
            }

            //Shift the songs down
            for (int index = 0; index < max - 1; index++) {
               songs[index] = songs[index + 1];
            }

            if (cur != null && curSongPage >= file.NumPages) {
               fileNum++;
               if (fileNum >= cur.Files.Count) {
                  songNum++;
                  fileNum = 0;
                  curSongPage = 0;
                  cur = setlist.GetSong(songNum);
                  if (cur != null) {
                     file = cur.Files[fileNum];
                     if (file.IsPdf) {
                        pdfCount++;
                        if (pdfCount > maxPdfs) {
                           maxPdfs = pdfCount;
                        }
                     }
                  }
               } else {
                  curSongPage = 0;
                  file = cur.Files[fileNum];
                  if (file.IsPdf) {
                     pdfCount++;
                     if (pdfCount > maxPdfs) {
                        maxPdfs = pdfCount;
                     }
                  }
               }
            }
            files[pageIndex] = file;
            songs[max - 1] = cur;
            curSongPage++;
         }

         return Math.Min(maxPdfs, DEFAULT_MAX_FILES_TO_LOAD);
      }
      /// <summary>
      /// Each call divides _currentUsedBitmapMemory by 10. While that estimate stays under
      /// 16777216, it lowers the limit by one and recurses. The estimate does not change between
      /// calls, so a low estimate drives the limit all the way to 1. For example, 0 gives 30 to 1,
      /// while 200000000 gives an estimate of 20000000 and leaves the limit unchanged.
      /// </summary>
      private void checkLimit () {
         if (_maxPdfFilesToLoad > 0) {
            int estBitmapMemory =0;
            estBitmapMemory = _currentUsedBitmapMemory / 10;

            if (estBitmapMemory < 16777216 && _maxPdfFilesToLoad > 1) {
               _maxPdfFilesToLoad--;             
               checkLimit();
            }
            
         }
      }
      /// <summary>
      /// Single-song setlists keep the default of 30 before the memory check runs.
      /// </summary>
      /// <summary>
      /// Opens the PDFs of the setlist's songs, as far as the open-file limit allows.
      /// </summary>
      public async Task Initialize(Setlist setlist) {
         // Only PDFs without a document id are loaded, with primaryThread false, so a password
         // prompt is moved to the UI thread.
         foreach (Song song in setlist.Songs) {
            foreach (SongFile file in song.Files) {
               if (file.IsPdf && file.DocumentId < 0)
                  await LoadPdf(file, song, file.Password, false, 0);
            }
         }
      }

      /// <summary>
      /// Closes the PDFs of the setlist's songs.
      /// </summary>
      public void ClearDocs(Setlist setlist) {
         // ClearDocument is called for every PDF file, whatever its DocumentId.
         foreach (Song song in setlist.Songs) {
            foreach (SongFile file in song.Files) {
               if (file.IsPdf)
                  PdfLibrary.ClearDocument(file);
            }
         }
      }

      /// <summary>
      /// The file of the first registered sheet-music entry that matches, with the entry.
      /// </summary>
      public static (string, SheetMusic) GetSheetMusicSignature(Func<SheetMusic, bool> match) {
         // When nothing matches, both parts of the result are null.
         SheetMusic music = SheetMusicManager.Registered.FirstOrDefault(match);
         return (music?.Path, music);
      }

      /// <summary>
      /// Resets to the default first, so limits from an earlier setlist do not carry over. Only
      /// multi-song setlists use the window count, and checkLimit runs in both cases.
      /// </summary>
      public void CalculateLimits(Setlist setlist, int totalPagesToRender) {
         _maxPdfFilesToLoad = DEFAULT_MAX_FILES_TO_LOAD;

         if (setlist.Songs.Count > 1)
            _maxPdfFilesToLoad = getPdfPages(setlist, totalPagesToRender);

         checkLimit();
      }

      public bool ForceLoad() {
         return _forceLoad;
      }

      public void SetForceLoad(bool force) {
         _forceLoad = force;
      }
   }
}
