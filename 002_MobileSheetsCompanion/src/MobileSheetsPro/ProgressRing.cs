/*
 * A templated control whose look comes entirely from a shared theme that the constructor assigns.
 * The template is an Arc sweeping 270 degrees, drawn in the Foreground brush, whose visibility is
 * bound to IsActive. An endless animation turns RotateTransform.Angle from 0 to 360. Clearing
 * IsActive hides the arc, but the control keeps its 20 by 20 minimum layout size.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace MobileSheetsPro
{
    /// <summary>
    /// A busy indicator: a turning arc in the Foreground colour, shown while IsActive.
    /// </summary>
    public class ProgressRing : TemplatedControl
    {
        /// <summary>
        /// Defaults to true, so a newly placed ring shows until IsActive is cleared.
        /// </summary>
        public static readonly StyledProperty<bool> IsActiveProperty =
            AvaloniaProperty.Register<ProgressRing, bool>(nameof(IsActive), true);

        public bool IsActive
        {
            get => GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// One static theme is shared by every ring. Hit testing is off so clicks reach the
        /// controls beneath, and the ring is centred in its slot.
        /// </summary>
        private static readonly ControlTheme DefaultTheme = new(typeof(ProgressRing))
        {
            Setters =
            {
                new Setter(ForegroundProperty, new SolidColorBrush(0xFF1976D2)),
                new Setter(IsHitTestVisibleProperty, false),
                new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Center),
                new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(MinWidthProperty, 20d),
                new Setter(MinHeightProperty, 20d),
                new Setter(TemplateProperty, new FuncControlTemplate<ProgressRing>((ring, _) => new Arc
                {
                    StartAngle = 0,
                    SweepAngle = 270,
                    StrokeThickness = 4,
                    [!Shape.StrokeProperty] = ring[!ForegroundProperty],
                    [!IsVisibleProperty] = ring[!IsActiveProperty],
                })),
            },
            Animations =
            {
                new Animation
                {
                    // The cues run from 0 to 1 across one second, taking the angle from 0 to 360:
                    // one full turn per second.
                    Duration = TimeSpan.FromSeconds(1),
                    IterationCount = IterationCount.Infinite,
                    Children =
                    {
                        new KeyFrame { Cue = new Cue(0d), Setters = { new Setter(RotateTransform.AngleProperty, 0d) } },
                        new KeyFrame { Cue = new Cue(1d), Setters = { new Setter(RotateTransform.AngleProperty, 360d) } },
                    },
                },
            },
        };

        public ProgressRing()
        {
            // Assigning Theme in code means setting a different Theme later replaces this one,
            // template and animation included.
            Theme = DefaultTheme;
        }
    }
}
