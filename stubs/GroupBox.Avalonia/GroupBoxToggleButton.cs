// Stand-in for GroupBox.Avalonia's GroupBoxToggleButton: a toggle button with Check/Uncheck.
using global::Avalonia.Controls.Primitives;

namespace GroupBox.Avalonia.Controls;

public class GroupBoxToggleButton : ToggleButton
{
    // drawn with the toggle button's theme
    protected override System.Type StyleKeyOverride => typeof(ToggleButton);

    public void Check() => IsChecked = true;

    public void Uncheck() => IsChecked = false;
}
