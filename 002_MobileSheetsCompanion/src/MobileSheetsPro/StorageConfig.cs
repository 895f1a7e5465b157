/*
 * Holds storage-related flags and the app's directory paths as static state. The AppDir,
 * NonLocalAppDir and NonLocalCynonix getters build their paths on first use, create the
 * directories, and cache the result. StorageDir, CacheDir and StampsDir derive from these paths.
 * HandleChanges resets StorageDir to AppDir and reloads the copy and import flags from
 * preferences.
 */
using Utility;
using System;
using System.IO;

namespace MobileSheetsPro {
    public class StorageConfig {
        public const int FILE_LOCATION_INTERNAL = 0;
        public const int FILE_LOCATION_SD = 1;
        public const int FILE_LOCATION_REMOVABLE = 2;

        public const int ONEDRIVE_ACCOUNT_TYPE_UNKNOWN = 0;
        public const int ONEDRIVE_ACCOUNT_TYPE_MSA = 1;
        public const int ONEDRIVE_ACCOUNT_TYPE_AAD = 2;

        private static bool _manageFiles = false;
        private static bool _copiedDb = false;
        private static bool _exposeDb = false;
        private static bool _deleteOriginalsAfterCopy = false;
        private static bool _createSubdirectories = false;
        private static string _externalStorage = "";
        private static bool _supportDropboxImport = true;
        private static bool _supportDriveImport = true;
        private static bool _supportOneDriveImport = true;

        /// <summary>
        /// A null value here means the path has not been built yet; the getters fill these in once
        /// and then reuse them.
        /// </summary>
        private static string _appDir;
        private static string _nonLocalAppDir;
        private static string _nonLocalCynonix;
        public static string ResUri = "avares://MobileSheetsCore/res/";
        private static string _storageDir = "";
        private static string _fallbackPath;

        public static bool ManageFiles { get => _manageFiles; set => _manageFiles = value; }
        public static bool CopiedDb { get => _copiedDb; set => _copiedDb = value; }
        public static bool ExposeDb { get => _exposeDb; set => _exposeDb = value; }
        public static bool DeleteOriginalsAfterCopy { get => _deleteOriginalsAfterCopy; set => _deleteOriginalsAfterCopy = value; }
        public static bool CreateSubdirectories { get => _createSubdirectories; set => _createSubdirectories = value; }
        public static string ExternalStorage { get => _externalStorage; set => _externalStorage = value; }
        public static bool SupportDropboxImport { get => _supportDropboxImport; set => _supportDropboxImport = value; }
        public static bool SupportDriveImport { get => _supportDriveImport; set => _supportDriveImport = value; }
        public static bool SupportOneDriveImport { get => _supportOneDriveImport; set => _supportOneDriveImport = value; }

        /*
         * A directory that the app has reading and writing access to
         * */
        public static String AppDir {
            get {
                // The first call resolves and creates the folder; later calls return the cached
                // string without touching the file system.
                if (_appDir == null) {
                    string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                    // An empty result from GetFolderPath means the platform has no such folder, so
                    // a folder named for the app is used instead.
                    if (appDataPath.Length == 0) {
                        appDataPath = FileUtils.GetAppFolder("MSPro2");
                    }

                    _appDir = System.IO.Path.Combine(appDataPath, "Mobilesheets", "Files");
                    if (!Directory.Exists(_appDir)) {
                        Directory.CreateDirectory(_appDir);
                    }
                }
                return _appDir;
            }
        }

        public static String NonLocalAppDir {
            get {
                if (_nonLocalAppDir == null) {
                    // Uses the roaming ApplicationData folder rather than LocalApplicationData,
                    // but appends the same Mobilesheets\Files subpath as AppDir.
                    string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                    if (appDataPath.Length == 0) {
                        appDataPath = FileUtils.GetAppFolder("MSPro2");
                    }

                    _nonLocalAppDir = System.IO.Path.Combine(appDataPath, "Mobilesheets", "Files");
                    if (!Directory.Exists(_nonLocalAppDir)) {
                        Directory.CreateDirectory(_nonLocalAppDir);
                    }
                }
                return _nonLocalAppDir;
            }
        }

        public static String NonLocalCynonix {
            get {
                if (_nonLocalCynonix == null) {
                    string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                    if (appDataPath.Length == 0) {
                        appDataPath = FileUtils.GetAppFolder("Cynonix");
                    }

                    // Unlike the other two paths, this one has no Files subfolder, and its
                    // fallback folder name differs.
                    _nonLocalCynonix = System.IO.Path.Combine(appDataPath, "Cynonix");
                    if (!Directory.Exists(_nonLocalCynonix)) {
                        Directory.CreateDirectory(_nonLocalCynonix);
                    }
                }
                return _nonLocalCynonix;
            }
        }

        /*
         * A directory in the app's data directory that is used as a cache
         * */
        public static String CacheDir { get => AppDir + Path.DirectorySeparatorChar + "Cache"; }

        /*
         * A directory used for all file storage
         * */
        public static String StorageDir { get => _storageDir;
            set => _storageDir = value;
        }

        /*
         * A directory used for all file storage without a trailing slash
         * */
        public static String StorageDirWithoutSlash {
            get {
                // Only a single trailing '/' is removed. "C:\Data/" becomes "C:\Data", while
                // "C:\Data\" stays unchanged.
                return StorageDir.EndsWith("/") ? StorageDir.Substring(0, StorageDir.Length - 1) : StorageDir;
            }
        }

        /*
         * A directory with stamps
         * */
        public static String StampsDir {
            get {
                // Both "/data/" and "/data" give "/data/.stamps". A backslash-terminated path gets
                // "/.stamps" appended after it.
                return StorageDir.EndsWith("/") ? StorageDir + ".stamps" : StorageDir + "/.stamps";
            }
        }

        public static string FallbackPath { get => _fallbackPath; set => _fallbackPath = value; }

        public static void HandleChanges(PreferenceDocument prefs) {
            // Every refresh overwrites StorageDir with AppDir, discarding any value assigned
            // earlier through the property.
            StorageDir = AppDir;
            // ManageFiles, ExposeDb, ExternalStorage and FallbackPath are not read here and keep
            // whatever was last assigned.
            CopiedDb = prefs.GetBoolean(Prefs.COPIED_DB, false);
            DeleteOriginalsAfterCopy = prefs.GetBoolean(Prefs.DELETE_ORIGINALS, false);
            CreateSubdirectories = prefs.GetBoolean(Prefs.CREATE_SUBDIRS, false);
            SupportDropboxImport = prefs.GetBoolean(Prefs.SUPPORT_DROPBOX_IMPORT, true);
            SupportDriveImport = prefs.GetBoolean(Prefs.SUPPORT_DRIVE_IMPORT, true);
            SupportOneDriveImport = prefs.GetBoolean(Prefs.SUPPORT_ONEDRIVE_IMPORT, true);
        }
    }
}
