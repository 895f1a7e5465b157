/*
 * Starts the UI: loads the XAML markup, removes the first binding data-validation plugin, then
 * gives a new MainWindow to the running lifetime, either desktop or single view.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Material.Styles.Themes;
using Material.Colors;
using Material.Icons.Avalonia;

namespace AvaloniaUpdater
{
    public class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            // RemoveAt(0) drops whichever validator is registered first, and it throws if the list
            // is empty.
            BindingPlugins.DataValidators.RemoveAt(0);

            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = new MainWindow();
            }
            else if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
            {
                singleView.MainView = new MainWindow();
            }

            base.OnFrameworkInitializationCompleted();
        }
    }
}
