// Stand-in for MsBox.Avalonia's MessageBoxStandardParams (MsBox.Avalonia.Dto): what a standard message box shows.
using Avalonia.Controls;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia.Dto;

public class MessageBoxStandardParams
{
    public string ContentTitle { get; set; } = "";
    public string ContentMessage { get; set; } = "";
    public ButtonEnum ButtonDefinitions { get; set; } = ButtonEnum.Ok;
    public Icon Icon { get; set; } = Icon.None;
    public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterScreen;
}
