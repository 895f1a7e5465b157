// Stand-in for DialogHost.Avalonia's DialogHost: shows its Content and, while IsOpen, DialogContent centred over it on a dimmed overlay.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace DialogHostAvalonia;

/// <summary>
/// Unlike DialogHost.Avalonia, this stub has no Identifier or static Show; only setting IsOpen
/// opens the dialog.
/// </summary>
public class DialogHost : ContentControl
{
    public static readonly StyledProperty<object?> DialogContentProperty =
        AvaloniaProperty.Register<DialogHost, object?>(nameof(DialogContent));

    public static readonly StyledProperty<bool> IsOpenProperty =
        AvaloniaProperty.Register<DialogHost, bool>(nameof(IsOpen), defaultBindingMode: BindingMode.TwoWay);

    public object? DialogContent
    {
        get => GetValue(DialogContentProperty);
        set => SetValue(DialogContentProperty, value);
    }

    public bool IsOpen
    {
        get => GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public DialogHost()
    {
        Template = new FuncControlTemplate<DialogHost>((host, scope) => new Panel
        {
            Children =
            {
                new ContentPresenter
                {
                    Name = "PART_ContentPresenter",
                    [!ContentPresenter.ContentProperty] = host[!ContentProperty],
                    [!ContentPresenter.ContentTemplateProperty] = host[!ContentTemplateProperty],
                }.RegisterInNameScope(scope),
                new Border
                {
                    Background = new SolidColorBrush(Colors.Black, 0.4),
                    [!IsVisibleProperty] = host[!IsOpenProperty],
                    Child = new ContentPresenter
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        [!ContentPresenter.ContentProperty] = host[!DialogContentProperty],
                    },
                },
            },
        });
    }
}
