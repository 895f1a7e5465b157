using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(MobileSheetsCore.Tests.HeadlessApp))]

namespace MobileSheetsCore.Tests;

// The headless test application: the project's own App (its themes and shared resources), drawn with Skia.
public static class HeadlessApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<MobileSheetsCompanion.App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
