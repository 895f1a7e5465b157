// Stand-in for MsBox.Avalonia's view models (MsBox.Avalonia.ViewModels): the window settings and the standard box's content.
using Avalonia.Controls;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia.ViewModels;

public abstract class AbstractMsBoxViewModel
{
    public string ContentTitle { get; set; } = "";
    public WindowStartupLocation WindowStartupLocation { get; set; }
    public SystemDecorations SystemDecorations { get; set; } = SystemDecorations.Full;
}

public class MsBoxStandardViewModel : AbstractMsBoxViewModel
{
    public string ContentMessage { get; }
    public ButtonEnum ButtonDefinitions { get; }
    public Icon Icon { get; }

    /// <summary>
    /// Copies five parameters; the library's view model also applies the rest, such as width and
    /// height.
    /// </summary>
    public MsBoxStandardViewModel(MessageBoxStandardParams @params)
    {
        ContentTitle = @params.ContentTitle;
        ContentMessage = @params.ContentMessage;
        ButtonDefinitions = @params.ButtonDefinitions;
        Icon = @params.Icon;
        WindowStartupLocation = @params.WindowStartupLocation;
    }
}
