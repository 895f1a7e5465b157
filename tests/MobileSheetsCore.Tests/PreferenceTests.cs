using MobileSheetsPro;
using Utility;
using Xunit;

namespace MobileSheetsCore.Tests;

// Committed settings are read back by the configs.
public class PreferenceTests
{
    private static string NewDocName() => "test-prefs-" + Guid.NewGuid().ToString("N");

    [Fact]
    public void LibraryConfig_HandleChanges_ReadsCommittedSetting()
    {
        string name = NewDocName();
        PreferenceDocument.CommitInt(name, Strings.prefs_key_songSortingMethod, LibraryConfig.SORT_SONGS_NUMERICALLY);
        var prefs = new PreferenceDocument(name);
        Assert.True(prefs.Open(false));
        LibraryConfig.HandleChanges(prefs);
        Assert.Equal(LibraryConfig.SORT_SONGS_NUMERICALLY, LibraryConfig.SongSortingMethod);
    }

    // The display, pedal and text settings read their own keys into their own modes: the custom
    // page tone's colour, the pedal's half-second debounce, key detection by the first chord.
    [Fact]
    public void DisplayPedalAndTextConfig_HandleChanges_ReadTheirOwnSettings()
    {
        string name = NewDocName();
        PreferenceDocument.CommitInt(name, (string)Strings.INSTANCE.getPLAY_PAGE_COLOR_TONE_CUSTOM_COLOR(), 0x123456);
        PreferenceDocument.CommitString(name, Prefs.DEBOUNCE, "500");
        PreferenceDocument.CommitString(name, "detect_key_by", "first");
        PreferenceDocument.CommitString(name, "autofont_max_size", "");
        var prefs = new PreferenceDocument(name);
        Assert.True(prefs.Open(false));
        DisplayConfig.HandleChanges(prefs);
        PedalConfig.HandleChanges(MobileSheetsCommonApp.Instance, prefs);
        TextConfig.HandleChanges(prefs);
        Assert.Equal(0x123456, DisplayConfig.CustomColorTone);
        Assert.Equal(PedalConfig.DEBOUNCE_HALF_SECOND, PedalConfig.Debounce);
        Assert.Equal(TextConfig.DETECT_KEY_BY_FIRST_CHORD, TextConfig.KeyDetection);
        Assert.Equal(30, TextConfig.MaxAutoFontSize);
    }
}
