/*
 * Builds two small Avalonia control trees in code rather than markup. One is a banner grid with a
 * wrapping message and an optional icon; the other is a centered title line. Every displayed value
 * comes from a binding without an explicit source, so it resolves against the DataContext the
 * returned control inherits.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using System;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl, TaskManager, DatabaseManager.ProgressListener, FilterManager.FilterListener, FileImporter.FileImportListener, SongFileRequester
    {
        /// <summary>
        /// Has only static factories, so no builder instance is ever created.
        /// </summary>
        private class MainWindowViewBuilder
        {
            /// <summary>
            /// Builds the banner row: a wrapping message next to an optional icon
            /// </summary>
            public static object BuildMainLayout(IServiceProvider serviceProvider)
            {
                var grid = new Grid();
                // The star column takes the width left over after the auto column. For example, a
                // 300-wide grid gives the text 300 − 24 − 4 = 272.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var messageText = new TextBlock();
                grid.Children.Add(messageText);
                messageText.Bind(TextBlock.TextProperty, new Binding("Message"));
                messageText.VerticalAlignment = VerticalAlignment.Center;
                messageText.Padding = new Thickness(12, 2, 12, 2);
                // Wrapping makes a long message add lines within its column instead of pushing the
                // icon aside.
                messageText.TextWrapping = TextWrapping.Wrap;

                var iconImage = new Image();
                grid.Children.Add(iconImage);
                iconImage.Bind(Image.SourceProperty, new Binding("Icon"));
                iconImage.Width = 24;
                iconImage.Height = 24;
                iconImage.VerticalAlignment = VerticalAlignment.Center;
                // When HasIcon is false, the hidden image measures as zero, so the auto column
                // collapses and the text gets the full width.
                iconImage.Bind(Visual.IsVisibleProperty, new Binding("HasIcon"));
                Grid.SetColumn(iconImage, 1);
                iconImage.Margin = new Thickness(0, 0, 4, 0);
                // High-quality interpolation smooths the scaling of the source bitmap down to
                // 24×24.
                RenderOptions.SetBitmapInterpolationMode(iconImage, BitmapInterpolationMode.HighQuality);

                return grid;
            }

            /// <summary>
            /// Builds a centered title line
            /// </summary>
            public static object BuildTitleText(IServiceProvider serviceProvider)
            {
                var titleText = new TextBlock();
                titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
                titleText.TextAlignment = TextAlignment.Center;
                titleText.FontSize = 16;
                return titleText;
            }
        }
    }
}
