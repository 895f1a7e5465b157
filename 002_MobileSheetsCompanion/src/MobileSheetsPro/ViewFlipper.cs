/*
 * Lays each child out as a full-width page in a horizontal strip shifted by XOffset, so the child
 * at SelectedIndex fills the panel when XOffset is minus that index times the width. Changing
 * SelectedIndex runs a 125 ms eased animation on XOffset, and each XOffset change re-arranges the
 * children, which produces the slide. When the animation task ends, cleanup is posted to the UI
 * thread to optionally hide off-screen children and snap the offset. Size changes snap it as well.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Data;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// Panel that lays its children out side by side and slides between them
    /// when SelectedIndex changes. XOffset animates the swipe.
    /// </summary>
    public class ViewFlipper : Panel
    {
        public static readonly DirectProperty<ViewFlipper, double> XOffsetProperty =
            AvaloniaProperty.RegisterDirect<ViewFlipper, double>(
                nameof(XOffset),
                o => o.XOffset,
                (o, v) => o.XOffset = v,
                unsetValue: 0d,
                defaultBindingMode: BindingMode.TwoWay,
                enableDataValidation: true);

        private CancellationTokenSource? _cts;
        private double _xOffset;
        private Animation _anim;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _hideChildrenOffscreen = false;
        public bool HideChildrenOffscreen
        {
            get => _hideChildrenOffscreen;
            set => _hideChildrenOffscreen = value;
        }

        private int _selectedIndex = 0;
        private double _oldX = 0.0;
        /// <summary>
        /// Set around programmatic XOffset writes so that they do not each schedule their own
        /// arrange pass.
        /// </summary>
        private bool _ignoreXOffsetChanged = false;

        public double XOffset
        {
            get => _xOffset;
            set
            {
                if (value != _xOffset)
                {
                    SetAndRaise(XOffsetProperty, ref _xOffset, value);
                    XOffsetChanged(value);
                }
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (value == _selectedIndex)
                    return;
                // Out-of-range indexes are ignored, so an empty panel never slides.
                if (value >= Children.Count || value < 0)
                    return;
                _selectedIndex = value;

                // The incoming child is made visible before sliding so that it is drawn while it
                // moves into view.
                if (HideChildrenOffscreen)
                {
                    ((Control)Children[_selectedIndex]).IsVisible = true;
                }

                Slide(_selectedIndex);
            }
        }

        private void XOffsetChanged(double value)
        {
            if (!_ignoreXOffsetChanged)
            {
                InvalidateArrange();
            }
        }

        public ViewFlipper()
        {
            // A single keyframe whose setter value and key time are overwritten by Slide before
            // every run.
            _anim = new Animation
            {
                Duration = TimeSpan.FromMilliseconds(125),
                Easing = new CubicEaseOut(),
                Children =
                {
                    new KeyFrame
                    {
                        Setters =
                        {
                            new Avalonia.Styling.Setter(XOffsetProperty, 0),
                        },
                        KeyTime = TimeSpan.FromSeconds(0),
                    }
                }
            };

            SizeChanged += OnSizeChanged;
            Loaded += OnLoaded;
            ClipToBounds = true;
        }

        private void OnLoaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Unsubscribes so this runs only on the first load; children from index 1 onward are
            // clipped.
            Loaded -= OnLoaded;
            for (int i = 1; i < Children.Count; i++)
            {
                ((Control)Children[i]).ClipToBounds = true;
            }
        }

        private void OnAnimationDone(Task _)
        {
            // The continuation may run off the UI thread, and it runs whether the animation
            // completed or was cancelled, so the cleanup is posted to the dispatcher.
            Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(FinalTasks);
        }

        private void OnSizeChanged(object? sender, SizeChangedEventArgs? e)
        {
            // Snaps to the resting offset, for example index 2 at width 400 gives -800, without a
            // separate arrange request; one is made below instead.
            _ignoreXOffsetChanged = true;
            _cts?.Cancel();
            _cts = null;
            XOffset = -_selectedIndex * Bounds.Width;
            _ignoreXOffsetChanged = false;

            InvalidateArrange();
        }

        protected void Slide(int index)
        {
            var startX = XOffset;

            _ignoreXOffsetChanged = true;
            // Stops any earlier slide so that only one animation writes XOffset; the new slide
            // starts from wherever the strip currently sits.
            _cts?.Cancel();
            XOffset = startX;
            _ignoreXOffsetChanged = false;

            // Retargets the keyframe to the destination offset and places it at the end of the 125
            // ms duration.
            _oldX = -index * Bounds.Width;
            ((Avalonia.Styling.Setter)_anim.Children[0].Setters[0]).Value = _oldX;
            _anim.Children[0].KeyTime = TimeSpan.FromMilliseconds(125);

            _cts = new CancellationTokenSource();
            _anim.RunAsync(this, _cts.Token).ContinueWith(OnAnimationDone);
        }

        protected override Size MeasureOverride(Size available)
        {
            foreach (var child in Children)
            {
                ((Control)child).Measure(available);
            }
            // Claims all available space, measuring each child against the full size because each
            // one fills the panel in turn.
            return available;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_selectedIndex < 0 || _selectedIndex >= Children.Count)
                return finalSize;

            var xOffset = XOffset;
            for (int i = 0; i < Children.Count; i++)
            {
                // At width 400 and offset -400, child 0 sits at -400, child 1 at 0 and child 2 at
                // 400.
                var x = i * Bounds.Width + xOffset;
                Control child = (Control)Children[i];
                child.Arrange(new Rect(new Avalonia.Point(x, 0), finalSize));
            }
            return finalSize;
        }

        private void FinalTasks()
        {
            if (HideChildrenOffscreen)
            {
                for (int i = 0; i < Children.Count; i++)
                {
                    if (i != _selectedIndex)
                    {
                        ((Control)Children[i]).IsVisible = false;
                    }
                }
            }

            // Reuses the size handler to place XOffset exactly on the selected page once the
            // animation ends.
            OnSizeChanged(null, null);
        }
    }
}
