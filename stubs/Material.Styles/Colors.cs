// Stand-in for Material.Colors' swatch names used by MaterialTheme (Material.Avalonia is not served).
namespace Material.Colors;

public enum PrimaryColor { Blue, Teal }

public enum SecondaryColor { Blue, Teal }
