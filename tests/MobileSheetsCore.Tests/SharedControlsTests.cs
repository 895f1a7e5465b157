using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MobileSheetsPro;
using Xunit;

namespace MobileSheetsCore.Tests;

public class SharedControlsTests
{
    private static void Click(Visual element)
    {
        var root = TopLevel.GetTopLevel(element)!;
        var point = element.TranslatePoint(new Point(element.Bounds.Width / 2, element.Bounds.Height / 2), root)!.Value;
        root.MouseDown(point, MouseButton.Left);
        root.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    // S2: typing suggests matching items; clicking one adds it as a removable item; its x removes it.
    [AvaloniaFact]
    public void AutoCompleteMultiBox_AddsChosenSuggestionAndRemovesIt()
    {
        var box = new AutoCompleteMultiInputBox { Width = 350 };
        var window = new Window { Width = 400, Height = 300, Content = box };
        window.Show();
        box.SourceList = new List<string> { "Bach", "Beethoven", "Brahms", "Mozart" };

        box.TextBoxInput.GetVisualDescendants().OfType<TextBox>().First().Focus();
        window.KeyTextInput("Be");
        Dispatcher.UIThread.RunJobs();
        var list = box.TextBoxInput.ListBox!;
        Assert.Equal(new[] { "Beethoven" }, list.Items.Cast<string>());

        Click(list.ContainerFromIndex(0)!);
        Assert.False(box.TextBoxInput.IsDropDownOpen);
        Assert.Equal(new List<string> { "Beethoven" }, box.GetValues());
        var item = box.GetVisualDescendants().OfType<AutoCompleteRemovableItem>().Single();
        Assert.Equal("Beethoven", item.Text);

        window.UpdateLayout();
        Click(item.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "deleteSign"));
        Assert.Empty(box.GetValues());
        Assert.Empty(box.GetVisualDescendants().OfType<AutoCompleteRemovableItem>());
    }
}
