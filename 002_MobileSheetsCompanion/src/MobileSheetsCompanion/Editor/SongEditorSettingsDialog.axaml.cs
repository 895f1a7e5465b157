/*
 * Shows the song editor's crop and metadata settings and saves them. The constructor that takes
 * the editor fills the localized labels, the crop combo box and the switches from that editor and
 * from LibraryConfig; the parameterless constructor skips InitializeComponent. On load the window
 * focuses OK, sizes itself to its content and centers over its owner. Apply writes the choices
 * back to the editor and LibraryConfig, stores them in two preference documents, tells the editor,
 * and closes with true. Cancel closes with false and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Editor;

public partial class SongEditorSettingsDialog : Window
{
    /// <summary>
    /// Editor whose ApplyCrop and AutoCrop are read on open and written on apply; it is set to null
    /// once apply finishes.
    /// </summary>
    SongEditorDialog myDialog;

    /// <summary>
    /// Required by Avalonia XAML loader.
    /// </summary>
    public SongEditorSettingsDialog()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SongEditorSettingsDialog"/> class.
    /// </summary>
    public SongEditorSettingsDialog(SongEditorDialog page)
    {
        InitializeComponent();

        Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Settings);

        myDialog = page;
        Title = StringLoader.Get("settings_label");

        applyCropLabel.Text = StringLoader.Get("apply_crop_label_uid");
        useAggressiveLabel.Text = StringLoader.Get("aggressive_crop_label_uid");
        useAudioLabel.Text = StringLoader.Get("fill_tag_metadata_label_uid");

        List<string> options = StringLoader.GetList("editor_apply_crop_options");
        List<TextBlock> compContent = new List<TextBlock>();
        applyCropComboBox.ItemsSource = CommonUtils.GetTextBlockList(options);
        // The selected index is used directly as the ApplyCrop value, so the option list order
        // must match those values.
        applyCropComboBox.SelectedIndex = myDialog.ApplyCrop;

        autoCropSwitch.IsChecked = myDialog.AutoCrop;
        useAggressiveSwitch.IsChecked = LibraryConfig.UseAggressiveCropping;
        fillMetadataSwitch.IsChecked = LibraryConfig.UseAudioForFields;

        Loaded += OnLoaded;
    }

    private void OnLoaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Unsubscribing keeps the sizing and focus from running again on later Loaded events.
        Loaded -= OnLoaded;
        okButn.Focus();

        // Force Layout Pass
        AdjustWindowSize();
    }

    private void AdjustWindowSize()
    {
        // 1. Force Layout Pass
        // Measure with a generous width constraint (e.g. 500) to get true desired size
        backgroundBorder.Measure(new Size(500, double.PositiveInfinity));
        // Measuring with a 500 width limit and unlimited height gives the height the content needs
        // at that width.
        Width = backgroundBorder.DesiredSize.Width;
        Height = backgroundBorder.DesiredSize.Height;

        // For example, a desired width of 620 is cut to 500, while the height measured at width
        // 500 is kept.
        if (Width > 500)
        {
            Width = 500;
        }

        // 2. Center on Parent
        if (Owner is Window parent)
        {
            // Calculate absolute screen position relative to parent
            // Note: Owner.Position is in PixelPoint (physical pixels), Bounds are in Device Independent Units
            // Approximate centering logic:
            var x = parent.Position.X + (parent.Bounds.Width - Width) / 2;
            // For example, a parent at X 100 that is 800 wide and a dialog 500 wide give x = 100 +
            // 150 = 250, which the fixed offset below moves to 295.
            var y = parent.Position.Y + (parent.Bounds.Height - Height) / 2;

            // Offset slightly for visual balance
            Position = new PixelPoint((int)(x + 45), (int)(y + 102));
        }
    }

    protected void OnApplyClicked(object? sender, Avalonia.Interactivity.RoutedEventArgs args)
    {
        try
        {
            if (myDialog is not null)
            {
                // Updating the editor first means the values saved below are the new choices.
                myDialog.ApplyCrop = applyCropComboBox.SelectedIndex;
                myDialog.AutoCrop = autoCropSwitch.IsChecked.GetValueOrDefault();
            }

            LibraryConfig.UseAudioForFields = fillMetadataSwitch.IsChecked.GetValueOrDefault();
            LibraryConfig.UseAggressiveCropping = useAggressiveSwitch.IsChecked.GetValueOrDefault();

            Utility.PreferenceDocument doc = new Utility.PreferenceDocument("sheet_music_viewing");
            if (doc.Open(true))
            {
                doc.PutValue("edit_crop_option", myDialog.ApplyCrop);
                doc.PutValue("auto_crop_after_editor", myDialog.AutoCrop);
                doc.Commit();
            }

            doc = new Utility.PreferenceDocument("library_general");
            if (doc.Open(true))
            {
                doc.PutValue("use_aggress_crop", LibraryConfig.UseAggressiveCropping);
                doc.PutValue("use_audio_meta", LibraryConfig.UseAudioForFields);
                // CapitalizeEachWord has no control here; its current value is saved again along
                // with the others.
                doc.PutValue(Strings.prefs_key_capitalizeEachWord, LibraryConfig.CapitalizeEachWord);
                doc.Commit();
            }

            // The editor is notified only after both preference documents are written.
            myDialog.OnSettingsChanged();
        }
        catch (Exception err)
        {
            ExceptionHandler.HandleException(err);
        }

        // This runs even after an exception, so the window does not keep the editor after it
        // closes.
        myDialog = null;
        Close(true);
    }

    protected void OnCancelClicked(object? sender, Avalonia.Interactivity.RoutedEventArgs args)
    {
        // Closing with false tells the caller that no settings were changed.
        Close(false);
    }
}
