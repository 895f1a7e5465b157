// Stand-in for GroupBox.Avalonia's GroupBox: a bordered box with its Header above its Content (views may restyle its Template).
using global::Avalonia.Controls;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.Styling;

namespace GroupBox.Avalonia.Controls;

public class GroupBox : HeaderedContentControl
{
    // Given as the default theme, so a view's style may still set another Template.
    private static readonly ControlTheme DefaultTheme = new(typeof(GroupBox))
    {
        Setters = { new Setter(TemplateProperty, new FuncControlTemplate<GroupBox>((box, scope) => new Border
        {
            BorderBrush = Brushes.Gray,
            BorderThickness = new(1),
            CornerRadius = new(4),
            Padding = new(6),
            Child = new DockPanel
            {
                Children =
                {
                    new ContentPresenter
                    {
                        Name = "PART_HeaderPresenter",
                        FontWeight = FontWeight.Bold,
                        [DockPanel.DockProperty] = Dock.Top,
                        [!ContentPresenter.ContentProperty] = box[!HeaderProperty],
                    }.RegisterInNameScope(scope),
                    new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [!ContentPresenter.ContentProperty] = box[!ContentProperty],
                    }.RegisterInNameScope(scope),
                },
            },
        })) },
    };

    public GroupBox()
    {
        Theme = DefaultTheme;
    }
}
