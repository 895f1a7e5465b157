// Stand-in for GroupBox.Avalonia's GroupBoxToggleButton: a toggle button with Check/Uncheck.
using global::Avalonia.Controls.Primitives;

namespace GroupBox.Avalonia.Controls;

public class GroupBoxToggleButton : ToggleButton
{
    public void Check() => IsChecked = true;

    public void Uncheck() => IsChecked = false;
}
