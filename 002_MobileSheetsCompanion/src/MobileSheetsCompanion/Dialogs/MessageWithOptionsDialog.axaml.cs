/*
 * Shows a window with a title, an optional message and a list of labelled checkboxes, and reports
 * which boxes were ticked. The constructor fills the four checkboxes already in the layout in
 * order, creates more for any labels past the fourth, and keeps them all in cbs in label order. On
 * load the window sizes itself to the message area and positions itself over its owner. OK copies
 * each box's state into Options in the same order and closes with true, while Cancel closes with
 * false without filling Options.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Material.Icons;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

public partial class MessageWithOptionsDialog : Window
{
    private List<string> checkboxes = new();
    private List<CheckBox> cbs = new();
    public MessageWithOptionsDialog()
    {
        InitializeComponent();
    }
    
    public List<bool> Options { get; private set; } = new();
    
    public MessageWithOptionsDialog(string title, string message, List<string> checkboxes)
    {
        InitializeComponent();
        Icon = CommonUtils.GetIcon(MaterialIconKind.MessageQuestionOutline);
        this.checkboxes.AddRange(checkboxes);
        Title = title;
        MessageText.Text = message;
        // An empty message hides the text block so it takes no space when the window is measured.
        if (MessageText.Text.Length == 0)
        {
            MessageText.IsVisible = false;
        }

        // Indexes 0 to 3 reuse the layout's four checkboxes; from index 4 on, new ones are
        // appended to the content panel with an 8-pixel top margin.
        for (int i = 0; i < this.checkboxes.Count; i++)
        {
            CheckBox cb;
            if (i == 0)
            {
                cb = Option1CheckBox;
            }
            else if (i == 1)
            {
                cb = Option2CheckBox;
            }
            else if (i == 2)
            {
                cb = Option3CheckBox;
            }
            else if (i == 3)
            {
                cb = Option4CheckBox;
            }
            else
            {
                cb = new CheckBox()
                {
                    Margin = new Thickness(0, 8, 0, 0)
                };
                ContentPanel.Children.Add(cb);
            }
            cb.IsVisible = true;
            cb.Content = this.checkboxes[i];
            cbs.Add(cb);
        }


        Loaded += OnLoaded;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribing makes the focus and sizing run only once.
        Loaded -= OnLoaded;
        OkButton.Focus();
        ResizeWindow();
    }


    private void ResizeWindow()
    {
        // The measure limits width to 500 and leaves height unbounded; a desired width of 480
        // gives 530, which the check below caps at 500.
        MessageBorder.Measure(new Size(500, double.PositiveInfinity));
        Width = MessageBorder.DesiredSize.Width + 50;
        Height = MessageBorder.DesiredSize.Height;

        if (Width > 500)
        {
            Width = 500;
        }

        // Calculate the position
        if (Owner is Window owner)
        {
            // Centers on the owner, then shifts the window by fixed offsets of 45 and 102 pixels.
            Position = new PixelPoint(
                (int)(owner.Position.X + (owner.Bounds.Width - Width) / 2 + 45),
                (int)(owner.Position.Y + (owner.Bounds.Height - Height) / 2 + 102));
        }
    }

    public void SetChecked(int pos, bool isChecked)
    {
        // Positions at or beyond the number of checkboxes are ignored.
        if (pos < cbs.Count)
        {
            cbs[pos].IsChecked = isChecked;
        }
    }

    private void Ok_OnClick(object? sender, RoutedEventArgs e)
    {
        for (int i = 0; i < cbs.Count; i++)
        {
            // An indeterminate (null) state counts as unchecked.
            Options.Add(cbs[i].IsChecked ?? false);
        }
        Close(true);
    }

    private void Cancel_OnClick(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }
}
