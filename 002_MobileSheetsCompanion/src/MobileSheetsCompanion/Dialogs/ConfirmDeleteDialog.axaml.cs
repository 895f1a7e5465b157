using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>
/// Asks to confirm deleting songs or groups. Each item the formatter turns into text is listed under
/// the message; with showFileOptions the user may also choose to delete the song and audio files.
/// ShowDialog returns true on OK.
/// </summary>
public partial class ConfirmDeleteDialog : Window
{
    public bool DeleteFiles { get; private set; }
    public bool DeleteAudioFiles { get; private set; }

    public ConfirmDeleteDialog()
    {
        InitializeComponent();
    }

    public ConfirmDeleteDialog(object item, bool showFileOptions, string message, LibraryDataManager ldm, Func<object, string?> format)
        : this(new[] { item }, showFileOptions, message, ldm, format)
    {
    }

    /// <summary>ldm is accepted as the callers pass it; nothing here needs it.</summary>
    public ConfirmDeleteDialog(IEnumerable items, bool showFileOptions, string message, LibraryDataManager ldm, Func<object, string?> format)
    {
        InitializeComponent();
        confirmDeleteLabel.Text = message;
        var lines = new List<string>();
        foreach (var item in items)
        {
            var line = format?.Invoke(item);
            if (line != null)
                lines.Add(line);
        }
        itemList.Text = string.Join(Environment.NewLine, lines);
        itemList.IsVisible = lines.Count > 0;
        deleteSongFiles.IsVisible = deleteAudioFiles.IsVisible = deleteFilesNote.IsVisible = showFileOptions;
    }

    private void OkButton_Click(object? sender, RoutedEventArgs e)
    {
        DeleteFiles = deleteSongFiles.IsChecked == true;
        DeleteAudioFiles = deleteAudioFiles.IsChecked == true;
        Close(true);
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
}
