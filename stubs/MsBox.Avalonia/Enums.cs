// Stand-in for MsBox.Avalonia's enums (MsBox.Avalonia.Enums): the buttons asked for, the button pressed, the icon.
namespace MsBox.Avalonia.Enums;

public enum ButtonEnum { Ok, YesNo, OkCancel, OkAbort, YesNoCancel, YesNoAbort }

public enum ButtonResult { Ok, Yes, No, Abort, Cancel, None }

public enum Icon { None, Battery, Database, Error, Folder, Forbidden, Info, Plus, Question, Setting, SpeakerLess, SpeakerUp, Stop, Stopwatch, Warning, Wifi, Success }
