namespace MobileSheetsPro;

/// <summary>
/// Names of the companion's settings documents and keys, each value spelled like its name; and the
/// batch import's file-filter wildcard with the regular expression it stands for.
/// </summary>
public static class Preferences
{
    public const string AUTO_CONNECT = "AUTO_CONNECT";
    public const string FILTER_WILDCARD = "*";
    public const string FILTER_WILDCARD_REDUX = ".*";
    public const string SETTINGS_FILE = "SETTINGS_FILE";
    public const string SHOW_ADVANCED = "SHOW_ADVANCED";
    public const string SHOW_PREVIEW = "SHOW_PREVIEW";
    public const string UPDATES_ENABLED = "UPDATES_ENABLED";
    public const string USE_QUICKIMPORT = "USE_QUICKIMPORT";
    public const string VERSION = "VERSION";
    public const string openAudioTablet = "openAudioTablet";
    public const string selectAudio = "selectAudio";
    public const string selectedStorageLocationIndex = "selectedStorageLocationIndex";

    public static class Keys
    {
        public const string MANUAL_CONNECT_OCTET1 = "MANUAL_CONNECT_OCTET1";
        public const string MANUAL_CONNECT_OCTET2 = "MANUAL_CONNECT_OCTET2";
        public const string MANUAL_CONNECT_OCTET3 = "MANUAL_CONNECT_OCTET3";
        public const string MANUAL_CONNECT_OCTET4 = "MANUAL_CONNECT_OCTET4";
    }
}
