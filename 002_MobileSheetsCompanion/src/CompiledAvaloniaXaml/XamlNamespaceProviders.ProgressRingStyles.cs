/*
 * Builds the styles for the ProgressRing control and adds them to the given Styles collection. A
 * base style sets the ring's brushes, alignment, minimum size, clipping and a lazily built control
 * template. Six per-part ellipse styles and six per-part canvas styles attach looping animations,
 * each part's start delayed a little more than the one before. Three local helpers build the
 * selectors, animations and key frames that every per-part style shares. Two last styles show or
 * hide the first canvas according to the ring's class.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using MobileSheetsPro;

namespace CompiledAvaloniaXaml
{
    public partial class XamlNamespaceProviders
    {
        public static unsafe void Populate(IServiceProvider serviceProvider, Styles styles)
        {
            var ellipseStyle = new Style();
            // Matches any Ellipse that carries the progress_st_1 class, wherever it sits.
            ellipseStyle.Selector = Selectors.Class(Selectors.OfType(null, typeof(Ellipse)), "progress_st_1");
            ellipseStyle.Add(new Setter(Visual.OpacityProperty, 0d));
            // The binding path finds the nearest ProgressRing ancestor and reads its IsActive, so
            // these ellipses are visible only while that ring is active.
            var isActiveBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                .Ancestor(typeof(ProgressRing), 0)
                .Property(ProgressRing.IsActiveProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .Build());
            ellipseStyle.Add(new Setter(Visual.IsVisibleProperty, isActiveBinding.ProvideValue(serviceProvider)));
            ellipseStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            ellipseStyle.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top));
            styles.Add(ellipseStyle);

            var ringStyle = new Style();
            ringStyle.Selector = Selectors.OfType(null, typeof(ProgressRing));
            ringStyle.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
            ringStyle.Add(new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(4279858898u)));
            ringStyle.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
            ringStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            ringStyle.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            ringStyle.Add(new Setter(Layoutable.MinHeightProperty, 20d));
            ringStyle.Add(new Setter(Layoutable.MinWidthProperty, 20d));
            ringStyle.Add(new Setter(Visual.ClipToBoundsProperty, true));
            var template = new ControlTemplate();
            // The template's content is not built here: a function pointer to the builder is
            // wrapped in a deferred factory and runs each time the template is applied, which is
            // why Populate is declared unsafe.
            template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                (nint)(delegate*<IServiceProvider, object>)&TemplateBuilders.BuildProgressRingTemplate, serviceProvider);
            ringStyle.Add(new Setter(TemplatedControl.TemplateProperty, template));
            styles.Add(ringStyle);

            // Start delays grow by 1,670,000 ticks (0.167 s) per part, so the six ellipses begin
            // one after another, the sixth at 0.835 s.
            AddEllipseStyle("PART_progressEllipse1", 0L);
            AddEllipseStyle("PART_progressEllipse2", 1670000L);
            AddEllipseStyle("PART_progressEllipse3", 3340000L);
            AddEllipseStyle("PART_progressEllipse4", 5010000L);
            AddEllipseStyle(StringLookup.Get(177406), 6680000L);
            AddEllipseStyle(StringLookup.Get(177403), 8350000L);

            // Each call passes eight angles, one for each key frame in AddCanvasStyle. The second
            // canvas uses the first canvas's angles minus 6 degrees (-110 becomes -116, 610
            // becomes 604).
            AddCanvasStyle("PART_progressCanvas1", 0L, false, -110d, 10d, 93d, 205d, 357d, 439d, 585d, 610d);
            AddCanvasStyle("PART_progressCanvas2", 1670000L, false, -116d, 4d, 87d, 199d, 351d, 433d, 579d, 604d);
            AddCanvasStyle("PART_progressCanvas3", 3340000L, true, -122d, -2d, 81d, 193d, 345d, 427d, 567d, 598d);
            AddCanvasStyle("PART_progressCanvas4", 5010000L, true, -128d, -8d, 75d, 187d, 339d, 421d, 567d, 592d);
            AddCanvasStyle("PART_progressCanvas5", 6680000L, true, -134d, -14d, 69d, 181d, 331d, 415d, 561d, 586d);
            AddCanvasStyle("PART_progressCanvas6", 8350000L, true, -140d, -20d, 63d, 175d, 325d, 409d, 555d, 580d);

            // Applies only to PART_progressCanvas1, and only when the ring has the progress_st_2
            // class.
            var hiddenCanvasStyle = CreatePartStyle("progress_st_2", typeof(Canvas), "PART_progressCanvas1");
            hiddenCanvasStyle.Add(new Setter(Visual.IsVisibleProperty, false));
            styles.Add(hiddenCanvasStyle);

            var shownCanvasStyle = CreatePartStyle("progress_st_3", typeof(Canvas), "PART_progressCanvas1");
            shownCanvasStyle.Add(new Setter(Visual.IsVisibleProperty, true));
            styles.Add(shownCanvasStyle);

            // Each ellipse is fully opaque from 1 ms to 3.21 s, fades to 0 by 3.22 s and stays at
            // 0 until 3.47 s. The 4.4 s duration has no key frames after that point.
            void AddEllipseStyle(string partName, long delayTicks)
            {
                var style = CreatePartStyle("progress_st_1_1", typeof(Ellipse), partName);
                var animation = CreateAnimation(delayTicks);
                AddKeyFrame(animation, 10000L, null, Visual.OpacityProperty, 1d);
                AddKeyFrame(animation, 32100000L, null, Visual.OpacityProperty, 1d);
                AddKeyFrame(animation, 32200000L, null, Visual.OpacityProperty, 0d);
                AddKeyFrame(animation, 34700000L, null, Visual.OpacityProperty, 0d);
                style.Animations.Add(animation);
                styles.Add(style);
            }

            // angles must hold at least eight values, or indexing angles[7] throws. When
            // setVisible is false, the part's visibility is left to the other styles.
            void AddCanvasStyle(string partName, long delayTicks, bool setVisible, params double[] angles)
            {
                var style = CreatePartStyle("progress_st_1_1", typeof(Canvas), partName);
                if (setVisible)
                    style.Add(new Setter(Visual.IsVisibleProperty, true));
                var animation = CreateAnimation(delayTicks);
                // Key frames with the "0.5,0,0.5,1" spline ease between angles, while frames given
                // null keep the default interpolation.
                AddKeyFrame(animation, 10000L, "0.5,0,0.5,1", RotateTransform.AngleProperty, angles[0]);
                AddKeyFrame(animation, 4330000L, "0.5,0,0.5,1", RotateTransform.AngleProperty, angles[1]);
                AddKeyFrame(animation, 12000000L, null, RotateTransform.AngleProperty, angles[2]);
                AddKeyFrame(animation, 16170000L, "0.5,0,0.5,1", RotateTransform.AngleProperty, angles[3]);
                AddKeyFrame(animation, 20170000L, "0.5,0,0.5,1", RotateTransform.AngleProperty, angles[4]);
                AddKeyFrame(animation, 27830000L, null, RotateTransform.AngleProperty, angles[5]);
                AddKeyFrame(animation, 32170000L, "0.5,0,0.5,1", RotateTransform.AngleProperty, angles[6]);
                AddKeyFrame(animation, 34700000L, null, RotateTransform.AngleProperty, angles[7]);
                style.Animations.Add(animation);
                styles.Add(style);
            }

            static Style CreatePartStyle(string ringClass, Type partType, string partName)
            {
                var style = new Style();
                // Builds a selector that matches a part of type partType named partName inside the
                // template of a ProgressRing that has the class ringClass.
                style.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.OfType(null, typeof(ProgressRing)), ringClass)), partType), partName);
                return style;
            }

            static Animation CreateAnimation(long delayTicks)
            {
                var animation = new Animation();
                // 44,000,000 ticks of 100 ns each give a 4.4 s cycle that repeats with no end.
                animation.Duration = TimeSpan.FromTicks(44000000L);
                animation.IterationCount = IterationCount.Parse("INFINITE");
                animation.Delay = TimeSpan.FromTicks(delayTicks);
                // With FillMode.None no animated value is held outside the active run. During its
                // delay a part shows its base style values, such as opacity 0 for ellipses.
                animation.FillMode = FillMode.None;
                return animation;
            }

            static void AddKeyFrame(Animation animation, long keyTimeTicks, string keySpline, AvaloniaProperty property, double value)
            {
                var keyFrame = new KeyFrame();
                keyFrame.KeyTime = TimeSpan.FromTicks(keyTimeTicks);
                if (keySpline != null)
                    keyFrame.KeySpline = KeySpline.Parse(keySpline, CultureInfo.InvariantCulture);
                keyFrame.Setters.Add(new Setter(property, value));
                animation.Children.Add(keyFrame);
            }
        }
    }
}
