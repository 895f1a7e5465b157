using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(MobileSheetsCore.Tests.HeadlessApp))]

namespace MobileSheetsCore.Tests;

// The headless test application: Fluent and DataGrid themes, the rating styles, and plain stand-ins
// for the App resources the shared controls look up by key (the project's App comes later).
public class HeadlessApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://MobileSheetsCore/")) { Source = new Uri("avares://Avalonia.Controls.DataGrid/Themes/Fluent.xaml") });
        Styles.Add(new StyleInclude(new Uri("avares://MobileSheetsCore/")) { Source = new Uri("avares://MobileSheetsCore/source/MobileSheets/Views/Components/Shared/RatingControlStyles.axaml") });
        this.TryGetResource(typeof(AutoCompleteBox), null, out var autoCompleteTheme);
        this.TryGetResource(typeof(Button), null, out var buttonTheme);
        Resources["MyAutoCompleteBoxTheme"] = new ControlTheme(typeof(AutoCompleteBox)) { BasedOn = autoCompleteTheme as ControlTheme };
        Resources["DropdownButtonTheme"] = new ControlTheme(typeof(Button)) { BasedOn = buttonTheme as ControlTheme };
        Resources["SoundFlowButton"] = new ControlTheme(typeof(Button)) { BasedOn = buttonTheme as ControlTheme };
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<HeadlessApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
