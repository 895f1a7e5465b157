/*
 * Shows one check box per library field and keeps them in step with the visibility flags held in
 * the static FieldConfig. The constructor copies each flag into its box. Saving copies each box
 * back, persists the flags with FieldConfig.SaveFields and closes with true. Cancelling closes
 * with false and leaves FieldConfig unchanged.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Editor;

public partial class ConfigureFieldsDialog : Window
{
    public ConfigureFieldsDialog()
    {
        InitializeComponent();

        Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Tab);
        // The custom-group box is labelled with the group name configured in LibraryConfig instead
        // of a fixed caption.
        customGroup.Content = LibraryConfig.CustomGroupName;
        
        // Each box starts from the current FieldConfig value, so a cancel has nothing to undo.
        // These reads pair one-to-one with the writes in OnSave.
        checkCustomSort.IsChecked = FieldConfig.ShowCustomSortTitle;
        checkSongId.IsChecked = FieldConfig.ShowSongId; 
        rating.IsChecked = FieldConfig.ShowRating; 
        setlists.IsChecked = FieldConfig.ShowSetlists; 
        collections.IsChecked = FieldConfig.ShowCollections; 
        keys.IsChecked = FieldConfig.ShowKeys; 
        artists.IsChecked = FieldConfig.ShowArtists; 
        composers.IsChecked = FieldConfig.ShowComposers; 
        genres.IsChecked = FieldConfig.ShowGenres; 
        albums.IsChecked = FieldConfig.ShowAlbums; 
        years.IsChecked = FieldConfig.ShowYears; 
        source_types.IsChecked = FieldConfig.ShowSources; 
        customGroup.IsChecked = FieldConfig.ShowCustomGroup; 
        signatures.IsChecked = FieldConfig.ShowSignatures; 
        keywords.IsChecked = FieldConfig.ShowKeywords; 
        custom.IsChecked = FieldConfig.ShowCustom; 
        custom2.IsChecked = FieldConfig.ShowCustom2; 
        difficulty.IsChecked = FieldConfig.ShowDifficulty; 
        tempos.IsChecked = FieldConfig.ShowTempos; 
        duration.IsChecked = FieldConfig.ShowDuration;

        Loaded += OnWindowLoaded;
    }

    private void OnWindowLoaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribing first means the OK button takes focus only on the first Loaded event.
        Loaded -= OnWindowLoaded;
        okBtn.Focus();
    }

    private void OnSave(object? sender, RoutedEventArgs e)
    {
        try
        {
            // IsChecked is a nullable bool, so a box in the indeterminate (null) state is stored
            // as false.
            FieldConfig.ShowCustomSortTitle = checkCustomSort.IsChecked ?? false;
            FieldConfig.ShowSongId = checkSongId.IsChecked ?? false;
            FieldConfig.ShowRating = rating.IsChecked ?? false;
            FieldConfig.ShowSetlists = setlists.IsChecked ?? false;
            FieldConfig.ShowCollections = collections.IsChecked ?? false;
            FieldConfig.ShowKeys = keys.IsChecked ?? false;
            FieldConfig.ShowArtists = artists.IsChecked ?? false;
            FieldConfig.ShowComposers = composers.IsChecked ?? false;
            FieldConfig.ShowGenres = genres.IsChecked ?? false;
            FieldConfig.ShowAlbums = albums.IsChecked ?? false;
            FieldConfig.ShowYears = years.IsChecked ?? false;
            FieldConfig.ShowSources = source_types.IsChecked ?? false;
            FieldConfig.ShowCustomGroup = customGroup.IsChecked ?? false;
            FieldConfig.ShowSignatures = signatures.IsChecked ?? false;
            FieldConfig.ShowKeywords = keywords.IsChecked ?? false;
            FieldConfig.ShowCustom = custom.IsChecked ?? false;
            FieldConfig.ShowCustom2 = custom2.IsChecked ?? false;
            FieldConfig.ShowDifficulty = difficulty.IsChecked ?? false;
            FieldConfig.ShowTempos = tempos.IsChecked ?? false;
            FieldConfig.ShowDuration = duration.IsChecked ?? false;

            FieldConfig.SaveFields();
        }
        catch (Exception ex)
        {
            // A failure while assigning or saving is reported here instead of propagating. Flags
            // assigned before the failure stay changed in memory.
            ExceptionHandler.HandleException(ex);
        }
        // This sits outside the try, so the dialog closes with true even after a handled
        // exception.
        Close(true);
    }

    private void OnCancel(object? sender, RoutedEventArgs e)
    {
        // A false result lets the caller tell a cancel from a save.
        Close(false); // sends result back
    }
}
