// Stand-in for Material.Styles' ComboBoxAssist and TextFieldAssist (Material.Avalonia is not served): the Label attached property, shown as the ComboBox's placeholder or the TextBox's watermark.
using Avalonia;
using Avalonia.Controls;

namespace Material.Styles.Assists;

/// <summary>
/// Both labels overwrite PlaceholderText or Watermark; Material.Styles draws the label in its
/// templates instead.
/// </summary>
public static class ComboBoxAssist
{
    public static readonly AttachedProperty<string> LabelProperty =
        AvaloniaProperty.RegisterAttached<ComboBox, string>("Label", typeof(ComboBoxAssist));

    static ComboBoxAssist() => LabelProperty.Changed.AddClassHandler<ComboBox>((c, e) => c.PlaceholderText = e.NewValue as string);

    public static string GetLabel(ComboBox element) => element.GetValue(LabelProperty);

    public static void SetLabel(ComboBox element, string value) => element.SetValue(LabelProperty, value);
}

public static class TextFieldAssist
{
    public static readonly AttachedProperty<string> LabelProperty =
        AvaloniaProperty.RegisterAttached<TextBox, string>("Label", typeof(TextFieldAssist));

    static TextFieldAssist() => LabelProperty.Changed.AddClassHandler<TextBox>((t, e) => t.Watermark = e.NewValue as string);

    public static string GetLabel(TextBox element) => element.GetValue(LabelProperty);

    public static void SetLabel(TextBox element, string value) => element.SetValue(LabelProperty, value);
}
