/*
 * Starts the view. It shows the starting status, loads the favourite song ids, asks the app to
 * find the library databases and, when enabled, unpacks and loads an external MuPDF library. When
 * the scan ends, OnDBTaskFinished refreshes the database menu. It then either switches to the
 * found library, applying its preferences and custom tags, or opens the menu with no active
 * library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media;
using System.IO;
using System.Xml;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;
using File = System.IO.File;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // status colours: done, working, error, starting
        private readonly IBrush[] loadingColors = { Brushes.Green, Brushes.DarkOrange, Brushes.Red, Brushes.Black };
        private readonly FilterState filterState = new FilterState();
        /// <summary>
        /// Song ids read by LoadFavorites and handed to the favourites batch.
        /// </summary>
        private List<long> favorites = new List<long>();

        /// <summary>
        /// True only after a found library has been switched to.
        /// </summary>
        public bool HasActiveLibrary { get; private set; }

        /// <summary>Reads the songs the favourites task holds (song ids, comma separated).</summary>
        private void LoadFavorites()
        {
            // Entries are comma separated and empty ones are dropped, so "12,,40" gives [12, 40].
            // A non-numeric entry makes long.Parse throw, which OnStart catches.
            favorites = PrefsUtils.GetString(PrefsUtils.PREF_KEY_FAVORITES_TASK)
                .Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
        }

        /// <summary>The view has loaded: the start's status line, then the library files are scanned.</summary>
        private void OnStartLoaded(object? sender, RoutedEventArgs e)
        {
            OnLoadingStart();
            OnStart();
        }

        public void OnLoadingStart()
        {
            // Index 3 of loadingColors is the starting colour.
            loadingStatus.Foreground = loadingColors[3];
            loadingStatus.Text = StringLoader.Get(Strings.S_INIT_START);
        }

        public void OnStart()
        {
            try
            {
                LoadFavorites();
            }
            catch (Exception e)
            {
                Logger.LogError("MainWindow.OnStart", $"Unable to load favorites: {e.Message}");
                // The stored value is replaced with null, so the same unreadable text is not
                // parsed again.
                PrefsUtils.PutString(PrefsUtils.PREF_KEY_FAVORITES_TASK, null);
            }

            // The one-argument OnDBTaskFinished below receives the matching database's path, or
            // null.
            MobileSheetsCommonApp.Instance.GetAllAvailableLibraryDBPaths(OnDBTaskFinished);
            
            // Check if we want to force crop on import and if enabled, MUPDF5 library is stored in resources
            if (LibraryConfig.StoreMuPDF5 && 
                PrefsUtils.GetBoolean(PrefsUtils.PREF_KEY_MUPDF_FORCE) && 
                MuPDF5NativeLoader.MuPDF5Resource)
            {
                // All three conditions must hold: storing is enabled, forcing is set in the
                // preferences, and the resource is present.
                try
                {
                    // Decompress and extract MUPDF5 library to storage dir
                    string mupdf5TargetLibrary = "mupdf5.dll";
                    string mupdf5TargetPath = Path.Combine(CoreConfig.StoragePath, mupdf5TargetLibrary);
                    // An extraction failure is only logged. Loading below still goes ahead with
                    // whatever file is at the target path.
                    try
                    {
                        Stream mupdf5ResourceStream = CommonUtils.CreateCachedManifestResourceStream(MuPDF5NativeLoader.MuPDF5ResourceFile);
                        CommonUtils.ExtractCompressedToFile(mupdf5ResourceStream, mupdf5TargetPath);
                        mupdf5ResourceStream.Close();
                    }
                    catch (IOException e)
                    {
                        Logger.LogError("PrimaryWindow.OnCreate", "Unable to extract MUPDF5 library: " + e.Message);
                    }
                    catch (InvalidOperationException e)
                    {
                        Logger.LogError("PrimaryWindow.OnCreate", "Empty database resource stream: " + e.Message);
                    }
                    
                    // Force application to load MUPDF5 and enable MuPDF module
                    MuPDF5NativeLoader.LoadNativeLibrary(CoreConfig.StoragePath);
                    // The library's symbols are looked up from the file at the target path. Only
                    // when they are available is it registered with DllLoader.
                    var muPDF5NativeMethods = new MuPDF5NativeMethods(Path.Combine(CoreConfig.StoragePath, mupdf5TargetLibrary));
                    if (muPDF5NativeMethods.IsAvailable)
                    {
                        DllLoader.LoadDll(() => muPDF5NativeMethods);
                        // The module instance is dropped at once; only its construction is used
                        // here.
                        PdfEditorModule test = new MuPdfEditorModule(RegionLoader.Regions, false);
                        test = null;
                    }
                    else
                    {
                        Logger.LogError("PrimaryWindow.OnCreate", "Unable to load symbols for external MuPDF library");
                    }
                }
                catch (Exception e)
                {
                    // Any other failure is logged, so startup goes on without the external
                    // library.
                    Logger.LogError("PrimaryWindow.OnCreate", "Unable to load MUPDF5: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Handles completion of database scanning and setup.
        /// </summary>
        /// <param name="matchingPath">Path of the database that resides in the file structure.</param>
        private async void OnDBTaskFinished(string? matchingPath)
        {
            // Scan available databases
            UpdateDatabaseList();

            if (matchingPath != null)
            {
                // This check comes after the menu refresh, so the list is updated even when no
                // window remains.
                if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                    return;

                // The switch is awaited before HasActiveLibrary is set and the library's
                // preferences are applied.
                await ActiveLibraryManager.SwitchLibrary(matchingPath);
                HasActiveLibrary = true;

                // Apply global preferences from database
                LibraryConfig.ApplyLibraryPreferences(owner);
                
                // Apply custom tags
                if (TagsConfig.EnableCustomTags)
                {
                    // An existing tags file is loaded and checked; a missing one is written fresh.
                    if (File.Exists(TagsConfig.CustomTagsPath))
                    {
                        XmlDocument tagsXml = new XmlDocument();
                        try
                        {
                            tagsXml.Load(TagsConfig.CustomTagsPath);
                            bool tagsRecognized = !TagsConfig.HasUnrecognizedTags(tagsXml);
                            if (tagsRecognized)
                            {
                                // Applying the tags is not awaited.
                                _ = TagsConfig.ApplyTagsFromXml(tagsXml, TagsConfig.CustomTagsPath);
                            }
                            else
                            {
                                await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_MISMATCHED_TAG_FORMAT), StringLoader.Get(Strings.ERROR));
                            }

                            // Overwrite pre-existing if loaded version was imported or created
                            bool savePreviousTags = false;
                            // Tags are saved as the previous ones when none exist yet. They are
                            // also saved when an imported tags file was found and its tags were
                            // recognised; in that case the loaded XML and path become the current
                            // tags first.
                            if (!TagsConfig.HasPreviousTags)
                            {
                                savePreviousTags = true;
                            }
                            else if (filterState.HasImportTagsFile && tagsRecognized)
                            {
                                await CommonUtils.ShowDialog(owner, StringLoader.Get(Strings.S_TAGS_FILE_FOUND));
                                TagsConfig.TagsXml = tagsXml;
                                TagsConfig.TagsPath = TagsConfig.CustomTagsPath;
                                savePreviousTags = true;
                            }

                            if (savePreviousTags)
                            {
                                TagsConfig.SavePreviousTags();
                            }
                        }
                        catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
                        {
                            // XML, IO and access errors are logged and the tags left as they were.
                            // Other exceptions are not caught here.
                            Logger.LogError("MainWindow.OnDBTaskFinished", $"Unable to load custom tags: {e.Message}");
                        }
                    }
                    else
                    {
                        TagsConfig.WriteCustomTagsFile();
                    }
                }

                // Get total number of songs (for statistics)
                MobileSheetsCommonApp.Instance.Ldm?.GetNumberOfSongs();
            }
            else
            {
                // With no matching database, the menu is opened so a library can be chosen.
                HasActiveLibrary = false;

                // Scan available databases and show menu
                UpdateDatabaseList();
                dbMenu.IsExpanded = true;
            }
        }
    }
}
