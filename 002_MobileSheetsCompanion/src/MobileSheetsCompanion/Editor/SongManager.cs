/*
 * Holds the working state of a song editor dialog and turns it into library changes. The
 * constructor clones the song being edited into a working copy, or starts an empty song, and
 * copies its group lists. AddFile and AddAudioFile convert and validate each chosen file, count
 * its pages, and append it to the working song and to the parallel input and output path lists.
 * They report each addition to the parent dialog. CommitChanges validates the song and may stop to
 * ask about a clashing output path; that prompt's callback calls CommitChanges again. Otherwise it
 * rebuilds the group lists from the dialog's input boxes, then updates the existing song or adds a
 * new one. Cleanup resets everything but is held back while IsSaving is set.
 */
using MobileSheetsPro;
using Avalonia.Controls;
using Avalonia.Layout;
using MobileSheetsCompanion.Dialogs;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using TagLib;
using File = MobileSheetsPro.File;
using IronPdf;

namespace MobileSheetsCompanion.Editor;

public class SongManager
{
    /// <summary>
    /// File type codes compared against the result of FilePath.DetermineFileType. Codes not listed
    /// here fall to the default branches, which treat them as single-page files.
    /// </summary>
    private const int FileTypeImage = 0;
    private const int FileTypePdf = 1;
    private const int FileTypeText = 2;
    private const int FileTypeChordPro = 3;
    private const int FileTypeWord = 4;
    private const int FileTypeFreehand = 7;
    private const int FileTypeBitmap = 8;
    private const int FileTypeOpenSong = 10;
    private const int FileTypeOrchestrator = 11;

    /// <summary>
    /// Negative status codes that _fileManager.LoadPdf returns in place of a document id. AddFile
    /// shows an error for a failed load, stops quietly on a cancelled password, and clears caches
    /// and retries on out of memory.
    /// </summary>
    private const int PdfLoadFailed = -1;
    private const int PdfOutOfMemory = -2;
    private const int PdfPasswordCancelled = -4;

    /// <summary>
    /// The library song being edited. It is null for a new song and also for a copy, whose source
    /// moves to _copySong. CommitChanges uses this to choose between updating and adding.
    /// </summary>
    private readonly MobileSheetsCommonApp _app;
    private readonly SongEditorDialog _parent;
    private Song? _originalSong;
    private Song? _copySong;
    /// <summary>
    /// Working copy that every edit goes into. It is a clone of the edited song, or a fresh Song.
    /// It is copied back into _originalSong only after a successful update.
    /// </summary>
    private Song _song = new Song();
    private List<Genre> _genres = new List<Genre>();
    private List<Artist> _artists = new List<Artist>();
    private List<Album> _albums = new List<Album>();
    private List<CustomGroup> _customGroups = new List<CustomGroup>();
    private List<Composer> _composers = new List<Composer>();
    private List<Key> _keys = new List<Key>();
    private List<Signature> _signatures = new List<Signature>();
    private List<SourceType> _sourceTypes = new List<SourceType>();
    private List<Setlist> _setlists = new List<Setlist>();
    private List<Collection> _collections = new List<Collection>();
    private List<Year> _years = new List<Year>();
    /// <summary>
    /// Snapshots of the setlists and collections taken at construction, before any edits.
    /// CommitChanges passes the setlist snapshot to ResolveDelta so the library can work out which
    /// memberships were added or removed.
    /// </summary>
    private List<Setlist> _originalSetlists = new List<Setlist>();
    private List<Collection> _originalCollections = new List<Collection>();
    /// <summary>
    /// Set only when no song is passed to the constructor, so it stays null while editing. Callers
    /// such as Cleanup must allow for null.
    /// </summary>
    private List<string> _filesToAdd;
    /// <summary>
    /// Parallel to _song.Files: index i holds the source path and the destination path of file i.
    /// Initialize, AddFile and CheckOutputOccupied keep both lists and the song's file list in
    /// step.
    /// </summary>
    private ObservableCollection<string> _inputFiles = new ObservableCollection<string>();
    private List<string> _outputFiles = new List<string>();
    /// <summary>
    /// CommitChanges moves entries from _filesToDelete into _tempFilesToDelete once no song in the
    /// library still uses them. Only paths under the storage directory are moved.
    /// </summary>
    private List<string> _tempFilesToDelete = new List<string>();
    private List<string> _filesToDelete = new List<string>();
    private Dictionary<string, string> _originalLocations = new Dictionary<string, string>();
    private FileManager _fileManager;
    /// <summary>
    /// Set when Cleanup is requested during a save. The failed-add path in CommitChanges runs the
    /// deferred Cleanup after clearing IsSaving.
    /// </summary>
    private bool Cleaning;
    public bool SomethingChanged { get; set; }
    public bool CollectionsChanged { get; set; }
    public bool IsCopy { get; set; }
    public bool IsEdit { get; set; }
    public bool IsSaving { get; set; }
    public bool FilesAdded { get; set; }
    public List<Genre> Genres
    {
        get => _genres;
        set => _genres = value;
    }

    public List<Artist> Artists
    {
        get => _artists;
        set => _artists = value;
    }

    public List<Album> Albums
    {
        get => _albums;
        set => _albums = value;
    }

    public List<CustomGroup> CustomGroups
    {
        get => _customGroups;
        set => _customGroups = value;
    }

    public List<Composer> Composers
    {
        get => _composers;
        set => _composers = value;
    }

    public List<Key> Keys
    {
        get => _keys;
        set => _keys = value;
    }

    public List<Signature> Signatures
    {
        get => _signatures;
        set => _signatures = value;
    }

    public List<SourceType> SourceTypes
    {
        get => _sourceTypes;
        set => _sourceTypes = value;
    }

    public List<Setlist> Setlists
    {
        get => _setlists;
        set => _setlists = value;
    }

    public List<Collection> Collections
    {
        get => _collections;
        set => _collections = value;
    }

    public List<Year> Years
    {
        get => _years;
        set => _years = value;
    }

    /// <summary>
    /// Appends every element in order without removing duplicates. A null source is ignored, so
    /// songs with unset group arrays leave the list empty.
    /// </summary>
    private static void AddCollection<T>(IList<T> arrayToAdd, List<T> listToAddTo) 
    {
        if (arrayToAdd == null) return;
        for (var i = 0; i < arrayToAdd.Count; i++)
        {
            listToAddTo.Add(arrayToAdd[i]);
        }
    }
    
    /// <summary>
    /// With a song, clones it into _song and copies its group lists; setlists come from the
    /// library, because the song does not carry them. Without a song, only the files to add are
    /// kept. A copy is then turned into an unsaved new song.
    /// </summary>
    public SongManager(SongEditorDialog dlg, Song? song, bool isCopy, List<string> filesToAdd)
    {
        _parent = dlg;
        _app = MobileSheetsCommonApp.Instance;
        _originalSong = song;
        IsCopy = isCopy;

        if (song != null)
        {
            _song.Clone(song, isCopy);
            IsEdit = true;
        }
        else
        {
            _filesToAdd = filesToAdd;
            _song = new Song();
        }

        // From here on, song is the same non-null object as _originalSong, which the copy branch
        // below clears.
        if (_originalSong != null)
        {
            AddCollection(song.Albums, Albums);
            AddCollection(song.Artists, Artists);
            AddCollection(song.Genres, Genres);
            AddCollection(song.CustomGroups, CustomGroups);
            AddCollection(song.Composers, Composers);
            AddCollection(song.Keys, Keys);
            AddCollection(song.Signatures, Signatures);
            AddCollection(song.SourceTypes, SourceTypes);
            // Replaces the list instead of appending, because setlist membership is read from the
            // library rather than from the song object.
            Setlists = _app.Ldm.GetSetlistsForSong(song);
            AddCollection(song.Collections, Collections);
            AddCollection(song.Years, Years);

            // AddRange copies the current members into separate lists. Later replacement of
            // Setlists and Collections by CommitChanges therefore leaves these snapshots
            // unchanged.
            _originalSetlists.AddRange(Setlists);
            _originalCollections.AddRange(Collections);

            // Moves the source into _copySong and clears _originalSong, so CommitChanges takes the
            // add branch. The -1 id marks the working song as not yet in the library.
            if (isCopy)
            {
                _copySong = _originalSong;
                _originalSong = null;
                _song.Id = -1;

                // The text display settings of a plain (non-ABC) text song get the same -1 id that
                // AddFile gives to newly created TextDisplaySettings. This stops them from
                // carrying the source song's id.
                if (_song.IsText() && !song.IsAbc && _song.Files.Count > 0 && _song.Files[0].TextDisplaySettings != null)
                {
                    _song.Files[0].TextDisplaySettings!.Id = -1;
                }
            }
        }

        _fileManager ??= new FileManager(_app);
    }

    public Song? CopySong
    {
        get => _copySong;
    }

    public Song? OriginalSong
    {
        get => _originalSong;
    }

    public Song Song
    {
        get => _song;
    }

    public List<Setlist> OriginalSetlists
    {
        get => _originalSetlists;
        set => _originalSetlists = value;
    }

    public List<Collection> OriginalCollections
    {
        get => _originalCollections;
        set => _originalCollections = value;
    }

    public ObservableCollection<string> InputFiles
    {
        get => _inputFiles;
        set => _inputFiles = value;
    }

    public List<string> OutputFiles
    {
        get => _outputFiles;
        set => _outputFiles = value;
    }

    public List<string> TempFilesToDelete
    {
        get => _tempFilesToDelete;
        private set => _tempFilesToDelete = value;
    }

    public List<string> FilesToDelete
    {
        get => _filesToDelete;
        set => _filesToDelete = value;
    }

    public FileManager FileManager
    {
        get => _fileManager;
        set => _fileManager = value;
    }

    public List<string> FilesToAdd
    {
        get => _filesToAdd;
    }

    /// <summary>
    /// While a save is running, only the request is recorded and nothing is cleared. Otherwise the
    /// working song's data is released, but only when an existing song was edited. Then every list
    /// and reference is reset for reuse.
    /// </summary>
    public void Cleanup()
    {
        if (IsSaving)
        {
            Cleaning = true;
            return;
        }
        
        if (_originalSong != null)
        {
            _song?.ClearData();
        }

        _originalSong = null;
        _copySong = null;
        _song = new Song();
        FilesToAdd?.Clear();
        Genres.Clear();
        Artists.Clear();
        Albums.Clear();
        CustomGroups.Clear();
        Composers.Clear();
        Keys.Clear();
        Signatures.Clear();
        SourceTypes.Clear();
        Setlists.Clear();
        Collections.Clear();
        Years.Clear();
        _originalSetlists.Clear();
        _originalCollections.Clear();
        InputFiles.Clear();
        OutputFiles.Clear();
        _originalLocations.Clear();
        Cleaning = false;
    }
    
    /// <summary>
    /// Seeds both path lists from the song's existing files with the same value at each index.
    /// HandleFileCopy therefore skips them unless an output is changed later. Blank pages get a
    /// localized page-count label in place of a path.
    /// </summary>
    public void Initialize()
    {
        foreach (SongFile file in _song.Files)
        {
            String name = file.AndroidPath;
            if (file.IsBlank)
            {
                name = StringLoader.GetQuantity(" Blank Page", file.NumPages, [file.NumPages]);
            }
            _inputFiles.Add(name);
            OutputFiles.Add(name);
        }
    }
    
    /// <summary>
    /// A song needs a non-empty title and at least one file. On failure it selects the matching tab
    /// and shows a message, then returns false. The no-files message appears only if the owning
    /// window can still be reached through its reference.
    /// </summary>
    public async Task<bool> ValidateSong()
    {
        if (_song.Title.Length == 0)
        {
            _parent.FieldsTab.IsSelected = true;
            await _parent.ShowTitleError();
            return false;
        }
        if (_song.Files.Count == 0)
        {
            _parent.FilesTab.IsSelected = true;
            if (_parent.WindowOwner.ParentWindow.TryGetTarget(out PrimaryWindow window))
            {
                await CommonUtils.ShowDialog(window, StringLoader.Get("HINT_NO_FILES"));
            }
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Copies each input to the output at the same index and skips pairs that are already equal;
    /// deleteOriginals turns the copy into a move. Any failure, for example a destination that
    /// already exists, which File.Copy does not overwrite, puts the original path back into
    /// outputFiles[i]. The caller then keeps referring to the file that is still in place.
    /// outputFiles must have at least as many entries as inputFiles.
    /// </summary>
    protected void HandleFileCopy(bool deleteOriginals, List<string> inputFiles, List<string> outputFiles)
    {
        int numOfFiles = inputFiles.Count;
        for (int i = 0; i < numOfFiles; i++)
        {
            string original = inputFiles[i];
            string newPath = outputFiles[i];
            if (original.Equals(newPath)) continue;
            try
            {
                System.IO.File.Copy(original, newPath);
                if (deleteOriginals)
                {
                    System.IO.File.Delete(original);
                }
            }
            catch (Exception)
            {
                outputFiles[i] = original;
            }
        }
    }

    /// <summary>
    /// Case-insensitive search of the current output paths, so two files of this song cannot be
    /// given the same destination. For audio no check is made and the result is false.
    /// </summary>
    private bool FindMatchingOutput(string output, bool isAudio)
    {
        if (!isAudio)
        {
            foreach (string outputFile in OutputFiles)
            {
                if (outputFile.EqualsIgnoreCase(output))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Asks the handler whether the proposed path exists; the rest runs later in the callback,
    /// after DetermineRenameOutputPath has already returned true and the current commit has
    /// stopped. A free path, or one that no library song uses and no other output here takes, is
    /// assigned to the file and the commit runs again. Otherwise the user picks from the
    /// rename/save options.
    /// </summary>
    private void CheckOutputOccupied(string output, bool isAudio, int position)
    {
        bool matchesOutput = FindMatchingOutput(output, isAudio);
        _parent.Handler.CheckIfFilesExists([output], async (paths) =>
        {
            for (int p = 0; p < paths.Count; p++)
            {
                if (!paths[p] && !matchesOutput)
                {
                    _outputFiles[position] = output;
                    _song.Files[position].AndroidPath = output;
                    bool committed = await CommitChanges();
                    if (committed)
                    {
                        _parent.CloseAndCleanup(true);
                    }
                }
                else
                {
                    // The library count decides whether the existing file belongs to another song.
                    // Audio paths and document paths are counted against different references.
                    int count = isAudio ? _app.Ldm.FindSongsUsingAudioFile(output).Count : _app.Ldm.FindSongsUsingFile(output).Count;

                    if (count == 0 && !matchesOutput)
                    {
                        _outputFiles[position] = output;
                        _song.Files[position].AndroidPath = output;
                        bool saved = await CommitChanges();
                        if (saved)
                        {
                            _parent.CloseAndCleanup(true);
                        }
                        return;
                    }
                    else
                    {
                        // When the clash comes only from another output in this song, the library
                        // count is 0. It is raised to 1 so the details message still gives a
                        // usable quantity.
                        if (count == 0)
                        {
                            count = 1;
                        }

                        SingleChoiceDialog dlg = new SingleChoiceDialog(StringLoader.Get("MSG_FILE_EXISTS_ASK", [output]), StringLoader.GetQuantity("MSG_FILE_EXISTS_DETAILS", count, [count]));
                        dlg.SetItems(StringLoader.GetList("rename_save_options"), async (value, index) =>
                        {
                            try
                            {
                                // Options 0 and 2 both keep the proposed path and commit. Option 1
                                // asks for a new path and commits only when the rename dialog
                                // returns OK or Replace. Each successful commit closes the editor.
                                switch (index)
                                {
                                    case 0:
                                        if (isAudio)
                                        {
                                            _song.AudioFiles[position].AndroidPath = output;
                                        }
                                        else
                                        {
                                            _outputFiles[position] = output;
                                            _song.Files[position].AndroidPath = output;
                                        }
                                        bool result = await CommitChanges();
                                        if (result)
                                        {
                                            _parent.CloseAndCleanup(true);
                                        }

                                        break;
                                    case 1:
                                        RenameFileDialog renameDlg = new RenameFileDialog(StringLoader.Get("SUBTITLE_RENAME_FILE"), output, _parent.Handler);
                                        // No dialog is opened once the editor has started closing,
                                        // so the callback can arrive after the window is gone
                                        // without showing anything.
                                        if (!_parent._closing)
                                        {
                                            await renameDlg.ShowDialog(_parent);

                                            if (renameDlg.Result == RenameFileDialog.RenameDialogResult.OK || renameDlg.Result == RenameFileDialog.RenameDialogResult.Replace)
                                            {
                                                if (isAudio)
                                                {
                                                    _song.AudioFiles[position].AndroidPath = renameDlg.NewPath;
                                                }
                                                else
                                                {
                                                    _outputFiles[position] = renameDlg.NewPath;
                                                    _song.Files[position].AndroidPath = renameDlg.NewPath;
                                                }
                                                bool success = await CommitChanges();
                                                if (success)
                                                {
                                                    _parent.CloseAndCleanup(true);
                                                }
                                            }
                                        }

                                        break;
                                    case 2:
                                        if (isAudio)
                                        {
                                            _song.AudioFiles[position].AndroidPath = output;
                                        }
                                        else
                                        {
                                            _outputFiles[position] = output;
                                            _song.Files[position].AndroidPath = output;
                                        }
                                        bool res = await CommitChanges();
                                        if (res)
                                        {
                                            _parent.CloseAndCleanup(true);
                                        }

                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                ExceptionHandler.HandleException(e);
                            }
                        });
                        if (!_parent._closing)
                        {
                            await dlg.ShowDialog(_parent);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Runs only for songs that are not copies and only when subdirectory creation is enabled.
    /// Files outside the storage directory and files from the tablet are skipped. It handles the
    /// first file whose derived path differs and returns true so CommitChanges stops; the save
    /// resumes from CheckOutputOccupied's callback.
    /// </summary>
    private bool DetermineRenameOutputPath()
    {
        if (_copySong != null) return false;
        if (!StorageConfig.CreateSubdirectories) return false;

        int count = _outputFiles.Count;
        for (int i = 0; i < count; i++)
        {
            string output = _outputFiles[i];
            if (!output.StartsWith(StorageConfig.StorageDir) || _song.Files[i].IsFromTablet) continue;
            string newOutput = SongEditorDialog.DetermineOutputPath(output, false, false, _song.Title);
            if (!output.Equals(newOutput))
            {
                CheckOutputOccupied(newOutput, false, i);
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Order matters: validate, resolve any output rename, rebuild groups from the input boxes,
    /// write the song, then queue orphaned files. The method returns false when validation fails,
    /// when a rename prompt takes over, or when adding a new song fails.
    /// </summary>
    public async Task<bool> CommitChanges()
    {
        bool validated = await ValidateSong();
        
        if (!validated)
        {
            return false;
        }

        if (DetermineRenameOutputPath()) return false;

        List<string> inputFiles = new List<string>();

        // Each group list is replaced by library groups found or created from the current input
        // box text. The lists filled at construction or by metadata extraction are discarded here.
        SourceTypes = _app.Ldm.FindOrCreateGroups<SourceType>(_parent.GroupManager.InputBoxSourceTypes.GetValues(), SongGroup.GROUP_ID_SRC_TYPE, true);
        Artists = _app.Ldm.FindOrCreateGroups<Artist>(_parent.GroupManager.InputBoxArtists.GetValues(), SongGroup.GROUP_ID_ARTIST, true);
        Albums = _app.Ldm.FindOrCreateGroups<Album>(_parent.GroupManager.InputBoxAlbums.GetValues(), SongGroup.GROUP_ID_ALBUM, true);
        Genres = _app.Ldm.FindOrCreateGroups<Genre>(_parent.GroupManager.InputBoxGenres.GetValues(), SongGroup.GROUP_ID_GENRE, true);
        Composers = _app.Ldm.FindOrCreateGroups<Composer>(_parent.GroupManager.InputBoxComposers.GetValues(), SongGroup.GROUP_ID_COMPOSER, true);
        Keys = _app.Ldm.FindOrCreateGroups<Key>(_parent.GroupManager.InputBoxKeys.GetValues(), SongGroup.GROUP_ID_KEY, true);
        Signatures = _app.Ldm.FindOrCreateGroups<Signature>(_parent.GroupManager.InputBoxSignatures.GetValues(), SongGroup.GROUP_ID_SIGNATURE, true);
        Setlists = _app.Ldm.FindOrCreateGroups<Setlist>(_parent.GroupManager.InputBoxSetlists.GetValues(), SongGroup.GROUP_ID_SETLIST, true);
        Collections = _app.Ldm.FindOrCreateGroups<Collection>(_parent.GroupManager.InputBoxCollections.GetValues(), SongGroup.GROUP_ID_COLLECTION, true);
        CustomGroups = _app.Ldm.FindOrCreateGroups<CustomGroup>(_parent.GroupManager.InputBoxCustomGroups.GetValues(), SongGroup.GROUP_ID_CUSTOM_GROUP, true);
        Years = _app.Ldm.FindOrCreateGroups<Year>(_parent.GroupManager.InputBoxYears.GetValues(), SongGroup.GROUP_ID_YEAR, true);
   
        Dictionary<string, bool>? originalLocations = null;
        
        if (_originalSong != null)
        {
            // Collects files of the original song that the edited song no longer contains,
            // comparing only tablet files by path. A dropped file is kept only if at most one song
            // still references it. The parent receives this list through OnChangesCommitted.
            if (StorageConfig.ManageFiles)
            {
                foreach (SongFile originalFile in _originalSong.Files)
                {
                    bool found = false;
                    foreach (SongFile thisFile in _song.Files)
                    {
                        if (!thisFile.IsFromTablet) continue;
                        if (!originalFile.AndroidPath.Equals(thisFile.AndroidPath)) continue;
                        found = true;
                        break;
                    }
                    if (!found)
                    {
                        int count = await _parent.Handler.GetSongFileCount(originalFile.AndroidPath);
                        if (count <= 1)
                        {
                            inputFiles.Add(originalFile.AndroidPath);                            
                        }
                    }
                }
            }

            IsSaving = true;

            if (LibraryConfig.ImportPdfBookmarks)
            {
                originalLocations = new Dictionary<string, bool>();
                
                foreach (SongFile file in _song.Files)
                {
                    bool originalExists = false;
                    foreach (SongFile original in _originalSong.Files)
                    {
                        if (file.Path.Equals(original.Path))
                        {
                            originalExists = true;
                            break;
                        }
                    }
                    originalLocations[file.Path] = !originalExists;
                }
            }

            // Pairs each original file with the first unused edited file that has the same name
            // and page order; the used flags keep duplicates pairing one to one. Bookmarks then
            // move to the edited pages that lack one. Example: the original file starts at page 0
            // and the edited one at page 3. A bookmark on original page 1 lands on edited page 4
            // with PageNum 4.
            SparseBooleanArray used = new SparseBooleanArray();
            foreach (SongFile file in _originalSong.Files)
            {
                SongFile matching = null;
                for (int i = 0; i < _song.Files.Count; i++)
                {
                    if (_song.Files[i].Name.Equals(file.Name) && !used.Get(i) && _song.Files[i].PageOrder.ToString().Equals(file.PageOrder.ToString()))
                    {
                        matching = _song.Files[i];
                        used[i] = true;
                        break;
                    }
                }

                if (matching != null)
                {
                    int startA = _originalSong.GetStartingPage(file);
                    int startB = _song.GetStartingPage(matching);
                    int pageCount = file.NumPages;
                    for (int i = 0; i < pageCount; i++)
                    {
                        PageInfo pageA = _originalSong.Pages[i + startA];
                        PageInfo pageB = _song.Pages[i + startB];
                        if (pageA.Bookmark != null && pageB.Bookmark == null)
                        {
                            pageB.Bookmark = pageA.Bookmark;
                            pageB.Bookmark.PageNum = i + startB;
                        }
                    }
                }
            }

            // Only when the link counts differ are original links that are missing from the edited
            // song added back. They are added only if both ends still fall within TotalPages and
            // no edited link has the same Id and matches.
            if (_originalSong.Links.Count != _song.Links.Count)
            {
                foreach (Link link in _originalSong.Links)
                {
                    if (!_song.Links.Contains(link) && link.StartPage < _song.TotalPages && link.EndPage < _song.TotalPages)
                    {
                        bool contains = false;
                        foreach (Link l in _song.Links)
                        {
                            if (l.Id == link.Id && l.Matches(link))
                            {
                                contains = true;
                                break;
                            }            
                        }
                        if (!contains)
                        {
                            _song.Links.Add(link);
                        }
                    }
                }
            }

            // Smart buttons follow the same rule as links, checked against the button's single
            // page.
            if (_originalSong.SmartButtons.Count != _song.SmartButtons.Count)
            {
                foreach (SmartButton button in _originalSong.SmartButtons)
                {
                    if (!_song.SmartButtons.Contains(button) && button.Page < _song.TotalPages)
                    {
                        bool contains = false;
                        foreach (SmartButton b in _song.SmartButtons)
                        {
                            if (b.Id == button.Id && b.Matches(button))
                            {
                                contains = true;
                                break;
                            }            
                        }
                        if (!contains)
                        {
                            _song.SmartButtons.Add(button);
                        }
                    }
                }
            }
            
            // When the update fails, a message is shown, but the setlist delta and list refresh
            // below still run. On success, text display settings are deleted if the song stopped
            // being plain non-ABC text, and the edits are cloned back into the original.
            bool success = _app.Ldm.UpdateSong(_song, _originalSong,
                _albums, _artists, _genres, _composers, _customGroups, _keys, _signatures, _sourceTypes, _years, _collections, false);

            if (!success)
            {
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONG_UPDATE_FAILED"));
            }
            else
            {
                if (_originalSong.IsText() && !_originalSong.IsAbc && (!_song.IsText() || _song.IsAbc))
                {
                    _app.Ldm.DeleteTextDisplaySettings(_originalSong);
                }
                _originalSong.Clone(_song, false);
            }

            // Setlist membership is written apart from UpdateSong, inside its own transaction. New
            // setlists are compared against the snapshot from construction.
            _app.Ldm.BeginTransaction();
            _app.Ldm.ResolveDelta(_setlists, _originalSetlists, _song, _originalSong, true);
            _app.Ldm.EndTransaction(true);

            _parent.WindowOwner.RefreshList(true);
            
            used = null;
        }
        else
        {
            // New songs and copies are added with all their group lists, files, audio files and
            // pages. On failure IsSaving is cleared so that a Cleanup requested meanwhile can run
            // at once.
            Song? song = _app.Ldm.AddSong(_albums, _artists, _genres, _sourceTypes, _composers, _customGroups, 
                _song.Files, _song.AudioFiles, _song.Pages, _keys, _signatures, _years, _collections, _song);
            if (song == null)
            {
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONG_UPDATE_FAILED"));
                IsSaving = false;
                if (Cleaning) Cleanup();
                return false;
            }
            else
            {
                // A scroll setting with no total duration takes the song's duration and is saved
                // back, for example 0 becoming 240000 when Duration is 240000.
                if (song.ScrollSettings != null && song.ScrollSettings.TotalDuration == 0)
                {
                    song.ScrollSettings.TotalDuration = song.Duration;
                    _app.Ldm.SetAutoScrollSettings(song);
                }
                _app.Ldm.AddRecentObjectToDB(new RecentEntry(-1, song));
                
                foreach (Setlist setlist in _setlists)
                {
                    _app.Ldm.AddSongToGroup(setlist, song);
                }

                if (_parent.OnNewSongAction != null)
                {
                    _parent.OnNewSongAction.Invoke(song);
                }
            }
        }

        //DELETE FILES
        foreach (string? filePath in _filesToDelete)
        {
            // Each candidate for deletion is handled on its own, and errors are swallowed so one
            // bad path does not stop the rest. Only paths under the storage directory that no
            // library song still uses move to the temp deletion list.
            try
            {
                if (filePath == null)
                {
                    continue;
                }

                if (!filePath.StartsWith(StorageConfig.StorageDir))
                {
                    continue;
                }

                if (_app.Ldm.GetSongFileCount(filePath) == 0)
                {
                    _tempFilesToDelete.Add(filePath);
                }
            }
            catch (Exception ex)
            {
            }
        }

        _filesToDelete.Clear();
        
        await _parent.OnChangesCommitted(inputFiles);

        return true;
    }
    
    /// <summary>
    /// Reads title, first album artist and duration from the file's tags. If tags cannot be read,
    /// it keeps an empty artist, duration 0 and the file name as title. The audio is then added
    /// with source 1 and the full length as its range.
    /// </summary>
    public async Task AddAudioFile(string inputFile, string outputPath)
    {
        string fileName = CommonUtils.GetFileName(inputFile);
        string fileNameNoExtension = CommonUtils.GetFileNameWithoutExtension(inputFile);

        if (fileName.StartsWith(fileNameNoExtension, StringComparison.OrdinalIgnoreCase))
        {
            string filePath = inputFile;

            string? title = null;
            string artist = "";
            int duration = 0;

            // A TagLib failure is ignored; a duration of 0 then makes the overload measure the
            // file itself.
            try
            {
                using TagLib.File file = TagLib.File.Create(filePath);
                duration = (int)file.Properties.Duration.TotalMilliseconds;
                artist = file.Tag.AlbumArtists.FirstOrDefault();
                title = file.Tag.Title;
                if (title == null)
                {
                    title = "";
                }

                if (artist == null)
                {
                    artist = "";
                }
            }
            catch (Exception ex)
            {
            }

            if (String.IsNullOrEmpty(title) || title.Equals("Unknown song"))
            {
                title = CommonUtils.GetFileName(inputFile);
            }

            await AddAudioFile(title, artist, filePath, outputPath, 1, 0, duration, duration);
        }
    }

    /// <summary>
    /// An endPos of 0 means the range is unknown, so the file's duration is measured and the method
    /// calls itself with the full range. Example: 183000 becomes start 0, end 183000, full 183000.
    /// A duration that is not positive gives an error message and nothing is added.
    /// </summary>
    public async Task AddAudioFile(string title, string artist, string inputFile, string outputPath, int source, int startPos, int endPos, int fullDuration)
    {
        string audioTitle = title;
        // The fallback title comes from the output path name and is compared case-insensitively.
        // The recursive call passes the original title, so this is worked out again.
        if (String.IsNullOrEmpty(audioTitle) || audioTitle.Equals("Unknown song", StringComparison.OrdinalIgnoreCase))
        {
            audioTitle = CommonUtils.GetFileName(outputPath);
        }

        if (endPos == 0)
        {
            int duration = AudioUtils.GetFileDuration(inputFile);
            if (duration > 0)
            {
                await AddAudioFile(title, artist, inputFile, outputPath, source, 0, duration, duration);
            }
            else
            {
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("songedit.error.audiofilecopy", inputFile));
            }
        }
        else
        {
            File file = new File(inputFile);
            // A file already at its output path keeps its own modification time; a file still to
            // be copied is stamped with the current time.
            long date = file.Path.Equals(outputPath) ? file.LastModified : TimeUtils.GetCurrentTimeAsMillis();
            int hash = FileUtils.Hash(inputFile);
            AudioFile audioFile = new AudioFile(-1, audioTitle, outputPath, source, file.Length, date, startPos, endPos, fullDuration, 0.75, artist, 0, 1, hash);
            audioFile.IsFromTablet = false;
            audioFile.LocalPath = inputFile;
            _song.AudioFiles.Add(audioFile);
            _parent.OnAudioFileAdded(audioFile);
            _parent.SelectFirstAudioFile();
            if (LibraryConfig.UseAudioForFields)
            {
                _parent.PopulateFieldsWithAudio(inputFile);
            }
        }

        SomethingChanged = true;
    }

    /// <summary>
    /// Converts bitmap and Word inputs first, expands freehand and OpenSong inputs into files that
    /// are added recursively, and otherwise builds one SongFile. It counts that file's pages and
    /// appends it to the song and to both path lists. An empty output path adds nothing.
    /// </summary>
    public async Task AddFile(string inputPath, string outputPath)
    {
        if (outputPath.Length == 0)
        {
            return;
        }
        
        int inputType = FilePath.DetermineFileType(inputPath);

        // Bitmaps are converted to TIFF and then handled as images. If conversion fails, the
        // message names the .tiff path that would have been produced.
        if (inputType == FileTypeBitmap)
        {
            string? bmpCached = FileUtils.ConvertToTiff(inputPath);
            if (bmpCached == null)
            {
                string bmpConvert = Path.GetDirectoryName(inputPath) + Path.DirectorySeparatorChar +
                                    Path.GetFileNameWithoutExtension(inputPath) + ".tiff";
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONGEDIT_ERROR_COPY",
                    inputPath, bmpConvert));
                return;
            }
            else
            {
                inputPath = bmpCached;
                inputType = FileTypeImage;
            }
        }
        else if (inputType == FileTypeWord)
        {
            string? pdfPath = await FileUtils.ConvertWordToPdf(_parent, inputPath);
            if (pdfPath != null)
            {
                inputPath = pdfPath;
                inputType = FileTypePdf;
            }
            else
            {
                string wordPath = Path.GetDirectoryName(inputPath) + Path.DirectorySeparatorChar +
                                    Path.GetFileNameWithoutExtension(inputPath) + ".pdf";
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONGEDIT_ERROR_COPY",
                    inputPath, wordPath));
                return;
            }
        }

        // A freehand file can expand into several files, each validated and given its own output
        // path. After the first invalid one, later validation failures no longer show dialogs.
        if (inputType == FileTypeFreehand)
        {
            List<string> files = FreehandFileUtils.ConvertFreehandFile(inputPath);
            if (files == null || files.Count == 0)
            {
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONGEDIT_ERROR_FREEHAND", inputPath));
            }
            else
            {
                bool showErrorDialog = true;
                foreach (string? file in files)
                {
                    bool valid = await ValidateFile(file, showErrorDialog);
                    if (valid)
                    {
                        string finalOutputPath = _parent.GetOutputPath(file, false, false);
                        if (outputPath.Length > 0)
                        {
                            await AddFile(file, finalOutputPath);
                        }
                    }
                    else
                    {
                        showErrorDialog = false;
                    }
                }
            }
        }
        else if (inputType == FileTypeOpenSong)
        {
            string? opensongPath = FileUtils.ConvertOpenSong(inputPath);
            if (opensongPath == null)
            {
                await CommonUtils.ShowDialog(_parent, "SONGEDIT_ERROR_COPY" + inputPath + ".pro");
            }
            else
            {
                bool valid = await ValidateFile(opensongPath, true);
                if (valid)
                {
                    string finalOutputPath = _parent.GetOutputPath(opensongPath, false, false);
                    if (finalOutputPath.Length > 0)
                    {
                        await AddFile(opensongPath, finalOutputPath);
                    }
                }
            }
        }
        else
        {
            bool valid = await ValidateFile(inputPath, true);
            if (!valid) return;

            // The SongFile is given the output path, while LocalPath keeps the source. This lets
            // the file's pages be read before any copy is made.
            File file = new File(inputPath);            
            int hash = FileUtils.Hash(inputPath);
            SongFile songFile = new SongFile(outputPath, 1, inputType, "Untitled", file.Length, file.LastModified, 1, hash, -1, -1);

            if (songFile.IsTextBased && TextConfig.FixedPageWidth > 0 && TextConfig.FixedPageHeight > 0)
            {
                songFile.FixedWidth = TextConfig.FixedPageWidth;
                songFile.FixedHeight = TextConfig.FixedPageHeight;
            }

            songFile.IsFromTablet = false;
            songFile.LocalPath = inputPath;

            int numberOfPages;

            // A document id of 0 or more is stored on the file and used for the page count. On out
            // of memory, document ids and PDF caches are cleared and the whole AddFile runs again
            // with the same paths.
            if (inputType == FileTypePdf)
            {
                int docid = await _fileManager.LoadPdf(songFile, _song, songFile.Password, false, 0);
                if (docid == PdfLoadFailed)
                {
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONGEDIT_ERROR_LOAD_PDF", inputPath));
                    return;
                }
                else if (docid == PdfPasswordCancelled)
                {
                    return;
                }
                else if (docid == PdfOutOfMemory)
                {
                    _parent.DisplayEngine.SetlistController.ClearDocumentIds();
                    PdfLibrary.ClearCaches();
                    await AddFile(inputPath, outputPath);
                    return;
                }

                songFile.DocumentId = docid;
                numberOfPages = PdfLibrary.GetPdfPageCount(songFile);
            }
            else if (inputType == FileTypeText || inputType == FileTypeChordPro)
            {
                songFile.TextDisplaySettings = new TextDisplaySettings(-1);
                string detectedCharset = CommonUtils.DetectCharset(songFile.Path);
                if (detectedCharset != null)
                {
                    songFile.TextDisplaySettings.Encoding = TextConfig.EncodingToEnum(detectedCharset);
                }

                double density = _parent.DisplayEngine?.GetDensityForTextFile(_song, songFile) ?? DisplayConfig.Density;
                TextDocument doc = inputType == FileTypeText ? ChordProDocument.ChooseDocumentType(inputPath, songFile.TextDisplaySettings.Encoding, density) :
                    new ChordProDocument(density, false);
                if (doc.IsChordPro && inputType == FileTypeText)
                {
                    songFile.SetFileType(FileTypeChordPro);
                }
                if (TextConfig.AutoSizeFont)
                {
                    TextDocument.CalculateMaxFontSize(songFile, density);
                }
                if (!TextDocument.InitializeTextDocument(doc, songFile, true))
                {
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get("SONGEDIT_ERROR_LOAD_TEXT", inputPath));
                    return;
                }
                else if (TextConfig.UseFieldsForSongs)
                {
                    PopulateSongFields(doc, songFile);
                }
                
                numberOfPages = doc.NumPages;
                detectedCharset = null;
                doc = null;
            }
            else if (inputType == FileTypeOrchestrator)
            {
                numberOfPages = StorageUtils.GetNumPages(inputPath, "");
            }
            else
            {
                numberOfPages = 1;
            }

            // Files with several pages get an explicit full page order, for example "1-12" for a
            // 12-page PDF. Single-page files keep the default.
            if (numberOfPages > 1)
            {
                songFile.SetPageOrder("1-" + numberOfPages);
            }

            songFile.NumOfSourceFilePages = numberOfPages;

            // The input path, output path and song file are appended together so their indexes
            // stay aligned for HandleFileCopy and the rename logic.
            _inputFiles.Add(inputPath);
            _outputFiles.Add(outputPath);

            _song.AddFile(songFile, false);
            await _parent.OnFileAdded(songFile, true);

            // Fills song fields from the PDF's metadata, loading the document again if it is not
            // in the map. The title is used only when the song has none. Any error is swallowed so
            // that the file stays added.
            if (LibraryConfig.ExtractPdfMetadata && inputType == FileTypePdf)
            {
                if (songFile.DocumentId >= 0)
                {
                    GroupAddList addList = new GroupAddList();
                    try
                    {
                        PdfDocument? doc = PdfLibrary._docMap.Get(songFile.DocumentId);
                        bool loadedOnSeparateThread = false;

                        if (doc == null)
                        {
                            loadedOnSeparateThread = false;
                            int docId = PdfLibrary.LoadPdf(songFile.Path, ref loadedOnSeparateThread, songFile.Password, true);
                            if (docId >= 0)
                            {
                                songFile.DocumentId = docId;
                                doc = PdfLibrary._docMap.Get(docId);
                            }
                        }

                        Dictionary<string, string> map = GroupAddList.GenerateMapFromDocument(doc);
                        addList.AddFieldsFromMap(_app.Ldm, _song, map);
                        string title = map.Get("Title");
                        if (title != null && title.Length > 0 && _song.Title.Length == 0)
                        {
                            _song.Title = title;
                            if (_parent.TitleField != null)
                            {
                                _parent.TitleField.Text = title;
                            }
                        }

                        if (map.Get("Keywords") != null)
                        {
                            _parent.TagsField.Text = _song.Keywords;
                        }

                        if (map.Get("TotalTime") != null)
                        {
                            _parent.durationPreview.Text = _song.GetDurationAsString();
                        }

                        AddNewValues(_app.Ldm, addList);
                        
                        if (CoreConfig.UseHqRender)
                        {
                            PdfLibrary.ForceClearDocument(songFile);
                        }

                        doc = null;
                        map = null;
                        title = null;
                    }
                    catch (Exception e)
                    {
                        //Do nothing
                    }

                    addList = null;
                }
            }

            if (LibraryConfig.AssociateAudioAutomatically)
            {
                await ImportMatchingAudio(inputPath);
            }
        }
    }

    /// <summary>
    /// Positions outside the file list are ignored. loadedOnSeparateThread is set true only when
    /// this method loads the document itself, so under HQ rendering only a document opened here is
    /// released afterwards. A success toast is shown even when the metadata map is empty.
    /// </summary>
    public void ExtractPdfMetadata(int position)
    {
        if (position >= 0 && position < _song.Files.Count)
        {
            SongFile songFile = _song.Files[position];
            try
            {
                PdfDocument? doc = null;
                if (songFile.DocumentId >= 0)
                {
                    doc = PdfLibrary._docMap.Get(songFile.DocumentId);
                }

                bool loadedOnSeparateThread = false;

                if (doc == null)
                {
                    int docId = PdfLibrary.LoadPdf(songFile.Path, ref loadedOnSeparateThread, songFile.Password, true);
                    if (docId >= 0)
                    {
                        songFile.DocumentId = docId;
                        doc = PdfLibrary._docMap.Get(docId);
                        loadedOnSeparateThread = true;
                    }
                }
                if (doc != null)
                {
                    GroupAddList addList = new GroupAddList();
                    Dictionary<string, string> map = GroupAddList.GenerateMapFromDocument(doc);
                    if (map.Count > 0)
                    {
                        string title = map.Get("Title");
                        if (title != null && title.Length > 0 && _song.Title.Length == 0)
                        {
                            _song.Title = title;
                            if (_parent.TitleField != null)
                            {
                                _parent.TitleField.Text = title;
                            }
                        }
                    
                        addList.AddFieldsFromMap(_app.Ldm, _song, map);

                        if (map.Get("Keywords") != null)
                        {
                            _parent.TagsField.Text = _song.Keywords;
                        }

                        if (map.Get("TotalTime") != null)
                        {
                            _parent.durationPreview.Text = _song.GetDurationAsString();
                        }

                        AddNewValues(_app.Ldm, addList);
                    }

                    CommonUtils.ShowToast(_parent, StringLoader.Get("TOAST_EXTRACT_METADATA_SUCCESS", songFile.Name), 3000, HorizontalAlignment.Center);
                    if (CoreConfig.UseHqRender && loadedOnSeparateThread)
                    {
                        PdfLibrary.ForceClearDocument(songFile);
                    }
                }
                else
                {
                    CommonUtils.ShowToast(_parent, StringLoader.Get("TOAST_EXTRACT_METADATA_ERROR",
                        songFile.Name), 3000, HorizontalAlignment.Center);
                }
            }
            catch (Exception e)
            {
                CommonUtils.ShowToast(_parent, StringLoader.Get("TOAST_EXTRACT_METADATA_ERROR",
                    songFile.Name), 3000, HorizontalAlignment.Center);
            }
        }
    }

    /// <summary>
    /// Looks in the document's folder for audio files whose name without extension is a
    /// case-insensitive prefix of the document's file name. Example: "Song.mp3" matches "Song.pdf"
    /// but "Song live.mp3" does not. Each match is added with its tag data. An empty output path
    /// ends the search, and the remaining matches are skipped.
    /// </summary>
    protected async Task ImportMatchingAudio(string file)
    {
        List<string> audio = FileUtils.AUDIO_FILE_FILTER;
        Dictionary<string, bool> filter = new Dictionary<string, bool>();
        foreach (string s in audio)
        {
            filter[s] = true;
        }

        string[] files = Directory.GetFiles(CommonUtils.GetDirectoryName(file, true));

        List<string> similar = new List<string>();

        foreach (string path in files)
        {
            string extension = CommonUtils.GetExtensionWithDot(path);
            if (filter.Get(extension, false))
            {
                similar.Add(path);
            }
        }

        string song = CommonUtils.GetFileName(file);

        foreach (string audioPath in similar)
        {
            string title = CommonUtils.GetFileNameWithoutExtension(audioPath);
            if (song.StartsWith(title, StringComparison.OrdinalIgnoreCase))
            {
                string filePath = audioPath;

                string? songTitle = null;
                string artist = "";
                int duration = 0;

                // If tags cannot be read, duration stays 0. AddAudioFile then measures the file
                // itself.
                try
                {
                    using TagLib.File fileMeta = TagLib.File.Create(filePath);
                    duration = (int)fileMeta.Properties.Duration.TotalMilliseconds;
                    artist = fileMeta.Tag.AlbumArtists.FirstOrDefault();
                    songTitle = fileMeta.Tag.Title;
                    if (songTitle == null)
                    {
                        songTitle = "";
                    }

                    if (artist == null)
                    {
                        artist = "";
                    }
                }
                catch (Exception ex)
                {
                }

                // The fallback title here is the document's file name rather than the audio file's
                // name.
                if (String.IsNullOrEmpty(songTitle) || songTitle.Equals("Unknown song"))
                {
                    songTitle = CommonUtils.GetFileName(file);
                }

                string outputPath = _parent.GetOutputPath(filePath, false, true, songTitle);

                if (outputPath.Length == 0)
                {
                    return;
                }

                await AddAudioFile(songTitle, artist, filePath, outputPath, (int)AudioSources.File, 0, duration,
                    duration);
            }
        }
    }

    /// <summary>
    /// Adds source items missing from dest. An item with the same text as an existing entry is
    /// skipped. Items after it in source are still considered.
    /// </summary>
    public static void AddNonDuplicatesByValue<T>(List<T> source, List<T> dest) where T : SongGroup
    {
        if (source == null) return;
        foreach (var item in source)
        {
            if (!dest.Contains(item))
            {
                bool duplicate = false;
                foreach (var t in dest)
                {
                    // string.Equals is ordinal and case-sensitive, so "Rock" and "rock" are both
                    // kept.
                    if (t.ToString().Equals(item.ToString()))
                    {
                        duplicate = true;
                        break;    
                    }
                }
                if (!duplicate) dest.Add(item);
            }
        }
    }

    /// <summary>
    /// Does nothing when no new values were found. Otherwise it merges them into the song's list
    /// and refreshes the input box with the full library list. A null input box skips the UI
    /// refresh.
    /// </summary>
    protected static void AddNewValues<T>(SongEditorDialog dialog, MultiInputBox inputBox, List<T> allList, List<T> newList, List<T> existingList) where T : SongGroup
    {
        if (newList.Count > 0)
        {
            AddNonDuplicatesByValue(newList, existingList);
            if (inputBox != null)
            {
                dialog.RefreshInputBox(inputBox, allList, existingList);
            }
        }
    }

    /// <summary>
    /// Routes each group kind collected in a GroupAddList into the song's matching list and input
    /// box. PDF and text metadata extraction share this step.
    /// </summary>
    private void AddNewValues(LibraryDataManager ctx, GroupAddList list)
    {
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxKeys, ctx.Keys, list.Keys, Keys);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxAlbums, ctx.Albums, list.Albums, Albums);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxArtists, ctx.Artists, list.Artists, Artists);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxComposers, ctx.Composers, list.Composers, Composers);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxYears, ctx.Years, list.Years, Years);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxSignatures, ctx.Signatures, list.Signatures, Signatures);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxCollections, ctx.Collections, list.Collections, Collections);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxSetlists, ctx.Setlists, list.Setlists, Setlists);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxGenres, ctx.Genres, list.Genres, Genres);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxCustomGroups, ctx.CustomGroups, list.CustomGroups, CustomGroups);
        AddNewValues(_parent, _parent?.GroupManager?.InputBoxSourceTypes, ctx.SourceTypes, list.SourceTypes, SourceTypes);
    }

    /// <summary>
    /// Adds the document's metadata groups, then for ChordPro documents copies the parsed values.
    /// The first non-empty title replaces any existing song title. Structure, capo (when 0 or
    /// more), tempos and duration (when 0 or more) replace the current values.
    /// </summary>
    protected void PopulateSongFields(TextDocument doc, SongFile file)
    {
        if (doc == null || file == null) return;
        ChordProDocument chordPro = null;
        if (doc is ChordProDocument)
        {
            chordPro = (ChordProDocument) doc;
        }
        GroupAddList addList = new GroupAddList();
        ChordProDocument.AddMetadata(doc.Settings, _app.Ldm, _song, addList, file);
        AddNewValues(_app.Ldm, addList);

        _parent.OnSongMetaChanged(_song);

        if (chordPro != null)
        {
            ChordProSettings parsedSettings = chordPro.ChordProSettings;

            if (parsedSettings.Titles.Count > 0)
            {
                foreach (var title in parsedSettings.Titles)
                {
                    if (!string.IsNullOrEmpty(title.Text))
                    {
                        _song.Title = title.Text;
                        _parent.TitleField.Text = title.Text;
                        break;
                    }
                }
            }

            TextDisplaySettings settings = file.TextDisplaySettings;
            if (settings != null)
            {
                if (parsedSettings.Structure != null)
                {
                    settings.Structure = parsedSettings.Structure;
                }

                if (parsedSettings.Capo >= 0)
                {
                    settings.Capo = parsedSettings.Capo;
                    settings.EnableCapo = TextConfig.EnableCapo;
                }
            }

            // Parsed tempos replace the song's list completely and are shown joined with ", ", for
            // example "96, 120".
            if (parsedSettings.Tempos.Count > 0)
            {
                _song.Tempos.Clear();
                _song.Tempos.AddRange(parsedSettings.Tempos);
                _parent.TempoField.Text = CommonUtils.ToString(_song.Tempos, ", ");
            }

            if (parsedSettings.Duration >= 0)
            {
                _song.Duration = parsedSettings.Duration;
                _parent.durationPreview.Text = _song.GetDurationAsString();
            }
        }
    }

    /// <summary>
    /// A song that already holds a text, ABC or ChordPro file accepts no more files. A song that
    /// already has any file accepts no new text or ChordPro file. Images must decode with a
    /// positive width and height. Example: adding a .txt to a song with one PDF is rejected with
    /// the chordpro message.
    /// </summary>
    public async Task<bool> ValidateFile(string inputFile, bool showErrorMsg)
    {
        int type = FilePath.DetermineFileType(inputFile);
        foreach (SongFile file in _song.Files)
        {
            if (file.IsText || file.IsAbc)
            {
                if (showErrorMsg)
                {
                    string res = type == FileTypeText ? "songedit.error.textall" : "songedit.error.chordpro";
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get(res));
                }
                return false;
            }
            else if (file.IsChordPro)
            {
                if (showErrorMsg)
                {
                    string res = type == FileTypeChordPro ? "songedit.error.chordprotext" : "songedit.error.chordproall";
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get(res));
                }
                return false;
            }
        }
        
        if (_song.Files.Count > 0)
        {
            if (type == FileTypeChordPro)
            {
                if (showErrorMsg)
                {
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get("songedit.error.chordproall"));
                }
                return false;
            }
            else if (type == FileTypeText)
            {
                if (showErrorMsg)
                {
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get("songedit.error.chordpro"));
                }
                return false;
            }
        }

        if (type == FileTypeImage)
        {
            try
            {
                // The Avalonia Bitmap constructor throws on data it cannot decode, so a corrupt
                // image ends in the catch below with the same message.
                Avalonia.Media.Imaging.Bitmap image = new Avalonia.Media.Imaging.Bitmap(inputFile);
                if (image.PixelSize.Height <= 0 || image.PixelSize.Width <= 0)
                {
                    await CommonUtils.ShowDialog(_parent, StringLoader.Get("songedit.error.bmp.invalid"));
                    return false;
                }
                image = null;
            }
            catch (Exception e)
            {
                await CommonUtils.ShowDialog(_parent, StringLoader.Get("songedit.error.bmp.invalid"));
                return false;
            }
        }

        return true;
    }
}
