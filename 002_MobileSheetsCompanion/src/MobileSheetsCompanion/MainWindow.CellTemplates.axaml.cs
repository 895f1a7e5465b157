/*
 * Builds parts of the main window's UI in code: a label cell, two icon data templates and a
 * control theme for data grid column headers. The label cell takes its text, font size, alignment
 * and flow direction from bindings on its data context. Each icon template ignores its data item
 * and builds the same filled vector path, registered by name in the template's name scope. The
 * theme applies shared header settings through dynamic resources, sets the header template, and
 * adds nested styles that act on named elements inside that template according to sort classes on
 * the header. Only the theme builder is an instance method, because it looks resources up from
 * this window.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace MobileSheetsCompanion;

public partial class MainWindow : UserControl, MobileSheetsPro.TaskProgress.TaskManager, MobileSheetsPro.DatabaseManager.ProgressListener, MobileSheetsPro.FilterManager.FilterListener, FileImporter.FileImportListener, SongFileRequester
{
    /// <summary>
    /// Returns a new cell tree per call, a grid holding one text block, so each caller gets its own
    /// controls rather than a shared instance.
    /// </summary>
    private static Control BuildLabelCell()
    {
        // Stretching in both directions lets the grid's background fill the whole area the parent
        // gives the cell, not just the space the text needs. The brush value is ARGB, and its
        // leading FF makes it fully opaque.
        var grid = new Grid
        {
            Background = new ImmutableSolidColorBrush(0xFF555555),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        var label = new TextBlock();
        grid.Children.Add(label);
        // These bindings have no explicit source, so they resolve against the data context the
        // cell inherits. That object needs properties named FontSize, Text, TextAlignment and
        // FlowDirection for the label to pick them up.
        label.Bind(TextBlock.FontSizeProperty, new Binding("FontSize"));
        // The foreground is fixed here rather than bound or taken from a dynamic resource, so it
        // stays the same whatever the data or theme resources hold.
        label.Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF);
        label.Bind(TextBlock.TextProperty, new Binding("Text"));
        // Thickness takes left, top, right and bottom in that order. This gives 5 units of space
        // on each side and 1 above and below the text.
        label.Padding = new Thickness(5, 1, 5, 1);
        label.HorizontalAlignment = HorizontalAlignment.Stretch;
        label.VerticalAlignment = VerticalAlignment.Stretch;
        label.FontWeight = FontWeight.SemiBold;
        label.Bind(TextBlock.TextAlignmentProperty, new Binding("TextAlignment"));
        // Binding FlowDirection on the label alone lets each data item choose right-to-left layout
        // for this text without affecting the grid around it.
        label.Bind(Visual.FlowDirectionProperty, new Binding("FlowDirection"));

        return grid;
    }

    /// <summary>
    /// The data argument is discarded. Every item this template is applied to gets an identical
    /// icon, built fresh through BuildTrendUpIcon, with the name scope that Avalonia supplies for
    /// that template instance.
    /// </summary>
    private static IDataTemplate CreateTrendUpTemplate()
    {
        return new FuncDataTemplate<object>((_, scope) => BuildTrendUpIcon(scope));
    }

    private static Control BuildTrendUpIcon(INameScope scope)
    {
        // In a DockPanel, children dock left by default and the last child fills what remains. The
        // text block therefore sits at the left, and the path, added second, takes the rest of the
        // panel.
        var panel = new DockPanel();
        panel.Children.Add(new TextBlock { HorizontalAlignment = HorizontalAlignment.Center });

        var icon = new Path();
        panel.Children.Add(icon);
        // Setting Name alone does not place a code-built control in the template's name scope. The
        // Register call below is what lets lookups by this name inside the template find the path.
        icon.Name = "FontIconTrend_Up";
        scope.Register("FontIconTrend_Up", icon);
        icon.StrokeThickness = 1;
        // The shape is drawn with this fill. Its value is opaque ARGB, like the label cell's
        // brushes.
        icon.Fill = new ImmutableSolidColorBrush(0xFF808080);
        // Geometry.Parse reads the string as path markup in the SVG-style mini-language. Because
        // the call sits inside the builder, the string is parsed again each time an icon is built.
        icon.Data = Geometry.Parse("M7.2 4.8600002L8.9 4.8600002L8.8500004 13.61Q8.7600005 15.45 7.5600004 16.875Q6.3600006 18.3 4.7900004 19.05Q3.86 19.490002 2.9800003 19.665Q2.1 19.84 0.98 19.65L0.96 19.65L0.65 18Q1.12 18.1 1.565 18.065Q2.01 18.03 2.5500002 17.7Q3.42 17.23 3.985 16.415Q4.5500002 15.600001 4.7000003 14.450001Q4.8200006 12.93 4.8200006 11.665Q4.8200006 10.400001 4.9100003 8.865Q4.9800005 7.2 6.4600005 6.145Q7.1 5.66 8 5.225Q8.900001 4.79 10 4.5Q12.7400005 3.8000002 15.480001 4.35Q16.930002 4.64 18.225002 5.24Q19.520002 5.84 20.417002 6.84Q21.52 8.01 21.892502 9.5475Q22.265001 11.085 21.650002 12.550001Q21.040001 14.01 19.5 14.990001Q18.440002 15.68 17.3725 15.655Q16.305 15.630001 15.3600006 15.080001Q13.9600005 14.260001 12.5 14.600001Q14.180001 15.660001 16.040003 15.51Q17.9 15.360001 19.100002 13.810001Q19.6 13.120001 19.764999 12.2925Q19.93 11.465 19.700002 10.565Q19.49 9.74 18.900002 9.135Q18.310001 8.53 17.357502 8.085Q16.405003 7.6400003 15.137502 7.375Q12.120003 6.76 9.2875 7.745Q8.920001 7.8600006 8.5400505 8.055Q8.16 8.25 7.52 8.75Q5.4900002 10.28 6.2100005 13.9600525Q6.6000004 15.9600525 7.9500003 17.0350525Q9.3 18.1100525 11 17.8600525Q11.9 17.730053 12.6150 17.3675525Q13.330001 17.005053 13.95 16.335001L15.05 17.620003Q14.240001 18.580002 13.260001 19.095004Q12.280001 19.620003 11.165001 19.780004Q9.250001 20.060003 7.6750007 19.105002Q6.1000004 18.150002 5.2050004 16.270002Q4.31 14.390001 4.4399996 12.180001Q4.7200003 9.180001 7.160001 7.4350004Q7.2 6.9950004 7.2 6.4700003L7.2 4.8600006ZM19.732 15.842Q20.192 15.130001 20.238 14.257C20.284 13.384 19.974 12.553 19.412 11.916Q18.768 11.181 17.7735 10.7085Q16.779 10.236 15.5105 9.9569998Q12.636 9.322999 9.947501 10.2145Q9.6125 10.3215 9.243 10.492C8.8735 10.663 8.4315 10.894999 7.8425 11.284C6.1724997 12.4 6.506625 14.6145 7.8800004 15.3100001Q7.9900003 15.3650001 8.1575 15.422001Q8.325 15.479001 8.509999 15.495Q8.670001 15.509001 8.82 15.489Q8.97 15.469 9.110001 15.421Q9.34 15.343 9.565001 15.225Q9.790001 15.107 10.000001 14.958Q10.420002 14.660001 10.755001 14.27Q11.090002 13.88 11.280001 13.45Q11.46 13.040001 11.46 12.6200005Q11.460001 12.200001 11.280001 11.790001Q11.170001 11.520001 11.015001 11.289001Q10.860001 11.058 10.675 10.880001Q10.35 10.552001 9.957501 10.355501Q9.565 10.159001 9.005 10.200001L9.005 10.200001Q8.614999 10.230001 8.25 10.386001Q7.980001 10.501 7.740001 10.674001Q7.500001 10.847 7.30 11.071L6.17 9.942Q6.9500003 9.030001 8.17 8.830001Q9.39 8.630001 10.39 9.190001Q11.550001 9.780001 12.220002 10.860001Q12.460002 11.210001 12.640002 11.655001Q12.820001 12.100001 12.890002 12.655001Q12.980003 13.284001 12.800002 13.860001Q12.620002 14.436001 12.240002 14.891001Q11.910001 15.278001 11.505001 15.590501Q11.1 15.903001 10.6350025 16.101002Q10.170001 16.301 9.6600 16.350002L9.660001 16.350002Q9.106999 16.402002 8.670001 16.273002Q8.233 16.144001 7.8075004 15.843Q7.6100006 16.062 7.4100003 16.22Q7.2100005 16.379 6.99 16.463L5.7749996 15.563Q6.4749999 14.2755175 7.914 14.154234Q9.353 14.032952 10.524999 15.063445Q10.86 15.358 11.11 15.665L12.850001 15.193Q13.48 14.548 13.713 13.632L16.430002 15.571Q16.832003 14.994332 17.086002 14.401001Q17.390003 13.691667 17.903 13.328667Q18.415 12.965336 19.247 12.741001Q18.970001 12.372668 18.781 12.127668L19.732 15.842Q19.732 15.842 19.732 15.842Z");

        return panel;
    }

    /// <summary>
    /// This mirrors CreateTrendUpTemplate. The data item is ignored, and each application builds a
    /// new tree through BuildTrendDownIcon.
    /// </summary>
    private static IDataTemplate CreateTrendDownTemplate()
    {
        return new FuncDataTemplate<object>((_, scope) => BuildTrendDownIcon(scope));
    }

    /// <summary>
    /// This is built the same way as BuildTrendUpIcon: a left-docked text block, then a filling
    /// path. Only the registered name and the path data differ.
    /// </summary>
    private static Control BuildTrendDownIcon(INameScope scope)
    {
        var panel = new DockPanel();
        panel.Children.Add(new TextBlock { HorizontalAlignment = HorizontalAlignment.Center });

        var icon = new Path();
        panel.Children.Add(icon);
        // The name is both set and registered in the scope, for the same reason as in the upward
        // icon. Without the Register call, name lookups inside the template would not find this
        // path.
        icon.Name = "FontIconTrend_Down";
        scope.Register("FontIconTrend_Down", icon);
        icon.StrokeThickness = 1;
        icon.Fill = new ImmutableSolidColorBrush(0xFF808080);
        icon.Data = Geometry.Parse("M15.071 18.683Q14.778 18.683 14.543 18.574Q14.308 18.465 14.032 18.247Q12.097999 18.481 10.587999 18.012Q9.077999 17.543 7.9429984 16.657Q6.646999 15.686 5.9229984 14.251Q5.198998 12.816 5.0929985 11.084Q5.0649986 9.099 6.778999 7.8530035Q7.3529987 7.397003 8.187999 6.904004Q9.022999 6.411004 10.042999 6.045004Q10.064999 5.9070034 10.078999 5.706004Q10.091999 5.5050035 10.085999 5.289004Q10.071999 5.0130033 9.958999 4.78V4.78H12.257999Q12.237999 5.2300034 12.319999 5.7790036Q12.401999 6.3280034 12.565999 6.788004Q12.657999 7.0150037 12.678999 6.975004Q12.699999 6.9360037 12.680999 6.658004V6.658004Q12.499999 3.9720035 13.121999 2.8030033Q13.765999 1.5930035 14.828999 1.0060035Q15.891 0.41900352 17.152 0.38500352Q17.870001 0.35900352 18.496002 0.45800352Q19.122002 0.55600345 19.635002 0.877003Q19.940003 1.0680035 20.119001 1.3160034Q20.298 1.5630035 20.389 1.8220034Q20.538 2.244004 20.599 2.7070036Q20.66 3.1710036 20.618 3.5590037L18.691 3.5590037Q18.759 3.4270036 18.796 3.231004Q18.833 3.0340037 18.816 2.7910035Q18.774 2.1670034 18.598 2.0640035Q18.421999 1.9610035 17.796 2.0110035Q17.512 2.0330036 17.255001 2.2210035Q16.998001 2.4090037 16.835 2.7500036Q16.572001 3.2980036 16.522 4.2440042Q16.497 4.757004 16.590939 5.423004Q16.684877 6.089004 16.948877 6.532004Q17.069876 6.7350035 17.343878 6.7600036Q17.427876 6.769004 17.527878 6.764004Q17.587879 6.761004 17.653877 6.749004Q17.719877 6.7370036 17.778877 6.7130036Q19.343878 6.473 21.305878 7.728003Q23.267878 8.983002 23.985878 11.010003Q24.703878 13.037004 23.898878 14.955004Q23.093878 16.873005 21.329878 18.003004Q20.909878 18.264004 20.465878 18.435005Q20.021879 18.606004 19.551878 18.668004Q18.518877 18.803005 17.620878 18.517005Q16.722877 18.231003 16.065878 17.595001Q15.450878 18.117001 14.898878 18.420002Q14.346878 18.723002 13.692878 18.682003L13.692878 18.682003Q14.400878 17.401003 14.289878 16.665005Q14.278878 16.554005 14.267878 16.438005Q14.243878 16.194005 14.221879 15.997005Q14.199879 15.800005 14.159878 15.775005Q14.117878 15.750005 14.101878 15.938005Q14.051879 16.531006 13.915879 16.928007Q13.762878 17.374006 13.496879 17.770006Q13.230879 18.166006 12.760878 18.405006Q12.147879 18.443006 11.579878 18.371006Q12.153878 18.776007 12.771879 18.717007Q13.389879 18.658007 13.909879 18.244007Q14.023879 18.159008 14.162879 18.011008Q14.301879 17.863007 14.441879 17.682007Q14.582879 17.500008 14.710879 17.288008Q14.838879 17.076008 14.931879 16.852009Q15.130879 16.368009 15.308879 15.862009Q15.351879 15.741009 15.396879 15.658009Q15.441879 15.574009 15.535879 15.528009Q15.666879 15.445009 15.912879 15.480009Q16.158878 15.515009 16.317879 15.937009Q16.464878 16.338009 16.570879 16.865009Q16.676878 17.392008 16.598879 17.979009Q16.804878 17.435009 17.111879 17.265009Q17.462879 17.100010 17.879879 17.125010Q18.430879 17.225010 19.008879 17.135010Q21.155878 16.870010 21.808878 15.163010Q22.123878 14.309011 21.951878 13.554011Q21.821878 12.976011 21.418879 12.473012Q21.015879 11.969011 20.472878 11.642012Q19.751879 11.148013 18.843878 10.875012Q17.102877 10.422012 15.351878 10.983012Q15.205877 11.033012 15.052877 11.145012Q14.899876 11.256012 14.682877 11.409011Q14.206879 11.847011 13.776878 11.689011Q13.346879 11.530011 13.114878 11.012011Q12.868878 10.457012 12.753878 9.758011Q12.638878 9.0590105 12.654878 8.314011L12.654877 8.314011Q12.281877 8.375007 11.914877 8.479007Q11.547877 8.583007 11.149877 8.851006Q10.564877 9.002005 10.041877 9.291005Q9.5999775 9.557005 9.2359775 9.801006Q8.1879778 10.404006 8.033978 11.722006Q8.032978 11.764006 8.032978 11.773006Q8.032978 11.780007 8.032978 11.786007L8.032978 11.786007Q8.162977 13.760008 9.410977 15.352009Q10.658977 16.944009 14.357977 16.944009Q14.766976 16.944009 15.225976 16.924009Q15.684976 16.904009 16.154976 16.864009L16.565976 18.500011Q16.005976 18.599012 15.446976 18.653011Q14.887976 18.707012 14.364976 18.696011Q14.473976 18.677011 14.584976 18.683009Q14.695976 18.689009 14.812976 18.689011L15.071977 18.689011ZM16.010976 13.336007Q14.465976 13.396007 13.100976 13.393007Q11.735976 13.389008 10.569976 13.107007Q9.307975 12.907008 8.402975 12.011008Q7.497975 11.114007 7.350975 9.792007L8.976975 9.634007Q8.950975 10.410007 9.185976 11.196008Q9.420975 11.982007 10.2319765 12.587008Q11.255977 13.272009 12.617977 13.306009Q13.979976 13.341009 15.563977 13.299009L16.010976 13.336007ZM7.6799746 7.047004Q8.098975 6.874003 8.588975 6.617004Q9.078975 6.3600035 9.588975 6.0740037Q10.618975 5.5020037 11.277975 5.0900035Q11.508975 4.6330037 11.668975 4.3810034Q11.820976 4.1510034 12.087976 3.9740033Q12.354975 3.7970033 12.645976 3.7510033Q12.657976 3.7030032 12.672976 3.6280031Q12.687976 3.5530031 12.691977 3.4880033Q12.697977 3.3860033 12.683976 3.2490034Q12.669977 3.1120036 12.632976 3.0330036Q12.570976 2.9030035 12.514976 2.8480036Q12.458975 2.7930036 12.354976 2.7680035Q11.745976 2.8810036 11.320976 3.203004Q10.895976 3.525004 10.557976 4.001004Q9.403976 5.155004 8.609974 5.739004Q7.814974 6.3240037 7.505974 6.459004Z");

        return panel;
    }

    /// <summary>
    /// This method has to run on an instance because FindResource searches this window's resource
    /// tree. Those two lookups happen once, when the theme is built, so the path data they supply
    /// stays fixed even if the resources change later. Setters that use DynamicResourceExtension,
    /// by contrast, follow changes to their keys.
    /// </summary>
    private ControlTheme CreateColumnHeaderTheme()
    {
        // The theme applies only to DataGridColumnHeader controls. Its colors come from resource
        // keys through dynamic resources, so a change to a key restyles every header that uses the
        // theme. Padding is 12 on the left only. The font size and minimum height are doubles, to
        // match the types of those properties. The template comes from
        // GroupControl.BuildColumnHeaderTemplate, and the nested styles below can only match
        // elements that this template creates with the names they select.
        return new ControlTheme(typeof(DataGridColumnHeader))
        {
            Setters =
            {
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ColorForeground1")),
                new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ColorBackground1")),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                new Setter(DataGridColumnHeader.SeparatorBrushProperty, new DynamicResourceExtension("ColorBorder3")),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 0, 0, 0)),
                new Setter(TemplatedControl.FontSizeProperty, 12d),
                new Setter(Layoutable.MinHeightProperty, 32d),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<DataGridColumnHeader>(GroupControl.BuildColumnHeaderTemplate))
            },
            Children =
            {
                new Style(x => x.Nesting().Class("ActiveSortAscending").Template().OfType<Grid>().Name("SortIconControlTrendUp"))
                {
                    // Each nested selector begins with Nesting(), so it applies to a header using
                    // this theme that carries the given class. Template() then moves into that
                    // header's template, where OfType and Name pick one element, such as the grid
                    // named SortIconControlTrendUp. The InactiveSortAscending style has no
                    // Template() step, so it halves the opacity of the whole header. The two path
                    // styles both select SortIconPathTrendUp and set different Data from the
                    // resources looked up above. If a header carried both ActiveSortAscending and
                    // ActiveSortDescending, both styles would match and Avalonia's style
                    // precedence would decide which Data applies.
                    Setters =
                    {
                        new Setter(Visual.IsVisibleProperty, true)
                    }
                },
                new Style(x => x.Nesting().Class("ActiveSortDescending").Template().OfType<Grid>().Name("SortIconControlTrendDown"))
                {
                    Setters =
                    {
                        new Setter(Panel.BackgroundProperty, new DynamicResourceExtension("ColorForeground1"))
                    }
                },
                new Style(x => x.Nesting().Class("InactiveSortNotAscending").Template().OfType<Grid>().Name("SortIconControlTrendDown"))
                {
                    Setters =
                    {
                        new Setter(Panel.BackgroundProperty, new DynamicResourceExtension("ColorForeground3"))
                    }
                },
                new Style(x => x.Nesting().Class("InactiveSortAscending"))
                {
                    Setters =
                    {
                        new Setter(Visual.OpacityProperty, 0.5)
                    }
                },
                new Style(x => x.Nesting().Class("ActiveSortAscending").Template().OfType<Path>().Name("SortIconPathTrendUp"))
                {
                    Setters =
                    {
                        new Setter(Visual.IsVisibleProperty, true),
                        new Setter(Path.DataProperty, this.FindResource("FontIconTrend_Up"))
                    }
                },
                new Style(x => x.Nesting().Class("ActiveSortDescending").Template().OfType<Path>().Name("SortIconPathTrendUp"))
                {
                    Setters =
                    {
                        new Setter(Visual.IsVisibleProperty, true),
                        new Setter(Path.DataProperty, this.FindResource("FontIconTrend_Down"))
                    }
                }
            }
        };
    }
}
