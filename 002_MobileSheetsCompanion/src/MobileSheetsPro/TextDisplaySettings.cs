using MobileSheetsPro.Text;

namespace MobileSheetsPro
{
    /// <summary>
    /// Settings for displaying a song/text.
    /// </summary>
    public class TextDisplaySettings
    {
        private int _id = -1;
        /// <summary>
        /// -1 means these settings are not tied to a file. A value above 0 marks them as file
        /// specific.
        /// </summary>
        private int _fileId = -1;
        private int _encoding = TextConfig.Encoding;
        private int _fontFamily = TextConfig.FontFamily;
        private int _titleSize = TextConfig.TitleSize;
        private int _metaSize = TextConfig.MetaSize;
        private int _lyricsSize = TextConfig.LyricsSize;
        private int _chordsSize = TextConfig.ChordsSize;
        private int _tabSize = TextConfig.TabSize;
        private int _chorusSize = TextConfig.ChorusSize;
        private double _lineSpacing = TextConfig.LineSpacing;
        private int _chordHighlight = TextConfig.ChordHighlight;
        private int _chordColor = TextConfig.ChordColor;
        /// <summary>
        /// Starts at 0 rather than a TextConfig default. The constructor then replaces it with
        /// TextConfig.ChordStyle.
        /// </summary>
        private int _chordStyle = 0;
        private int _gridLineColor = TextConfig.GridLineColor;
        private int _gridChordColor = TextConfig.GridChordColor;
        private int _gridTextSize = TextConfig.GridTextSize;
        private int _transposeSteps = 0;
        private int _transposeKey = 0;
        private int _capo = 0;
        private int _numberOfChords = TextConfig.NumberOfChords;
        private string _structure = TextConfig.DefaultStructure;
        /// <summary>
        /// New instances start at version 2. Clone and Set carry the source's version over, and
        /// SetSharedSettings leaves it as is.
        /// </summary>
        private int _version = 2;
        /// <summary>
        /// KeyValue -1 marks a key that is not set. GenerateTransposeKey's range check relies on a
        /// negative value falling outside the sharps table.
        /// </summary>
        private Text.Key _docKey = new Text.Key(-1, false);
        /// <summary>
        /// Starts unset, with KeyValue -1, like DocKey.
        /// </summary>
        private Text.Key _importKeyToAdd = new Text.Key(-1, false);
        private bool _rtl = TextConfig.Rtl;

        /// <summary>
        /// Three-state flag. NOT_SET lets the doc key decide between sharps and flats in
        /// GenerateTransposeKey; TRUE and FALSE force one choice.
        /// </summary>
        public const int USE_SHARPS_NOT_SET = 0;
        public const int USE_SHARPS_TRUE = 1;
        public const int USE_SHARPS_FALSE = 2;
        private int _useSharps = USE_SHARPS_NOT_SET;

        private bool _showTitle = TextConfig.ShowTitle;
        private bool _showMeta = TextConfig.ShowMeta;
        private bool _showLyrics = TextConfig.ShowLyrics;
        private bool _showChords = TextConfig.ShowChords;
        private bool _showGrids = TextConfig.ShowGrids;
        /// <summary>
        /// Transpose and capo start disabled. Only Clone, Set and the setters change them;
        /// ResetToDefault and SetSharedSettings never do.
        /// </summary>
        private bool _enableTranspose = false;
        private bool _enableCapo = false;
        private bool _showTabs = TextConfig.ShowChordCharts;

        /// <summary>
        /// Constructor
        /// </summary>
        public TextDisplaySettings(int id)
        {
            // The fields already carry defaults from their initialisers. This repeats them through
            // the setters, and it also sets ChordStyle and EnableCapo from TextConfig, where the
            // initialisers use 0 and false.
            Id = id;

            Encoding = TextConfig.Encoding;
            Rtl = TextConfig.Rtl;
            FontFamily = TextConfig.FontFamily;
            TitleSize = TextConfig.TitleSize;
            MetaSize = TextConfig.MetaSize;
            LyricsSize = TextConfig.LyricsSize;
            ChordsSize = TextConfig.ChordsSize;
            TabSize = TextConfig.TabSize;
            ChorusSize = TextConfig.ChorusSize;
            LineSpacing = TextConfig.LineSpacing;
            ChordHighlight = TextConfig.ChordHighlight;
            ChordColor = TextConfig.ChordColor;
            ChordStyle = TextConfig.ChordStyle;
            GridLineColor = TextConfig.GridLineColor;
            GridChordColor = TextConfig.GridChordColor;
            GridTextSize = TextConfig.GridTextSize;
            NumberOfChords = TextConfig.NumberOfChords;
            ShowTitle = TextConfig.ShowTitle;
            ShowMeta = TextConfig.ShowMeta;
            ShowLyrics = TextConfig.ShowLyrics;
            ShowChords = TextConfig.ShowChords;
            ShowGrids = TextConfig.ShowGrids;
            EnableCapo = TextConfig.EnableCapo;
        }


        /// <summary>
        /// Reset to the default settings.
        /// </summary>
        public void ResetToDefault()
        {
            // Only the shared display values are reset. Transpose steps and key, capo,
            // EnableTranspose, EnableCapo, ShowTabs, Structure, DocKey, ImportKeyToAdd, UseSharps,
            // Version and the ids keep their current values.
            Encoding = TextConfig.Encoding;
            Rtl = TextConfig.Rtl;
            FontFamily = TextConfig.FontFamily;
            TitleSize = TextConfig.TitleSize;
            MetaSize = TextConfig.MetaSize;
            LyricsSize = TextConfig.LyricsSize;
            ChordsSize = TextConfig.ChordsSize;
            TabSize = TextConfig.TabSize;
            ChorusSize = TextConfig.ChorusSize;
            LineSpacing = TextConfig.LineSpacing;
            ChordHighlight = TextConfig.ChordHighlight;
            ChordColor = TextConfig.ChordColor;
            ChordStyle = TextConfig.ChordStyle;
            GridLineColor = TextConfig.GridLineColor;
            GridChordColor = TextConfig.GridChordColor;
            GridTextSize = TextConfig.GridTextSize;
            NumberOfChords = TextConfig.NumberOfChords;
            ShowTitle = TextConfig.ShowTitle;
            ShowMeta = TextConfig.ShowMeta;
            ShowLyrics = TextConfig.ShowLyrics;
            ShowChords = TextConfig.ShowChords;
            ShowGrids = TextConfig.ShowGrids;
        }


        /// <summary>
        /// Clones all the settings to a new object.
        /// </summary>
        public TextDisplaySettings Clone()
        {
            // The constructor first loads TextConfig defaults, and the assignments below then
            // overwrite them. FileId is not copied, so the clone keeps -1 from its field
            // initialiser.
            TextDisplaySettings settings = new TextDisplaySettings(Id);

            settings.Encoding = Encoding;
            settings.Rtl = Rtl;
            settings.FontFamily = FontFamily;
            settings.TitleSize = TitleSize;
            settings.MetaSize = MetaSize;
            settings.LyricsSize = LyricsSize;
            settings.ChordsSize = ChordsSize;
            settings.TabSize = TabSize;
            settings.ChorusSize = ChorusSize;
            settings.LineSpacing = LineSpacing;
            settings.ChordHighlight = ChordHighlight;
            settings.ChordColor = ChordColor;
            settings.ChordStyle = ChordStyle;
            settings.GridLineColor = GridLineColor;
            settings.GridChordColor = GridChordColor;
            settings.GridTextSize = GridTextSize;
            settings.TransposeSteps = TransposeSteps;
            settings.TransposeKey = TransposeKey;
            settings.Capo = Capo;
            settings.NumberOfChords = NumberOfChords;
            settings.ShowTitle = ShowTitle;
            settings.ShowMeta = ShowMeta;
            settings.ShowLyrics = ShowLyrics;
            settings.ShowChords = ShowChords;
            settings.ShowGrids = ShowGrids;
            settings.EnableTranspose = EnableTranspose;
            settings.EnableCapo = EnableCapo;
            settings.ShowTabs = ShowTabs;
            settings.Structure = Structure;
            // New Key instances are made so the clone and the source never share a Key object.
            // Changing one key later does not affect the other.
            settings.DocKey = new Text.Key(DocKey.KeyValue, DocKey.IsMinor);
            settings.ImportKeyToAdd = new Text.Key(ImportKeyToAdd.KeyValue, ImportKeyToAdd.IsMinor);
            settings.UseSharps = UseSharps;
            settings.Version = Version;

            return settings;
        }

        /// <summary>
        /// Set all display settings to the ones given in the parameter.
        /// Used to set per file settings to the shared ones.
        /// </summary>
        /// <param name="settings"></param>
        public void Set(TextDisplaySettings settings)
        {
            // A null source leaves every value unchanged instead of resetting anything.
            if (settings == null)
            {
                return;
            }

            // Id and FileId are not taken over, so this object keeps its database identity while
            // taking every display, transpose and key value from the source.
            Encoding = settings.Encoding;
            Rtl = settings.Rtl;
            FontFamily = settings.FontFamily;
            TitleSize = settings.TitleSize;
            MetaSize = settings.MetaSize;
            LyricsSize = settings.LyricsSize;
            ChordsSize = settings.ChordsSize;
            TabSize = settings.TabSize;
            ChorusSize = settings.ChorusSize;
            LineSpacing = settings.LineSpacing;
            ChordHighlight = settings.ChordHighlight;
            ChordColor = settings.ChordColor;
            ChordStyle = settings.ChordStyle;
            GridLineColor = settings.GridLineColor;
            GridChordColor = settings.GridChordColor;
            GridTextSize = settings.GridTextSize;
            TransposeSteps = settings.TransposeSteps;
            TransposeKey = settings.TransposeKey;
            Capo = settings.Capo;
            NumberOfChords = settings.NumberOfChords;
            ShowTitle = settings.ShowTitle;
            ShowMeta = settings.ShowMeta;
            ShowLyrics = settings.ShowLyrics;
            ShowChords = settings.ShowChords;
            ShowGrids = settings.ShowGrids;
            EnableTranspose = settings.EnableTranspose;
            EnableCapo = settings.EnableCapo;
            ShowTabs = settings.ShowTabs;
            Structure = settings.Structure;

            // If the source key is null, the current DocKey is kept instead of being set to null.
            // The key is copied into a new object rather than shared.
            if (settings.DocKey != null)
            {
                DocKey = new Text.Key(settings.DocKey.KeyValue, settings.DocKey.IsMinor);
            }
            // Same as DocKey: a null source keeps the current value, and a non-null one is copied
            // so no Key object is shared.
            if (settings.ImportKeyToAdd != null)
            {
                ImportKeyToAdd = new Text.Key(settings.ImportKeyToAdd.KeyValue, settings.ImportKeyToAdd.IsMinor);
            }

            UseSharps = settings.UseSharps;
            Version = settings.Version;
        }

        /// <summary>
        /// Set the shared settings (not the file specific ones, i.e. RTL, transpose, capo) to the ones given in the parameter.
        /// Used to set per file settings to the shared ones.
        /// </summary>
        /// <param name="settings"></param>
        public void SetSharedSettings(TextDisplaySettings settings, bool includeRtl)
        {
            // RTL is taken over only on request. Transpose, capo, keys, UseSharps, Version and the
            // enable flags are never touched here, so per-file values survive.
            if (includeRtl)
            {
                Rtl = settings.Rtl;
            }
            // settings must not be null; it is read without a check.
            Encoding = settings.Encoding;
            FontFamily = settings.FontFamily;
            TitleSize = settings.TitleSize;
            MetaSize = settings.MetaSize;
            LyricsSize = settings.LyricsSize;
            ChordsSize = settings.ChordsSize;
            TabSize = settings.TabSize;
            ChorusSize = settings.ChorusSize;
            LineSpacing = settings.LineSpacing;
            ChordHighlight = settings.ChordHighlight;
            ChordColor = settings.ChordColor;
            ChordStyle = settings.ChordStyle;
            GridLineColor = settings.GridLineColor;
            GridChordColor = settings.GridChordColor;
            GridTextSize = settings.GridTextSize;
            NumberOfChords = settings.NumberOfChords;
            ShowTitle = settings.ShowTitle;
            ShowMeta = settings.ShowMeta;
            ShowLyrics = settings.ShowLyrics;
            ShowChords = settings.ShowChords;
            ShowGrids = settings.ShowGrids;
            ShowTabs = settings.ShowTabs;
            Structure = settings.Structure;
        }

        /// <summary>
        /// Generates the new transpose key based on doc key, transpose, and sharp/flat setting.
        /// </summary>
        public void GenerateTransposeKey()
        {
            // Sharps are used when UseSharps is USE_SHARPS_TRUE, or when it is USE_SHARPS_NOT_SET
            // and the doc key's entry in Chord.USES_SHARPS is true. USE_SHARPS_FALSE always gives
            // flats. The && terms bind before ||, so the key lookup only matters in the NOT_SET
            // case. The range check keeps an unset key (KeyValue -1) or an out-of-table value from
            // indexing the array; such a key falls back to flats. For example, with UseSharps 0
            // and KeyValue -1, the flag is false.
            TransposeKey = DocKey.Transpose(TransposeSteps, UseSharps == USE_SHARPS_TRUE || UseSharps == USE_SHARPS_NOT_SET && DocKey.KeyValue >= 0 && DocKey.KeyValue < Chord.USES_SHARPS.Length && Chord.USES_SHARPS[DocKey.KeyValue]);
        }


        /// <summary>
        /// Read-only view of UseSharps, true only for USE_SHARPS_TRUE.
        /// </summary>
        public bool UsesSharps 
        {
            get
            {
                // Only an explicit USE_SHARPS_TRUE counts here. USE_SHARPS_NOT_SET reports false,
                // even when GenerateTransposeKey would pick sharps from the doc key, so the two
                // can disagree for the same settings.
                return UseSharps == USE_SHARPS_TRUE;
            }
        }

        #region Getters/Setters

        /// <summary>
        /// Set/gets the database file id.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Set/gets the file id. Is a number > 0 if settings are file specific.
        /// </summary>
        public int FileId
        {
            get { return _fileId; }
            set { _fileId = value; }
        }

        /// <summary>
        /// Set/gets the text encoding (i.e. UTF8). Only used for exports, not reading files.
        /// </summary>
        public int Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        } 

        /// <summary>
        /// Set/gets the font family.
        /// </summary>
        public int FontFamily
        {
            get { return _fontFamily; }
            set { _fontFamily = value; }
        }

        /// <summary>
        /// Set/gets the font size of the title.
        /// </summary>
        public int TitleSize
        {
            get { return _titleSize; }
            set { _titleSize = value; }
        }

        /// <summary>
        /// Set/gets the font size of the meta.
        /// </summary>
        public int MetaSize
        {
            get { return _metaSize; }
            set { _metaSize = value; }
        }

        /// <summary>
        /// Set/gets the font size of the lyrics.
        /// </summary>
        public int LyricsSize
        {
            get { return _lyricsSize; }
            set { _lyricsSize = value; }
        }

        /// <summary>
        /// Set/gets the font size of the chords.
        /// </summary>
        public int ChordsSize
        {
            get { return _chordsSize; }
            set { _chordsSize = value; }
        }

        /// <summary>
        /// Set/gets the font size of the tabs.
        /// </summary>
        public int TabSize
        {
            get { return _tabSize; }
            set { _tabSize = value; }
        }

        /// <summary>
        /// Set/gets the font size of the chorus.
        /// </summary>
        public int ChorusSize
        {
            get { return _chorusSize; }
            set { _chorusSize = value; }
        }

        /// <summary>
        /// Set/gets the line spacing for text (lyrics) and chords above lyrics (inline chords).
        /// </summary>
        public double LineSpacing
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }

        /// <summary>
        /// Set/gets whether to highlight chords above lyrics (inline chords).
        /// </summary>
        public int ChordHighlight
        {
            get { return _chordHighlight; }
            set { _chordHighlight = value; }
        }

        /// <summary>
        /// Set/gets color of chords above lyrics (inline chords).
        /// </summary>
        public int ChordColor
        {
            get { return _chordColor; }
            set { _chordColor = value; }
        }

        /// <summary>
        /// Set/gets style of chords above lyrics (inline chords).
        /// </summary>
        public int ChordStyle
        {
            get { return _chordStyle; }
            set { _chordStyle = value; }
        }

        /// <summary>
        /// Set/gets chord grid/chart line color.
        /// </summary>
        public int GridLineColor
        {
            get { return _gridLineColor; }
            set { _gridLineColor = value; }
        }

        /// <summary>
        /// Set/gets chord grid/chart chord text color.
        /// </summary>
        public int GridChordColor
        {
            get { return _gridChordColor; }
            set { _gridChordColor = value; }
        }

        /// <summary>
        /// Set/gets chord grid/chart text size.
        /// </summary>
        public int GridTextSize
        {
            get { return _gridTextSize; }
            set { _gridTextSize = value; }
        }

        /// <summary>
        /// Set/gets the number of transpose steps. Only used if settings are file specific.
        /// </summary>
        public int TransposeSteps
        {
            get { return _transposeSteps; }
            set { _transposeSteps = value; }
        }

        /// <summary>
        /// Set/gets the key to which to transpose. Only used if settings are file specific.
        /// </summary>
        public int TransposeKey
        {
            get { return _transposeKey; }
            set { _transposeKey = value; }
        }

        /// <summary>
        /// Set/gets the capo number for this file. Only used if settings are file specific.
        /// </summary>
        public int Capo
        {
            get { return _capo; }
            set { _capo = value; }
        }

        /// <summary>
        /// Set/gets the number of chords per row in chord grids/charts.
        /// </summary>
        public int NumberOfChords
        {
            get { return _numberOfChords; }
            set { _numberOfChords = value; }
        }

        /// <summary>
        /// Set/gets the structure of the song.
        /// </summary>
        public string Structure
        {
            get { return _structure; }
            set 
            { 
                // Null is accepted as is; nothing here replaces it with
                // TextConfig.DefaultStructure.
                _structure = value;
            }
        }

        /// <summary>
        /// Set/gets the version.
        /// </summary>
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Set/gets the song/file's key.
        /// </summary>
        public Text.Key DocKey
        {
            get { return _docKey; }
            // The Key reference is stored as given, so the caller and these settings share it.
            // Clone and Set copy keys instead.
            set { _docKey = value; }
        }

        /// <summary>
        /// Set/gets the import key to add, if set.
        /// </summary>
        public Text.Key ImportKeyToAdd
        {
            get { return _importKeyToAdd; }
            // Stored by reference, like DocKey.
            set { _importKeyToAdd = value; }
        }

        /// <summary>
        /// Set/gets Right to Left text setting. Only used if settings are file specific.
        /// </summary>
        public bool Rtl
        {
            get { return _rtl; }
            set { _rtl = value; }
        }

        /// <summary>
        /// Set/gets whether to use sharps or flats for file. 
        /// </summary>
        public int UseSharps
        {
            get { return _useSharps; }
            // Expected to be one of the USE_SHARPS_ constants. Any other value acts as neither
            // TRUE nor NOT_SET, and so gives flats in GenerateTransposeKey.
            set { _useSharps = value; }
        }

        /// <summary>
        /// Set/gets whether to show the title.
        /// </summary>
        public bool ShowTitle
        {
            get { return _showTitle; }
            set { _showTitle = value; }
        }

        /// <summary>
        /// Set/gets whether to show the meta.
        /// </summary>
        public bool ShowMeta
        {
            get { return _showMeta; }
            set { _showMeta = value; }
        }

        /// <summary>
        /// Set/gets whether to show the lyrics.
        /// </summary>
        public bool ShowLyrics
        {
            get { return _showLyrics; }
            set { _showLyrics = value; }
        }

        /// <summary>
        /// Set/gets whether to show the chords.
        /// </summary>
        public bool ShowChords
        {
            get { return _showChords; }
            set { _showChords = value; }
        }

        /// <summary>
        /// Set/gets whether to show the chord grids.
        /// </summary>
        public bool ShowGrids
        {
            get { return _showGrids; }
            set { _showGrids = value; }
        }

        /// <summary>
        /// Set/gets whether to enable transpose. Only used if file specific settings is true.
        /// </summary>
        public bool EnableTranspose
        {
            get { return _enableTranspose; }
            set { _enableTranspose = value; }
        }

        /// <summary>
        /// Set/gets whether to enable capo. Only used if file specific settings is true.
        /// </summary>
        public bool EnableCapo
        {
            get { return _enableCapo; }
            set { _enableCapo = value; }
        }

        /// <summary>
        /// Set/gets whether to show the tab charts.
        /// </summary>
        public bool ShowTabs
        {
            get { return _showTabs; }
            set { _showTabs = value; }
        }

        #endregion
    }
}
