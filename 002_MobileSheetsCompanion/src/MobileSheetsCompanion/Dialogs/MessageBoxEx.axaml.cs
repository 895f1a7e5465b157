/*
 * Shows a modal message box with up to three buttons and awaits the chosen button's callback
 * before closing. Create fills in the title and message. Each Set…Button method stores a callback,
 * sets the button text, hooks a click handler and returns the box for chaining. A click records
 * Result, awaits HandleCallbacksAsync to run the matching callback, then closes the window. On
 * load the window sizes itself to its content, capped at 500 by 500, and centres itself over its
 * owner.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Dialogs;

public partial class MessageBoxEx : Window
{
    public enum DialogResult
    {
        None,
        Positive,
        Negative,
        Neutral
    }

    /// <summary>
    /// Stays None until a button handler records a choice, so callers can read it after the dialog
    /// closes to learn which button ended it.
    /// </summary>
    public DialogResult Result { get; private set; } = DialogResult.None;
    private Func<Task> _onPositive;
    private Func<Task> _onNegative;
    private Func<Task> _onNeutral;
    private bool _neutralVisible;

    public MessageBoxEx()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    /// <summary>
    /// Measures the content with width limited to 500 and unlimited height, then adopts the desired
    /// size, clamping each side to 500. It then centres the box on the owner plus fixed offsets.
    /// For example, an owner at X=100 with width 800 and a 400-wide box gives 100 + 200 + 45 = 345.
    /// </summary>
    private void OnLayoutUpdated(object? sender, EventArgs e)
    {
        RootControl.Measure(new(500, double.PositiveInfinity));
        Width = RootControl.DesiredSize.Width;
        Height = RootControl.DesiredSize.Height;
        if(Width > 500) Width = 500;
        if(Height > 500) Height = 500;
        
        if (Owner is Window owner)
        {
            Position = new PixelPoint((int)(owner.Position.X + (owner.Bounds.Width - Width) / 2 + 45),
                (int)(owner.Position.Y + (owner.Bounds.Height - Height) / 2 + 102));
        }
    }
    
    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribes so focus, sizing and button hiding run only on the first load.
        Loaded -= OnLoaded;
        ButtonPositive.Focus();
        // Called directly once rather than subscribed to LayoutUpdated, so later layout passes
        // don't resize or move the window.
        OnLayoutUpdated(this, EventArgs.Empty);
        CommonUtils.HideMinimizeAndMaximizeButtons(this);
    }

    /// <summary>
    /// A null title or message leaves the text defined in the markup unchanged.
    /// </summary>
    public static MessageBoxEx Create(string? title, string? message)
    {
        MessageBoxEx messageBox = new MessageBoxEx();
        if (title != null)
        {
            messageBox.Title = title;
        }
        if (message != null)
        {
            messageBox.Message = message;
        }

        return messageBox;
    }

    public string Message
    {
        get => MessageText.Text;
        set => MessageText.Text = value;
    }

    public Button PositiveButton => ButtonPositive;
    public Button NeutralButton => ButtonNeutral;
    public Button NegativeButton => ButtonNegative;

    public MessageBoxEx SetPositiveButton(string text, Func<Task> callback)
    {
        _onPositive = callback;
        ButtonPositive.Content = text;
        ButtonPositive.Click += OnPositiveButtonClick;
        return this;
    }
    private async void OnPositiveButtonClick(object? sender, RoutedEventArgs e)
    {
        // Unhooking first stops a second click from running the callback again while it is still
        // being awaited.
        ButtonPositive.Click -= OnPositiveButtonClick;
        Result = DialogResult.Positive;

        await HandleCallbacksAsync();
        // Closes only after the callback finishes, so the ShowDialog caller resumes after the
        // callback's work is done.
        Close(true);
    }

    public MessageBoxEx SetNeutralButton(string text, Func<Task> callback)
    {
        _onNeutral = callback;
        // Only this setter makes the neutral button visible; the flag avoids setting visibility
        // again on repeat calls.
        if (_neutralVisible == false)
        {
            ButtonNeutral.IsVisible = true;
            _neutralVisible = true;
        }

        ButtonNeutral.Content = text;
        ButtonNeutral.Click += OnNeutralButtonClick;
        return this;
    }
    private async void OnNeutralButtonClick(object? sender, RoutedEventArgs e)
    {
        ButtonNeutral.Click -= OnNeutralButtonClick;
        Result = DialogResult.Neutral;

        await HandleCallbacksAsync();
        Close(true);
    }
    
    public MessageBoxEx SetNegativeButton(string text, Func<Task> callback)
    {
        _onNegative = callback;
        ButtonNegative.Content = text;
        ButtonNegative.Click += OnNegativeButtonClick;
        return this;
    }

    private async void OnNegativeButtonClick(object? sender, RoutedEventArgs e)
    {
        ButtonNegative.Click -= OnNegativeButtonClick;
        Result = DialogResult.Negative;

        await HandleCallbacksAsync();
        Close(true);
    }

    public void HideNegativeButton()
    {
        ButtonNegative.IsVisible = false;
    }

    /// <summary>
    /// Runs the callback that matches Result. When no choice was recorded, it falls back to
    /// Negative if that button is visible and otherwise to Positive, storing the fallback in Result
    /// before running its callback.
    /// </summary>
    private async Task HandleCallbacksAsync()
    {
        if (Result == DialogResult.None)
        {
            if (ButtonNegative.IsVisible)
            {
                Result = DialogResult.Negative;
                if(_onNegative != null) await _onNegative();
            }
            else
            {
                Result = DialogResult.Positive;
                if(_onPositive != null) await _onPositive();
            }
        }
        else if (Result == DialogResult.Positive)
        {
            if(_onPositive != null) await _onPositive();
        }
        else if (Result == DialogResult.Negative)
        {
            if(_onNegative != null) await _onNegative();
        }
        else if (Result == DialogResult.Neutral)
        {
            if(_onNeutral != null) await _onNeutral();
        }
    }
    
    /// <summary>
    /// Builds a box with OK and cancel buttons using caller-supplied labels, and returns once the
    /// window closes.
    /// </summary>
    public static async Task ShowDialog(Window window, string? title, string? message, string okText, string? cancelText, Func<Task> onOk, Func<Task>? onCancel = null)
    {
        MessageBoxEx messageBox = Create(title, message);
        messageBox.SetPositiveButton(okText, onOk);
        messageBox.SetNegativeButton(cancelText, onCancel);
        
        await messageBox.ShowDialog(window);
    }
    
    /// <summary>
    /// Same as above, but the button labels come from the localized strings S_OK and S_BACK.
    /// </summary>
    public static async Task ShowDialog(Window window, string? title, string? message, Func<Task> onOk, Func<Task> onCancel)
    {
        MessageBoxEx messageBox = Create(title, message);
        messageBox.SetPositiveButton(StringLoader.Get("S_OK"), onOk);
        messageBox.SetNegativeButton(StringLoader.Get("S_BACK"), onCancel);
        
        await messageBox.ShowDialog(window);
    }
}
