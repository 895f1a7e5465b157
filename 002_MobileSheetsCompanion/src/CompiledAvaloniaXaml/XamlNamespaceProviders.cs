/*
 * Builds the style set for the rating control and the Path shapes it draws, filling a
 * caller-supplied Styles collection in the order Avalonia applies them. PopulateStyles creates one
 * XamlContext and passes it to every deferred factory, converter and binding extension as their
 * service provider, so the same context serves the whole build. Each object handed to ddw is later
 * matched by a b() call once its children are set, so these calls nest like the object tree.
 * CreateStyles is the entry point that makes a fresh collection and fills it.
 */
namespace CompiledAvaloniaXaml {
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class XamlNamespaceProviders {
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static unsafe void PopulateStyles(global::System.IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles) {
            // The context wraps the caller's service provider, so lookups done while building
            // these styles can reach both.
            global::XamlContext<global::Avalonia.Styling.Styles> context = new global::XamlContext<global::Avalonia.Styling.Styles>(serviceProvider, new object[] { (object)ResourceRoot.dkf }, global::StringLookup.a(179035));
            context.ddu = styles;
            context.ddv = styles;
            // Registering the root first means every later ddw/b pair nests inside it; the final
            // b() near the end closes this one.
            context.ddw(styles);

            global::Avalonia.Styling.Style ratingStyle = new global::Avalonia.Styling.Style();
            context.ddw(ratingStyle);
            // A null parent selector makes this match any RatingControl, whatever its position in
            // the tree.
            ratingStyle.Selector = global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)null, typeof(global::MobileSheetsPro.RatingControl));
            ((global::Avalonia.Controls.ResourceDictionary)ratingStyle.Resources).AddDeferred((object)global::StringLookup.a(179044), global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate*<global::System.IServiceProvider, object>)(&TemplateFactories.a), (global::System.IServiceProvider)context));

            global::Avalonia.Styling.Setter templateSetter = new global::Avalonia.Styling.Setter();
            context.ddw(templateSetter);
            templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            global::Avalonia.Markup.Xaml.Templates.ControlTemplate template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.ddw(template);
            // The template content is deferred: TemplateFactories.c builds a fresh control tree
            // each time the template is applied, so controls are not shared between RatingControl
            // instances.
            template.Content = (object)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&TemplateFactories.c), (global::System.IServiceProvider)context);
            // These three b() calls close template, templateSetter and ratingStyle in that order,
            // mirroring their ddw calls before each is attached to its parent.
            context.b();
            templateSetter.Value = template;
            context.b();
            ratingStyle.Add(templateSetter);
            context.b();
            styles.Add(ratingStyle);

            // Matches only Path elements that carry this class; other Paths are left alone.
            global::Avalonia.Styling.Style starStyle = new global::Avalonia.Styling.Style() { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)null, typeof(global::Avalonia.Controls.Shapes.Path)), global::StringLookup.a(178954)) };
            // The geometry is parsed once here and the same Geometry object becomes the setter
            // value for every matching Path.
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Path.DataProperty, Value = global::Avalonia.Media.Geometry.Parse(global::StringLookup.a(178949)) });
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 26d });
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 26d });
            // With 26 by 26 plus a margin of 5 on each side, each shape takes a 36 by 36 layout
            // slot.
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new global::Avalonia.Thickness(5d, 5d, 5d, 5d) });
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.FillProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4294967295u) });
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4286611584u) });
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.StrokeThicknessProperty, Value = 2d });
            // Uniform stretch scales the parsed geometry to fit the 26 by 26 box while keeping its
            // aspect ratio.
            starStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.StretchProperty, Value = global::Avalonia.Media.Stretch.Uniform });
            styles.Add(starStyle);

            // Added after the base shape style, so where both match a Path, its Fill and Stroke
            // override the earlier ones.
            global::Avalonia.Styling.Style selectedStarStyle = new global::Avalonia.Styling.Style() { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)null, typeof(global::Avalonia.Controls.Shapes.Path)), global::StringLookup.a(177218)) };
            // Fill and Stroke use the same brush value, so the outline blends into the fill in
            // this state.
            selectedStarStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.FillProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4279858898u) });
            selectedStarStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4279858898u) });
            styles.Add(selectedStarStyle);

            global::Avalonia.Styling.Style hoverStarStyle = new global::Avalonia.Styling.Style();
            context.ddw(hoverStarStyle);
            // Two chained Class selectors mean a Path must carry both classes, the shared shape
            // class and a second one, for this style to match.
            hoverStarStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType((global::Avalonia.Styling.Selector)null, typeof(global::Avalonia.Controls.Shapes.Path)), global::StringLookup.a(178954)), global::StringLookup.a(177273));

            global::Avalonia.Styling.Setter transformSetter = new global::Avalonia.Styling.Setter();
            context.ddw(transformSetter);
            transformSetter.Property = global::Avalonia.Visual.RenderTransformProperty;
            // Parsing with the invariant culture keeps number separators in the transform string
            // from depending on the user's locale.
            transformSetter.Value = (global::Avalonia.Media.ITransform)new global::Avalonia.Media.TransformConverter().ConvertFrom((global::System.ComponentModel.ITypeDescriptorContext)context, global::System.Globalization.CultureInfo.InvariantCulture, (object)global::StringLookup.a(177260));
            context.b();
            hoverStarStyle.Add(transformSetter);
            hoverStarStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.FillProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4280191205u) });
            hoverStarStyle.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Shapes.Shape.StrokeProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(4280191205u) });

            global::Avalonia.Styling.Setter tagSetter = new global::Avalonia.Styling.Setter();
            context.ddw(tagSetter);
            tagSetter.Property = global::Avalonia.Controls.Control.TagProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension tagBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension();
            // The path is set on the context only for the ProvideValue call and cleared to null
            // right after, so it does not carry over to later steps.
            context.i = global::BindingPaths.n();
            global::Avalonia.Data.Binding binding = tagBinding.ProvideValue((global::System.IServiceProvider)context);
            context.i = null;
            tagSetter.Value = binding;
            context.b();
            hoverStarStyle.Add(tagSetter);
            context.b();
            styles.Add(hoverStarStyle);
            context.b();

            // The name scope is attached only when the collection is a StyledElement; Complete on
            // the next line runs either way.
            if ((object)styles is global::Avalonia.StyledElement styledElement)
                global::Avalonia.Controls.NameScope.SetNameScope(styledElement, context.k);
            context.k.Complete();
        }
        /// <summary>
        /// Separating creation from population lets PopulateStyles also fill a Styles instance the
        /// caller already owns.
        /// </summary>
        public static global::Avalonia.Styling.Styles CreateStyles(global::System.IServiceProvider serviceProvider) {            var rootInstance = new global::Avalonia.Styling.Styles();PopulateStyles(serviceProvider, rootInstance);return rootInstance;}
    }
}
