using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(MobileSheetsCore.Tests.HeadlessApp))]
// One application for the whole session. Per-test isolation disposes a FontManager at the end of
// every test; text laid out later through a disposed manager (work a test left behind, a manager found
// from an earlier scope) fails with KeyNotFoundException 'fonts:SystemFonts'. With one application no
// manager is disposed while the tests run.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace MobileSheetsCore.Tests;

// The headless test application: the project's own App (its themes and shared resources), drawn with Skia.
public static class HeadlessApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<MobileSheetsCompanion.App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
