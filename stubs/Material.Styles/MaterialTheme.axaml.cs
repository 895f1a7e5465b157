// Stand-in for Material.Styles' MaterialTheme (Material.Avalonia is not served): plain Fluent-based resources, in MaterialTheme.axaml.
using Avalonia.Markup.Xaml;
using Material.Colors;

namespace Material.Styles.Themes;

public class MaterialTheme : Avalonia.Styling.Styles
{
    public MaterialTheme() => AvaloniaXamlLoader.Load(this);

    public PrimaryColor PrimaryColor { get; set; }
    public SecondaryColor SecondaryColor { get; set; }
}
