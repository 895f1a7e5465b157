// Stand-in for Material.Avalonia's Card and RippleEffect (not served): content controls with Fluent's ContentControl look; RippleEffect keeps its RippleFill without the ripple animation.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Material.Styles.Controls
{
    public class Card : ContentControl
    {
        protected override Type StyleKeyOverride => typeof(ContentControl);
    }
}

namespace Material.Ripple
{
    public class RippleEffect : ContentControl
    {
        public static readonly StyledProperty<IBrush?> RippleFillProperty =
            AvaloniaProperty.Register<RippleEffect, IBrush?>(nameof(RippleFill));

        public IBrush? RippleFill
        {
            get => GetValue(RippleFillProperty);
            set => SetValue(RippleFillProperty, value);
        }

        protected override Type StyleKeyOverride => typeof(ContentControl);
    }
}
