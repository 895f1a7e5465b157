using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using BitMiracle.LibTiff.Classic;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsCore.Services;
using SkiaSharp;
using Xunit;

namespace MobileSheetsCore.Tests;

/// <summary>PDF and image jobs on files the tests make.</summary>
public class PdfTests
{
    private static string TempPath(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pdftests-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    // A 3x2 TIFF, red top row and blue bottom row, becomes a 3x2 PNG the right way up.
    [Fact]
    public async Task TiffConvertsToPngWithSizeAndOrientation()
    {
        string tiffPath = TempPath("page.tif");
        using (Tiff tiff = Tiff.Open(tiffPath, "w"))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, 3);
            tiff.SetField(TiffTag.IMAGELENGTH, 2);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
            tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
            tiff.WriteScanline(new byte[] { 255, 0, 0, 255, 0, 0, 255, 0, 0 }, 0);
            tiff.WriteScanline(new byte[] { 0, 0, 255, 0, 0, 255, 0, 0, 255 }, 1);
        }

        string pngPath = await TiffConverter.ConvertToPNGAsync(tiffPath);

        Assert.True(File.Exists(pngPath), pngPath);
        using SKBitmap png = SKBitmap.Decode(pngPath);
        Assert.Equal((3, 2), (png.Width, png.Height));
        Assert.Equal(SKColors.Red, png.GetPixel(1, 0));
        Assert.Equal(SKColors.Blue, png.GetPixel(1, 1));
    }

    // Error path: a file that is no TIFF comes back as a message, and no PNG is written.
    [Fact]
    public async Task NonTiffGivesMessageNotPath()
    {
        string path = TempPath("notes.tif");
        File.WriteAllText(path, "not a tiff");

        string result = await TiffConverter.ConvertToPNGAsync(path);

        Assert.False(File.Exists(Path.ChangeExtension(path, ".png")));
        Assert.DoesNotContain(".png", result);
    }

    // The password prompt: what is typed into the password dialog comes back with OK (true) for the
    // next open.
    [AvaloniaFact]
    public void PasswordDialogHandsBackTypedPassword()
    {
        var owner = new Window();
        owner.Show();
        var dialog = new PasswordDialog("/music/locked.pdf", "", true);
        Task<bool> shown = dialog.ShowDialog<bool>(owner);
        Dispatcher.UIThread.RunJobs();

        dialog.FindControl<TextBox>("password_box")!.Focus();
        dialog.KeyTextInput("secret");
        dialog.FindControl<Button>("ok_button")!.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();

        Assert.True(shown.IsCompleted && shown.Result);
        Assert.Equal("secret", dialog.Password);
    }
}
