using MobileSheetsPro;
using SkiaSharp;
using Xunit;
using File = System.IO.File;

namespace MobileSheetsCore.Tests;

public class TextTests
{
    [Fact]
    public void Scratch_Abc()
    {
        string dir = Path.Combine(Path.GetTempPath(), "abcscratch");
        Directory.CreateDirectory(dir);
        string res = Path.GetFullPath("../../../../../002_MobileSheetsCompanion/src/res/");
        string input = Path.Combine(dir, "t.abc");
        File.WriteAllText(input, "%%pagewidth 8.5in\nX:1\nT:Test\nM:4/4\nL:1/8\nK:C\nCDEF GABc|c2B2 A2G2|\n");
        string script = File.ReadAllText(res + "abc/icpopscript.js").Replace("{input_file}", input).Replace("{res_url}", res);
        string log = Path.Combine(dir, "t.log");
        File.Delete(log);
        using (var rt = new JSRuntime())
        using (var ctx = new JSContext(rt))
        {
            ctx.SetLogPathA(log);
            ctx.Evaluate(script, "x.js");
        }
        string[] lines = File.ReadAllLines(log);
        Assert.True(lines.Length > 4, string.Join("\n", lines));
        File.WriteAllText(Path.Combine(dir, "page.svg"), string.Join("\n", lines[0], lines[2], lines[3], " </svg>", "</svg>"));
        var svg = new MsSvg();
        svg.Load(Path.Combine(dir, "page.svg"));
        Assert.True(svg.GetDocumentWidth() > 100, svg.GetDocumentWidth().ToString());
        using var bmp = new SKBitmap((int)svg.GetDocumentWidth(), (int)svg.GetDocumentHeight());
        using (var c = new SKCanvas(bmp)) { c.Clear(SKColors.White); c.DrawPicture(svg.Picture); }
        using var f = File.OpenWrite(Path.Combine(dir, "page.png"));
        bmp.Encode(f, SKEncodedImageFormat.Png, 90);
    }
}
