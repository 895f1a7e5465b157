using Avalonia;
using Avalonia.Markup.Xaml;

namespace MobileSheetsCompanion;

public partial class App : Application
{
    public static new App? Current => Application.Current as App;

    /// <summary>The services views ask for (GroupControl: IFileService, IExternalEditorService); none is registered yet.</summary>
    public IServiceProvider? Services { get; set; }

    public override void Initialize() => AvaloniaXamlLoader.Load(this);
}
