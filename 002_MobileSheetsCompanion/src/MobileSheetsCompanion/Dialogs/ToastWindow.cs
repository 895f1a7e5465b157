/*
 * Shows a short message in its own window, placed relative to the owner window, and fades it out
 * after a delay. The four-argument constructor stores the text, the delay and the two alignments,
 * then subscribes OnLoaded. OnLoaded sizes the window to its content and positions it. It then
 * runs a 500 ms opacity fade on the border and closes the window when the fade finishes. Under the
 * dark theme, the constructor replaces the border's background with a fixed colour.
 */
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using System;
using System.Threading.Tasks;

namespace MobileSheetsCompanion.Dialogs;

public partial class ToastWindow : Window
{
    /// <summary>
    /// Milliseconds the message stays fully visible before the fade starts.
    /// </summary>
    int duration = 0;
    HorizontalAlignment horzAlign;
    VerticalAlignment vertAlign;
    Animation animation;

    public ToastWindow()
    {
        InitializeComponent();
    }

    private void OnLoaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        // Measuring with unlimited space makes layout report natural sizes; the window then copies
        // the border's desired size.
        this.MessageText.Measure(new Avalonia.Size(Double.PositiveInfinity, Double.PositiveInfinity));

        this.Width = this.ContentBorder.DesiredSize.Width;
        this.Height = this.ContentBorder.DesiredSize.Height;
        this.ContentBorder.Height = this.Height;

        // Only the width is capped at 428; the height was taken before the cap and is not
        // recomputed.
        if (this.Width > 428)
        {
            this.Width = 428;
        }


        // Without an owner Window, the position is left unchanged; an alignment outside the listed
        // cases leaves that coordinate at 0.
        Window owner = this.Owner as Window;
        if (owner != null)
        {
            int currLeft = 0;
            int currTop = 0;
                
            if (horzAlign == HorizontalAlignment.Right)
            {
                // Example: owner X 100, owner width 800, toast width 300 gives 100 + 800 - 300 +
                // 150 = 750.
                currLeft = (int)(owner.Position.X + owner.Bounds.Width - this.Width) + 150;
            }
            else if (horzAlign == HorizontalAlignment.Center)
            {
                currLeft = (int)(owner.Position.X + (owner.Bounds.Width - this.Width) / 2 + 75);
            }
            else if (horzAlign == HorizontalAlignment.Left)
            {
                currLeft = owner.Position.X;
            }

            if (vertAlign == VerticalAlignment.Top)
            {
                currTop = owner.Position.Y;
            }
            else if (vertAlign == VerticalAlignment.Center)
            {
                currTop = (int)(owner.Position.Y + (owner.Bounds.Height - this.Height) / 2 + 75);
            }
            else if (vertAlign == VerticalAlignment.Bottom)
            {
                currTop = (int)(owner.Position.Y + owner.Bounds.Height - this.Height) + 150;
            }

            this.Position = new Avalonia.PixelPoint(currLeft, currTop);
        }


        // Unsubscribing keeps the sizing and the animation from running again on a later Loaded
        // event.
        this.Loaded -= OnLoaded;
        this.Opacity = 1;

        ToastWindow window = this;
        // Opacity goes from 1.0 at the start to 0.0 at 100%, with cubic ease-out.
        window.animation = new Avalonia.Animation.Animation
        {
            Delay = TimeSpan.FromMilliseconds(this.duration),
            Duration = TimeSpan.FromMilliseconds(500),
            Easing = new CubicEaseOut(),
            Children =
            {
                new KeyFrame
                {
                    Setters = { new Setter { Property = OpacityProperty, Value = 1.0 } },
                    Cue = new Cue(0d)
                },
                new KeyFrame
                {
                        Setters = { new Setter { Property = OpacityProperty, Value = 0.0  } },
                        Cue = Avalonia.Animation.Cue.Parse("100%", null)
                }
            }
        };

        window.animation
            .RunAsync(this.ContentBorder, default)
            .ContinueWith(t =>
            {
                // The continuation may run off the UI thread, so Close is sent through the UI
                // dispatcher.
                Dispatcher.UIThread.Invoke(this.Close);
                return Task.CompletedTask;
            });
    }

    public ToastWindow(string text, int duration, HorizontalAlignment horzAlignment, VerticalAlignment vertAlignment)
    {
        InitializeComponent();

        this.MessageText.Text = text;
        this.duration = duration;
        this.horzAlign = horzAlignment;
        this.vertAlign = vertAlignment;

        this.Loaded += OnLoaded;

        if (Avalonia.Application.Current.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark)
        {
            this.ContentBorder.Background = new SolidColorBrush(MobileSheetsPro.Colors.ColorFromInt(MobileSheetsPro.CommonUtils.ToInt32Unchecked(0xFF1F1F1F)), 1);
        }
    }
}
