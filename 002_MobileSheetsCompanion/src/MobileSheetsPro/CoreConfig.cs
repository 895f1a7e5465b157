/*
 * Keeps the program's global settings as static state: fixed mode constants, values loaded from a
 * preference document by HandleChanges, derived storage and export folders, a bitmask of pending
 * reload work, and the active culture. HandleChanges copies each stored preference into a property
 * or backing field, using a fallback value when a key is absent. The locale methods pick a
 * CultureInfo from a language value or from the system culture. They can also turn on a secondary
 * culture whose date and number formats are copied onto the main one. The chosen culture is then
 * applied to CurrentUICulture and to LibraryConfig.BackupCollator.
 */
using System;
using System.Globalization;

namespace MobileSheetsPro
{
    /// <summary>
    /// Every member is static, so each reader and writer in the program shares one copy of these
    /// settings.
    /// </summary>
    public class CoreConfig
    {
        // Screen lock modes
        public const int WAKELOCK_MODE_OFF = 0,
                         WAKELOCK_MODE_SCORES_ONLY = 1,
                         WAKELOCK_MODE_ALWAYS = 2;
        /// <summary>
        /// Values for SyncMode; _syncMode starts at SYNC_MODE_WIFI.
        /// </summary>
        public const int SYNC_MODE_WIFI = 0,
                         SYNC_MODE_USB = 1;

        /// <summary>
        /// Each non-zero value is a distinct bit (1, 2, 4, 8), so _reloadFlag can hold several
        /// pending actions at once. For example, requesting a tabs reload and a tabs refresh gives
        /// 2 | 4 = 6. Then ShouldReloadTabs and ShouldRefreshTabs are true, and
        /// ShouldReloadDatabase is false.
        /// </summary>
        public const int RELOAD_NONE = 0,
                         RELOAD_ALL = 1,
                         RELOAD_TABS = 2,
                         REFRESH_TABS = 4,
                         RESTART_APPLICATION = 8;

        /// <summary>
        /// Values for RenderPreference; UseHqRender is true only for PREFER_RENDER_QUALITY.
        /// </summary>
        public const int PREFER_RENDER_QUALITY = 0,
                         PREFER_RENDER_SPEED = 1;

        public static bool AutoConnectLast { get; set; } = false;
        public static bool LoadWhatsNewDialog { get; set; } = false;
        /// <summary>
        /// HandleChanges passes the current value as its fallback, so a missing key keeps whatever
        /// was set before instead of resetting to this literal.
        /// </summary>
        public static string DatabaseFile { get; set; } = "MobileSheets.db";

        /// <summary>Extensions (as CommonUtils.GetExtension gives them) of a song archive and of a master set-list backup.</summary>
        public const string MobileSheetsExtension = "msf";
        public const string MssExtension = "mss";
        public static string LibraryName { get; set; }
        public static int LibraryCount { get; set; } = 0;
        public static bool RequestAppCenter { get; set; } = true;
        public static bool EnableCrashReporting { get; set; } = true;
        /// <summary>
        /// Set by SetLocale(CultureInfo, string) for the chosen language. HandleChanges reads it as
        /// the fallback for RequestAppCenter and EnableCrashReporting, so the locale must be chosen
        /// first for those fallbacks to reflect it.
        /// </summary>
        public static bool LocaleIsEurope { get; set; } = false;
        public static bool EditAnnotationsUponStylusInput { get; set; } = true;
        public static bool FaceGesturesEnabled { get; set; } = false;
        /// <summary>
        /// FaceCameraResolution and FaceProcessingRate start at the same values HandleChanges uses
        /// for absent keys (1 and 80), so loading a document without those keys leaves them at
        /// their initial values.
        /// </summary>
        public static int FaceCameraResolution { get; set; } = 1;
        public static string CameraName { get; set; } = "";
        public static int FaceProcessingRate { get; set; } = 80;
        /// <summary>
        /// LastBackupTime, BackupInterval, BackupReminderEnabled and LastBackupName likewise match
        /// the fallbacks in HandleChanges (0, 30, true and empty).
        /// </summary>
        public static long LastBackupTime { get; set; } = 0;
        public static int BackupInterval { get; set; } = 30;
        public static bool BackupReminderEnabled { get; set; } = true;
        public static string LastBackupName { get; set; } = "";

        /// <summary>
        /// Returns the system culture captured on first read and cached in _defaultLocale; later
        /// changes to the thread culture do not affect the cached value.
        /// </summary>
        public static CultureInfo DefaultLocale
        {
            get
            {
                if (_defaultLocale == null)
                {
                    // DefaultThreadCurrentCulture is null unless the program has assigned one,
                    // which is why the current thread's culture is used as the fallback.
                    _defaultLocale = CultureInfo.DefaultThreadCurrentCulture;
                    if (_defaultLocale == null)
                        _defaultLocale = CultureInfo.CurrentCulture;
                }
                return _defaultLocale;
            }
        }
        /// <summary>
        /// When true, the Locale getter returns the secondary culture instead of _locale. Within
        /// this class, only CreateSpecialLocale sets it true, and only the explicit resets in
        /// SetLocale(CultureInfo, string) set it false.
        /// </summary>
        public static bool UsingPieceLocale { get; set; } = false;

        public static string DEFAULT_PREFERENCE_NAME = "preferences.txt";
        /// <summary>
        /// Loads settings from prefs into this class's fields and properties; each Get call
        /// supplies the value used when the key is absent.
        /// </summary>
        public static void HandleChanges(Utility.PreferenceDocument prefs, bool primaryThread)
        {
            _askBeforeExit = prefs.GetBoolean(global::j.a(20583), false);
            _swapMouse = prefs.GetBoolean(global::j.a(20503), false);
            _treatMouseAsPedal = prefs.GetBoolean(global::j.a(20485), false);

            _fullScreenMode = prefs.GetBoolean(global::j.a(20528), true);

            DatabaseFile = prefs.GetString(global::j.a(20516), DatabaseFile);
            LibraryName = prefs.GetString(global::j.a(20694), "");
            AutoConnectLast = prefs.GetBoolean(global::j.a(20681), false);
            // The two fallbacks are opposites. With LocaleIsEurope true, a missing key gives
            // RequestAppCenter true and EnableCrashReporting false; with it false, the reverse.
            RequestAppCenter = prefs.GetBoolean(global::j.a(20727), LocaleIsEurope);
            EnableCrashReporting = prefs.GetBoolean(global::j.a(20708), !LocaleIsEurope);
            EditAnnotationsUponStylusInput = prefs.GetBoolean(global::j.a(20623), true);

            //Face Gestures
            FaceGesturesEnabled = prefs.GetBoolean(global::j.a(20664), false);
            FaceCameraResolution = prefs.GetInt(global::j.a(20642), 1);
            CameraName = prefs.GetString(global::j.a(20809), "");
            FaceProcessingRate = prefs.GetInt(global::j.a(20858), 80);

            //Database backup
            LastBackupTime = prefs.GetLong(global::j.a(20839), 0);
            BackupInterval = prefs.GetInt(global::j.a(20758), 30);
            BackupReminderEnabled = prefs.GetBoolean(global::j.a(20795), true);
            LastBackupName = prefs.GetString(global::j.a(21155), "");

            // The fallback for a missing key is the same value the second comparison maps to
            // WAKELOCK_MODE_SCORES_ONLY, so an absent key selects scores-only mode.
            string lockValue = prefs.GetString(global::j.a(21330), global::j.a(21315));
            // String.Equals here is ordinal and case-sensitive. A value that matches none of the
            // three leaves _screenLockMode at its previous value, which is initially
            // WAKELOCK_MODE_SCORES_ONLY.
            if (lockValue.Equals(global::j.a(21372)))
                _screenLockMode = WAKELOCK_MODE_OFF;
            else if (lockValue.Equals(global::j.a(21315)))
                _screenLockMode = WAKELOCK_MODE_SCORES_ONLY;
            else if (lockValue.Equals(global::j.a(21366)))
                _screenLockMode = WAKELOCK_MODE_ALWAYS;
        }

        /// <summary>The folder the library's files are stored in (the storage folder, else the program's folder).</summary>
        public static string StoragePath =>
            StorageConfig.StorageDir != null && StorageConfig.StorageDir.Length > 0 ? StorageConfig.StorageDir : StorageConfig.AppDir;

        /// <summary>
        /// Null means no export folder has been set explicitly; ExportPath then derives one from
        /// StoragePath.
        /// </summary>
        private static string? _exportPath;

        /// <summary>The folder exports go to (Export in the storage folder unless set).</summary>
        public static string ExportPath
        {
            // Computed on every read, so changing StorageConfig.StorageDir moves the default
            // export folder. For example, with StorageDir empty, the result is AppDir combined
            // with Export.
            get => _exportPath ?? System.IO.Path.Combine(StoragePath, "Export");
            // Assigning null restores the derived default.
            set => _exportPath = value;
        }

        /// <summary>Where the exports to a chosen folder (files, audio) and the zip and database exports start: the export folder.</summary>
        public static string ExportStoragePath1 => ExportPath;
        /// <summary>
        /// ExportStoragePath2 and ExportZipPath also just return ExportPath, so setting ExportPath
        /// redirects them all.
        /// </summary>
        public static string ExportStoragePath2 => ExportPath;
        public static string ExportZipPath => ExportPath;

        /// <summary>The storage folder with a trailing separator, as song file names are appended to it.</summary>
        public static string SongStoragePath => StoragePath + System.IO.Path.DirectorySeparatorChar;
        /// <summary>Where a song's audio is stored: with its files (the editor's output path is the same for both).</summary>
        public static string SongAudioStoragePath => SongStoragePath;

        /// <summary>
        /// Simple wrapper over _version, which starts empty; the setter stores the value as given.
        /// </summary>
        public static string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Wrapper over _storeBoughtFrom, whose initial value is the result of the j.a call in its
        /// field declaration.
        /// </summary>
        public static string StoreBoughtFrom
        {
            get
            {
                return _storeBoughtFrom;
            }
            set
            {
                _storeBoughtFrom = value;
            }
        }

        /// <summary>
        /// Stores any int without checking it; it starts at 0.
        /// </summary>
        public static int Flag
        {
            get
            {
                return _flag;
            }
            set
            {
                _flag = value;
            }
        }

        /// <summary>
        /// HandleChanges loads SwapMouse and TreatMouseAsPedal by writing their backing fields
        /// directly.
        /// </summary>
        public static bool SwapMouse
        {
            get
            {
                return _swapMouse;
            }
            set
            {
                _swapMouse = value;
            }
        }

        public static bool TreatMouseAsPedal
        {
            get
            {
                return _treatMouseAsPedal;
            }
            set
            {
                _treatMouseAsPedal = value;
            }
        }

        /// <summary>
        /// The setter accepts any int, so values other than the three WAKELOCK constants are stored
        /// as given; HandleChanges writes only those three constants.
        /// </summary>
        public static int ScreenLockMode
        {
            get
            {
                return _screenLockMode;
            }
            set
            {
                _screenLockMode = value;
            }
        }

        /// <summary>
        /// Separate from ScreenLockMode: this flag starts false and HandleChanges does not load it.
        /// </summary>
        public static bool ScreenLockOn
        {
            get
            {
                return _screenLockOn;
            }
            set
            {
                _screenLockOn = value;
            }
        }

        /// <summary>
        /// HandleChanges loads AskBeforeExit and FullScreenMode with fallbacks false and true,
        /// matching their field initializers.
        /// </summary>
        public static bool AskBeforeExit
        {
            get
            {
                return _askBeforeExit;
            }
            set
            {
                _askBeforeExit = value;
            }
        }

        public static bool FullScreenMode
        {
            get
            {
                return _fullScreenMode;
            }
            set
            {
                _fullScreenMode = value;
            }
        }

        /// <summary>
        /// HandleChanges does not load this value; it starts at SYNC_MODE_WIFI and the setter does
        /// not check the value.
        /// </summary>
        public static int SyncMode
        {
            get
            {
                return _syncMode;
            }
            set
            {
                _syncMode = value;
            }
        }

        /// <summary>
        /// EnableAdvancedConnectionOptions, UseQuickImport and IsPaid are simple wrappers with
        /// initial values false, true and false; HandleChanges loads none of them.
        /// </summary>
        public static bool EnableAdvancedConnectionOptions
        {
            get
            {
                return _enableAdvancedConnectionOptions;
            }
            set
            {
                _enableAdvancedConnectionOptions = value;
            }
        }

        public static bool UseQuickImport
        {
            get
            {
                return _useQuickImport;
            }
            set
            {
                _useQuickImport = value;
            }
        }

        public static bool IsPaid
        {
            get
            {
                return _isPaid;
            }
            set
            {
                _isPaid = value;
            }
        }

        /// <summary>
        /// True when the RELOAD_ALL bit is set, regardless of which other bits are also set.
        /// </summary>
        public static bool ShouldReloadDatabase()
        {
            return (_reloadFlag & RELOAD_ALL) == RELOAD_ALL;
        }

        /// <summary>
        /// Each Set...Required method ORs in one bit. Repeated calls change nothing further, and
        /// earlier requests are kept because these methods never clear a bit.
        /// </summary>
        public static void SetReloadDatabaseRequired()
        {
            _reloadFlag |= RELOAD_ALL;
        }

        public static bool ShouldReloadTabs()
        {
            return (_reloadFlag & RELOAD_TABS) == RELOAD_TABS;
        }

        public static void SetReloadTabsRequired()
        {
            _reloadFlag |= RELOAD_TABS;
        }

        public static bool ShouldRefreshTabs()
        {
            return (_reloadFlag & REFRESH_TABS) == REFRESH_TABS;
        }

        public static void SetRefreshTabsRequired()
        {
            _reloadFlag |= REFRESH_TABS;
        }

        /// <summary>
        /// With only RESTART_APPLICATION set, _reloadFlag is 8 and 8 &amp; 8 == 8, while the other
        /// three queries return false.
        /// </summary>
        public static bool ShouldRestartApp()
        {
            return (_reloadFlag & RESTART_APPLICATION) == RESTART_APPLICATION;
        }

        public static void SetRestartAppRequired()
        {
            _reloadFlag |= RESTART_APPLICATION;
        }

        /// <summary>
        /// UseHqRender is derived from this value. Any other value, including out-of-range ones,
        /// makes UseHqRender false.
        /// </summary>
        public static int RenderPreference
        {
            get
            {
                return _renderPreference;
            }
            set
            {
                _renderPreference = value;
            }
        }

        /// <summary>
        /// Returns the secondary culture while UsingPieceLocale is true and _locale otherwise.
        /// Callers can therefore get a different culture from the one SetLocale(bool) applies to
        /// CurrentUICulture.
        /// </summary>
        public static CultureInfo Locale
        {
            get
            {
                // Creates the secondary culture lazily, in case UsingPieceLocale was set true
                // without CreateSpecialLocale having run.
                if (UsingPieceLocale && _pieceLocale == null)
                    _pieceLocale = new CultureInfo(global::j.a(21359));
                return UsingPieceLocale ? _pieceLocale : _locale;
            }
            // Writes only _locale. It neither applies the culture nor refreshes the collator, so
            // SetLocale must be called afterwards for that. While UsingPieceLocale is true, the
            // getter keeps returning the secondary culture anyway.
            set
            {
                _locale = value;
            }
        }

        /// <summary>
        /// Applies the current locale without forcing a new collator.
        /// </summary>
        public static void SetLocale()
        {
            SetLocale(false);
        }

        /// <summary>
        /// Sets CurrentUICulture from _locale, then sets the collator from Locale, which may be the
        /// secondary culture. The collator is replaced only when forced or when none exists yet, so
        /// after a locale change the old collator stays unless forceCreateCollator is true.
        /// </summary>
        public static void SetLocale(bool forceCreateCollator)
        {
            // Assigning null to CurrentUICulture throws ArgumentNullException, so _locale must be
            // set before this runs.
            CultureInfo.CurrentUICulture = _locale;
            if (forceCreateCollator || LibraryConfig.BackupCollator == null)
            {
                LibraryConfig.BackupCollator = Locale.CompareInfo;
            }
        }

        /// <summary>
        /// Creates the secondary culture once and marks it active. It then builds a new main
        /// culture that takes the secondary culture's date and number formats. Dates and numbers
        /// formatted through _locale follow the secondary culture, while its other properties stay
        /// those of the main culture.
        /// </summary>
        static void CreateSpecialLocale()
        {
            if (_pieceLocale == null)
                _pieceLocale = new CultureInfo(global::j.a(21350));
            UsingPieceLocale = true;
            // A fresh instance is created because the next two lines modify it; a read-only
            // culture such as one returned by CultureInfo.GetCultureInfo would throw on these
            // assignments.
            _locale = new CultureInfo(global::j.a(21344));
            _locale.DateTimeFormat = _pieceLocale.DateTimeFormat;
            _locale.NumberFormat = _pieceLocale.NumberFormat;
        }

        /// <summary>
        /// Chooses _locale from a language value, falling back to defaultLocale when the value is
        /// not recognized, and applies it. Returns false only when that fallback is taken; a
        /// recognized value or an empty string returns true. A null language throws at the Length
        /// check.
        /// </summary>
        public static bool SetLocale(CultureInfo defaultLocale, string language)
        {
            bool langFound = true;
            // Reset first, so that only branches which set it leave it true; several branches
            // below leave it false.
            LocaleIsEurope = false;
            // An empty value means the cached system culture is used; that case is handled in the
            // final else branch.
            if (language.Length > 0)
            {
                // This first group accepts four values and is the only group that can switch to
                // the secondary culture. Every later else-if accepts two values and constructs the
                // culture from the second of them.
                if (language.Equals(global::j.a(21274))
                        || language.Equals(global::j.a(21266))
                        || language.Equals(global::j.a(21263))
                        || language.Equals(global::j.a(21257)))
                {
                    // PreferClassicalTerminology chooses between the combined culture from
                    // CreateSpecialLocale and a plain culture. In the plain case UsingPieceLocale
                    // is left unchanged, so if an earlier call turned it on, Locale still returns
                    // the secondary culture.
                    if (LibraryConfig.PreferClassicalTerminology)
                        CreateSpecialLocale();
                    else
                        _locale = new CultureInfo(global::j.a(21251));
                }
                else if (language.Equals(global::j.a(21309)) || language.Equals(global::j.a(21301)))
                {
                    _locale = new CultureInfo(global::j.a(21301));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(21298)) || language.Equals(global::j.a(21288)))
                {
                    _locale = new CultureInfo(global::j.a(21288));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(21285)) || language.Equals(global::j.a(21471)))
                {
                    _locale = new CultureInfo(global::j.a(21471));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(21468)) || language.Equals(global::j.a(20045)))
                {
                    _locale = new CultureInfo(global::j.a(20045));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20080)) || language.Equals(global::j.a(20070)))
                {
                    _locale = new CultureInfo(global::j.a(20070));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20064)) || language.Equals(global::j.a(19989)))
                {
                    _locale = new CultureInfo(global::j.a(19989));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(19983)) || language.Equals(global::j.a(19969)))
                {
                    _locale = new CultureInfo(global::j.a(19969));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20030)) || language.Equals(global::j.a(20022)))
                {
                    _locale = new CultureInfo(global::j.a(20022));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20016)) || language.Equals(global::j.a(20006)))
                {
                    // This branch and three later ones do not set LocaleIsEurope, so it stays
                    // false from the reset above.
                    _locale = new CultureInfo(global::j.a(20006));
                }
                else if (language.Equals(global::j.a(20003)) || language.Equals(global::j.a(20186)))
                {
                    _locale = new CultureInfo(global::j.a(20186));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20180)) || language.Equals(global::j.a(20172)))
                {
                    _locale = new CultureInfo(global::j.a(20172));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20169)) || language.Equals(global::j.a(20160)))
                {
                    _locale = new CultureInfo(global::j.a(20160));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20221)) || language.Equals(global::j.a(20215)))
                {
                    _locale = new CultureInfo(global::j.a(20215));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20212)) || language.Equals(global::j.a(20201)))
                {
                    _locale = new CultureInfo(global::j.a(20201));
                }
                else if (language.Equals(global::j.a(20195)) || language.Equals(global::j.a(20114)))
                {
                    _locale = new CultureInfo(global::j.a(20114));
                    LocaleIsEurope = true;
                }
                else if (language.Equals(global::j.a(20111)) || language.Equals(global::j.a(20154)))
                {
                    _locale = new CultureInfo(global::j.a(20154));
                }
                else if (language.Equals(global::j.a(20151)) || language.Equals(global::j.a(20141)))
                {
                    _locale = new CultureInfo(global::j.a(20141));
                }
                else
                {
                    // Unrecognized value: the two-letter language of defaultLocale is matched
                    // against a second list. Some entries in this list compare against a different
                    // value than the culture they construct, and that culture is the same one the
                    // matching branch above builds.
                    string language2 = defaultLocale.TwoLetterISOLanguageName;
                    if (language2.Equals(global::j.a(21266)))
                    {
                        if (LibraryConfig.PreferClassicalTerminology)
                            CreateSpecialLocale();
                        else
                            _locale = new CultureInfo(global::j.a(21251));
                    }
                    else if (language2.Equals(global::j.a(21301)))
                    {
                        _locale = new CultureInfo(global::j.a(21301));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(21288)))
                    {
                        _locale = new CultureInfo(global::j.a(21288));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(21471)))
                    {
                        _locale = new CultureInfo(global::j.a(21471));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20135)))
                    {
                        _locale = new CultureInfo(global::j.a(20045));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20132)))
                    {
                        _locale = new CultureInfo(global::j.a(20070));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20129)))
                    {
                        _locale = new CultureInfo(global::j.a(19989));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(19969)))
                    {
                        _locale = new CultureInfo(global::j.a(19969));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20318)))
                    {
                        _locale = new CultureInfo(global::j.a(20022));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20114)))
                    {
                        _locale = new CultureInfo(global::j.a(20114));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20006)))
                    {
                        _locale = new CultureInfo(global::j.a(20006));
                    }
                    else if (language2.Equals(global::j.a(20315)))
                    {
                        _locale = new CultureInfo(global::j.a(20186));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20172)))
                    {
                        _locale = new CultureInfo(global::j.a(20172));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20215)))
                    {
                        _locale = new CultureInfo(global::j.a(20215));
                        LocaleIsEurope = true;
                    }
                    else if (language2.Equals(global::j.a(20312)))
                    {
                        _locale = new CultureInfo(global::j.a(20201));
                    }
                    else if (language2.Equals(global::j.a(20154)))
                    {
                        _locale = new CultureInfo(global::j.a(20154));
                    }
                    else
                    {
                        // Nothing matched, so defaultLocale itself is kept. If the preference is
                        // on and its name differs from the one excluded value, the secondary
                        // culture is used. If the preference is off and the two-letter language
                        // matches case-insensitively, secondary mode is turned off and the first
                        // group's plain culture is used.
                        _locale = defaultLocale;
                        if (!_locale.Name.Equals(global::j.a(21257)) && LibraryConfig.PreferClassicalTerminology)
                            CreateSpecialLocale();
                        else if (_locale.TwoLetterISOLanguageName.Equals(global::j.a(21266), StringComparison.OrdinalIgnoreCase) && !LibraryConfig.PreferClassicalTerminology)
                        {
                            UsingPieceLocale = false;
                            _locale = new CultureInfo(global::j.a(21251));
                        }
                    }
                    // Every path through this fallback returns false, even when the second list
                    // produced a culture.
                    langFound = false;
                }
                // Forces a new collator, because the chosen culture may differ from the one the
                // existing collator was built from.
                SetLocale(true);
            }
            else
            {
                // Uses the cached system-culture field, not the defaultLocale argument; that field
                // was filled when the class was initialized by the _locale initializer reading
                // DefaultLocale.
                _locale = _defaultLocale;
                // The first test compares case-sensitively; the second compares case-insensitively
                // or checks UsingPieceLocale. So with the preference off, an earlier secondary
                // mode is undone. In any other case this branch does not reassign
                // CurrentUICulture.
                if (_locale.TwoLetterISOLanguageName.Equals(global::j.a(21266)) && LibraryConfig.PreferClassicalTerminology)
                {
                    CreateSpecialLocale();
                    SetLocale(true);
                }
                else if ((_locale.TwoLetterISOLanguageName.Equals(global::j.a(21266), StringComparison.OrdinalIgnoreCase) || UsingPieceLocale) && !LibraryConfig.PreferClassicalTerminology)
                {
                    UsingPieceLocale = false;
                    _locale = new CultureInfo(global::j.a(21251));
                    SetLocale(true);
                }
                // Ensures a collator exists even when neither branch above called SetLocale(true).
                if (LibraryConfig.BackupCollator == null && _locale != null)
                {
                    LibraryConfig.BackupCollator = _locale.CompareInfo;
                }
            }
            return langFound;
        }

        /// <summary>
        /// Derived from the render preference on every read; it has no setter.
        /// </summary>
        public static bool UseHqRender
        {
            get
            {
                return _renderPreference == PREFER_RENDER_QUALITY;
            }
        }

        /// <summary>
        /// Backing fields are protected, so a derived class can read and write them without going
        /// through the property setters.
        /// </summary>
        protected static string _version = "";
        protected static string _storeBoughtFrom = global::j.a(4241);
        protected static int _flag = 0;
        protected static int _renderPreference = PREFER_RENDER_QUALITY;
        /// <summary>
        /// Starts with no pending reload; the Set...Required methods only add bits to it.
        /// </summary>
        protected static int _reloadFlag = RELOAD_NONE;

        protected static bool _swapMouse = false;
        protected static bool _treatMouseAsPedal = false;
        /// <summary>
        /// The starting value equals the one HandleChanges picks when its key is absent.
        /// </summary>
        protected static int _screenLockMode = WAKELOCK_MODE_SCORES_ONLY;
        protected static bool _screenLockOn = false;
        protected static bool _askBeforeExit = false;
        protected static bool _fullScreenMode = true;

        protected static bool _enableAdvancedConnectionOptions = false;
        protected static bool _useQuickImport = true;

        //Locale
        protected static CultureInfo _defaultLocale = null;
        /// <summary>
        /// Static initializers run in textual order. _defaultLocale is set to null first and then
        /// filled by the DefaultLocale getter here. Declaring _defaultLocale below this line would
        /// reset the cache to null after it was filled.
        /// </summary>
        protected static CultureInfo _locale = DefaultLocale;
        /// <summary>
        /// Stays null until the secondary mode is first used; CreateSpecialLocale or the Locale
        /// getter creates it.
        /// </summary>
        private static CultureInfo _pieceLocale = null;

        protected static int _syncMode = SYNC_MODE_WIFI;
        protected static bool _isPaid = false;
    }
}
