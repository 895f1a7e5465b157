/*
 * Loads the application's XAML, then, once the framework is initialized, makes a PrimaryWindow the
 * main window under a classic desktop lifetime; Services starts as the provider
 * FileService.CreateServices returns.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;

namespace MobileSheetsCompanion;

public partial class App : Application
{
    /// <summary>
    /// Null when the running Application is not an App.
    /// </summary>
    public static new App? Current => Application.Current as App;

    /// <summary>The services views ask for (GroupControl: IFileService, IExternalEditorService); the file service is registered, no editor.</summary>
    public IServiceProvider? Services { get; set; } = MobileSheetsPro.FileService.CreateServices();

    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        // Under any other lifetime no main window is set here.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new PrimaryWindow();
        }

        base.OnFrameworkInitializationCompleted();
    }
}
