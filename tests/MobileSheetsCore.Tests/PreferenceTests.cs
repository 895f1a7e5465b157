using MobileSheetsPro;
using Utility;
using Xunit;

namespace MobileSheetsCore.Tests;

// D4: values written with PreferenceDocument are read back after reopening.
public class PreferenceTests
{
    private static string NewDocName() => "test-prefs-" + Guid.NewGuid().ToString("N");

    [Fact]
    public void WindowState_IsReadBackAfterReopening()
    {
        string name = NewDocName();
        var doc = new PreferenceDocument(name);
        Assert.True(doc.Open(true));
        doc.PutValue(PreferenceDocument.WindowW, 1024.5);
        doc.PutValue(PreferenceDocument.WindowX, 40);
        doc.PutValue(PreferenceDocument.WindowMaximize, true);
        Assert.True(doc.Commit());

        var reopened = new PreferenceDocument(name);
        Assert.True(reopened.Open(false));
        Assert.Equal(1024.5, reopened.GetDouble(PreferenceDocument.WindowW, 0));
        Assert.Equal(40, reopened.GetInt(PreferenceDocument.WindowX, 0));
        Assert.True(reopened.GetBoolean(PreferenceDocument.WindowMaximize, false));
    }

    [Fact]
    public void MissingDocument_OpensOnlyWhenCreating_AndGivesDefaults()
    {
        var doc = new PreferenceDocument(NewDocName());
        Assert.False(doc.Open(false));
        Assert.True(doc.Open(true));
        Assert.Equal(7, doc.GetInt("absent", 7));
    }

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
