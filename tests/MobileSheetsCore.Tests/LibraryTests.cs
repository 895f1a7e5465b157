/*
 * Tests, in memory, how a Setlist orders songs by title text, by the numbers in titles and by
 * dates, that shuffling keeps the same songs, and how SongFormatter fills fields into text. The
 * helpers build songs with their sort keys and a setlist holding them in the order given, and each
 * sort is handed a title-only formatter.
 */
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

// Sorting and formatting the library in memory.
public class LibraryTests
{
    private static Song NewSong(string title, long created = 0)
    {
        var song = new Song { Title = title, DateCreated = created, LastModified = created };
        // The sort key is made after Title is set, so it is built from the final title.
        song.GenerateSortableValue();
        return song;
    }

    private static Setlist Group(params Song[] songs)
    {
        var setlist = new Setlist("Test");
        foreach (var s in songs)
            setlist.AddSong(s);
        return setlist;
    }

    private static SongFormatter TitleFormatter()
    {
        var formatter = new SongFormatter();
        formatter.SetFormat("%TITLE%");
        return formatter;
    }

    [Fact]
    public void NumericSort_OrdersNumbersByValue_AlphabeticByText()
    {
        var group = Group(NewSong("Song 10"), NewSong("Song 9"), NewSong("Song 100"));
        group.SortAlpha(TitleFormatter());
        // Alphabetic order compares characters, so "Song 10" and "Song 100" come before "Song 9"
        // because '1' sorts before '9'.
        Assert.Equal(new[] { "Song 10", "Song 100", "Song 9" }, group.SortedList.Select(s => s.Title));
        group.SortNumerically(TitleFormatter());
        // Numeric order compares the values 9, 10 and 100.
        Assert.Equal(new[] { "Song 9", "Song 10", "Song 100" }, group.SortedList.Select(s => s.Title));
        group.Ascending = false;
        group.SortNumerically(TitleFormatter());
        Assert.Equal(new[] { "Song 100", "Song 10", "Song 9" }, group.SortedList.Select(s => s.Title));
    }

    [Fact]
    public void DateSorts_PutNewestFirst_AndShuffleKeepsTheSongs()
    {
        var group = Group(NewSong("Old", 100), NewSong("New", 300), NewSong("Mid", 200));
        group.SortDateCreated(TitleFormatter());
        // NewSong sets LastModified to the creation time, so both date sorts give the same
        // newest-first order, 300, 200, 100.
        Assert.Equal(new[] { "New", "Mid", "Old" }, group.SortedList.Select(s => s.Title));
        group.SortLastModified(TitleFormatter());
        Assert.Equal(new[] { "New", "Mid", "Old" }, group.SortedList.Select(s => s.Title));
        group.Shuffle();
        // The shuffled order is random, so the titles are sorted before comparing.
        Assert.Equal(new[] { "Mid", "New", "Old" }, group.ShuffledList.Select(s => s.Title).OrderBy(t => t));
    }

    [Fact]
    public void Formatter_FillsFieldsIntoTitle_AndCompareIgnoresCase()
    {
        var song = NewSong("Blue");
        song.AddArtist(new Artist(1, "Miles"));
        song.Custom = "Take 2";
        var formatter = new SongFormatter();
        formatter.SetFormat("%TITLE% - %ARTIST% (%CUSTOM%) 100%");
        Assert.False(formatter.IsTitleOnlyField);
        // The trailing "100%" has no closing marker and is kept as plain text.
        Assert.Equal("Blue - Miles (Take 2) 100%", formatter.FormatSong(song));
        Assert.True(TitleFormatter().IsTitleOnlyField);
        // A test that starts the app leaves the locale's (case-sensitive) collator set; without one
        // the compare is ordinal and ignores case.
        var collator = LibraryConfig.BackupCollator;
        LibraryConfig.BackupCollator = null;
        try
        {
            Assert.Equal(0, LibraryConfig.Compare("blue", "BLUE"));
            Assert.True(LibraryConfig.Compare("apple", "Banana") < 0);
        }
        finally
        {
            // Puts back whatever collator was set, for the tests that follow.
            LibraryConfig.BackupCollator = collator;
        }
    }
}
