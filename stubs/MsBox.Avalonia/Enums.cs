// Stand-in for MsBox.Avalonia's enums (MsBox.Avalonia.Enums): the buttons asked for, the button pressed, the icon.
namespace MsBox.Avalonia.Enums;

public enum ButtonEnum { Ok, OkCancel }

public enum ButtonResult { Ok, Cancel, None }

public enum Icon { None, Error, Question }
