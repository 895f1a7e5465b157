// Stand-in for MsBox.Avalonia's standard view (MsBox.Avalonia.Controls): the message (PART_Message) and one button per answer asked for.
using Avalonia.Controls;
using Avalonia.Layout;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.ViewModels;

namespace MsBox.Avalonia.Controls;

public class MsBoxStandardView : UserControl, IFullApi<ButtonResult>
{
    private readonly TextBox _message = new() { Name = "PART_Message", IsReadOnly = true, BorderThickness = new(0) };
    private readonly StackPanel _buttons = new() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Spacing = 8 };
    private ButtonResult _result = ButtonResult.None;
    private Action? _close;

    public MsBoxStandardView()
    {
        var scope = new NameScope();
        scope.Register(_message.Name!, _message);
        NameScope.SetNameScope(this, scope);
        Content = new StackPanel { Margin = new(16), Spacing = 16, Children = { _message, _buttons } };
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is not MsBoxStandardViewModel vm)
            return;
        // Unlike the library's view, no icon is shown.
        _message.Text = vm.ContentMessage;
        _buttons.Children.Clear();
        // Every ButtonEnum but OkCancel gets a single Ok button here, unlike the library, which
        // gives YesNo a Yes and a No button.
        var results = vm.ButtonDefinitions switch
        {
            ButtonEnum.OkCancel => new[] { ButtonResult.Ok, ButtonResult.Cancel },
            _ => new[] { ButtonResult.Ok },
        };
        foreach (var result in results)
        {
            var button = new Button { Content = result.ToString(), MinWidth = 80, Classes = { "ButtonOK" } };
            button.Click += (_, _) => { _result = result; _close?.Invoke(); };
            _buttons.Children.Add(button);
        }
    }

    public ButtonResult GetButtonResult() => _result;

    public void SetCloseAction(Action close) => _close = close;
}
