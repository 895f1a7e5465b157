/*
 * Loads the popup's markup, relabels two dropdowns, and keeps each text box's Foreground brush in
 * step with its focus and text. Empty boxes turn gray on losing focus. Focus gives them black or
 * white text to match the theme. Text changes made while unfocused re-evaluate the color from the
 * current brush.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Styles.Assists;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Lang;
using System;

namespace MobileSheetsPro;


public partial class AdditionalFiltersPopup : UserControl
{
    public AdditionalFiltersPopup()
    {
        InitializeComponent(true);
        ComboBoxAssist.SetLabel(_customGroupDropdown, LibraryConfig.CustomGroupName);
        // Removes both localized resource strings from the audio dropdown's current label and
        // keeps the remaining text.
        ComboBoxAssist.SetLabel(_audioDropdown, ComboBoxAssist.GetLabel(_audioDropdown).Replace(MobileSheetsCompanion.Lang.Resources.difficultyLabelText_Text, "").Replace(MobileSheetsCompanion.Lang.Resources.length, ""));
    }

    private void OnDropDown_LostFocus(object? sender, RoutedEventArgs e)
    {
        TextBox? dropDown = sender as TextBox;
        if (dropDown != null && dropDown.Text != null && dropDown.Text.Length == 0)
        {
            dropDown.Foreground = Brushes.Gray;
        }
    }

    private void OnDropDown_GotFocus(object? sender, GotFocusEventArgs e)
    {
        TextBox? dropDown = sender as TextBox;
        if (dropDown != null && dropDown.Text != null && dropDown.Text.Length == 0)
        {
            dropDown.Foreground = ActualThemeVariant == ThemeVariant.Light ? Brushes.Black : Brushes.White;
        }
    }

    private void OnDropDown_TextChanged(object? sender, TextChangedEventArgs e)
    {
        TextBox? dd = sender as TextBox;
        // A focused box is skipped, so typing never changes its color.
        if (dd == null || dd.IsFocused) return;

        // Comparing the brush color first avoids reassigning Gray to an already gray box.
        if ((dd.Text == null || dd.Text.Length == 0) && (dd.Foreground as SolidColorBrush)?.Color != Colors.Gray)
        {
            dd.Foreground = Brushes.Gray;
        }
        else if ((dd.Foreground as SolidColorBrush)?.Color == Colors.Gray)
        {
            // Runs when the first test fails and the brush is still gray.
            dd.Foreground = ActualThemeVariant == ThemeVariant.Light ? Brushes.Black : Brushes.White;
        }
    }
}
