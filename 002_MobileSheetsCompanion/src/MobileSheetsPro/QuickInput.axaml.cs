/*
 * Code-behind for the quick-input view; it only loads the layout defined in XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Controls.Primitives;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia;
using System.Numerics;
using Avalonia.Media;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;

namespace MobileSheetsPro;

public partial class QuickInput : UserControl
{
    public QuickInput()
    {
        InitializeComponent();
    }
}
