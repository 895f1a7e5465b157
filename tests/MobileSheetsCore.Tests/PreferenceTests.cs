using MobileSheetsPro;
using Utility;
using Xunit;

namespace MobileSheetsCore.Tests;

// A committed library setting is read back by LibraryConfig.
public class PreferenceTests
{
    /// <summary>
    /// A fresh GUID per test keeps each run on its own stored document, so values committed earlier
    /// never leak into the read-back.
    /// </summary>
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
}
