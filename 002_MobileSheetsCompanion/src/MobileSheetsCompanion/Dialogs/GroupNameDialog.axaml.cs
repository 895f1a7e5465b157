using Avalonia.Controls;
using Avalonia.Interactivity;

namespace MobileSheetsCompanion.Dialogs;

/// <summary>
/// Asks for a group name. OK passes the name to the listener that matches the mode: renaming,
/// copying or, otherwise, creating a group.
/// </summary>
public partial class GroupNameDialog : Window
{
    public delegate void OnGroupActionListener(string newName);

    public OnGroupActionListener? NewGroupListener { get; set; }
    public OnGroupActionListener? GroupRenamedListener { get; set; }
    public OnGroupActionListener? GroupCopiedListener { get; set; }

    private readonly bool isRename;
    private readonly bool isCopy;

    public GroupNameDialog()
    {
        InitializeComponent();
    }

    public GroupNameDialog(string name, string label, bool isRename, bool isCopy)
    {
        InitializeComponent();
        this.isRename = isRename;
        this.isCopy = isCopy;
        Title = label;
        groupName.Text = name;
        Loaded += (_, _) => groupName.Focus();
    }

    public void DisplayCustomMessage(string message)
    {
        messageText.Text = message;
        messageText.IsVisible = true;
    }

    private void OkButton_Click(object? sender, RoutedEventArgs e)
    {
        var name = groupName.Text ?? "";
        Close();
        var listener = isRename ? GroupRenamedListener : isCopy ? GroupCopiedListener : NewGroupListener;
        listener?.Invoke(name);
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}
