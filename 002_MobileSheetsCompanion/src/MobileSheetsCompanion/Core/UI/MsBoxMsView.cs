/*
 * Restyles the standard message box view with the app's own resources, all looked up against the
 * view's current theme variant. Buttons with the "ButtonOK" class get the "MSButton" control theme
 * and the "MSSubBackground" foreground. The message text box is set to wrap, read-only and themed.
 * A box without a title gets a thin black border and rounded corners instead.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.ViewModels;
namespace MobileSheetsCompanion.Core.UI
{
    public class MsBoxMsView : MsBox.Avalonia.Controls.MsBoxStandardView
    {
        public MsBoxMsView(bool hasTitle) : base()
        {
            

            // Both resources must be found; if either is missing, no "ButtonOK" style is added and
            // those buttons keep the base view's look.
            if (Application.Current!.TryFindResource("MSButton", ActualThemeVariant, out var resource) && Application.Current.TryFindResource("MSSubBackground", ActualThemeVariant, out var brushDark))
            {
                var theme = resource as ControlTheme;
                var style = new Style(x => x.Class("ButtonOK"));
                style.Setters.Add(new Setter(StyledElement.ThemeProperty, theme));
                style.Setters.Add(new Setter(Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, brushDark as Brush));
                Styles.Add(style);
            }

            // If no "PART_Message" element exists in this view's name scope, the message box keeps
            // its default settings.
            var customTextBox = this.FindNameScope().Find("PART_Message") as TextBox;
            if (customTextBox != null)
            {
                // A 600-unit cap combined with wrapping makes long messages break onto new lines
                // instead of widening the box.
                customTextBox.MaxWidth = 600;
                customTextBox.TextWrapping = TextWrapping.Wrap;
                customTextBox.IsReadOnly = true;
                if (Application.Current!.TryFindResource("MSTextMessageTheme", ActualThemeVariant, out var resourceMessageTheme))
                {
                    customTextBox.Theme = resourceMessageTheme as ControlTheme;
                }
            }
            // Without a title, the border and rounded corners give the box a visible edge.
            if(!hasTitle)
            {
                BorderThickness = new Thickness(1);
                BorderBrush = Avalonia.Media.Brushes.Black;
                CornerRadius = new Avalonia.CornerRadius(8);
            }
        }
    }
}
