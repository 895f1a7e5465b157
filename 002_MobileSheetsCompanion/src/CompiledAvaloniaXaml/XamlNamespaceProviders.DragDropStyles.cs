/*
 * Builds Avalonia style collections in code that give tab controls, list boxes, canvases, items
 * controls and grids carrying certain style classes their item panels, stacking order and drag
 * behaviors, and give list boxes their adorners and drop targets. Each Apply method wraps the
 * target Styles in a XamlContext, appends Style objects whose selectors and setters are built
 * directly, and ends with local0.k.Complete(); each Create method only allocates a Styles and
 * fills it. Panels, adorners and behavior collections are passed as deferred templates, so the
 * factory methods in ControlFactories and AdornerTemplateFactories run when a template is
 * instantiated for a matched control. A nested provider maps XML namespace keys to CLR namespace
 * and assembly pairs, built once on first read.
 */
namespace CompiledAvaloniaXaml
{
    using global::System;
    using global::System.Collections.Generic;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Presenters;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Input;
    using global::Avalonia.Markup.Xaml.Templates;
    using global::Avalonia.Markup.Xaml.XamlIl.Runtime;
    using global::Avalonia.Styling;
    using global::Avalonia.Xaml.Interactivity;
    using NamespaceInfo = global::Avalonia.Markup.Xaml.XamlIl.Runtime.AvaloniaXamlIlXmlNamespaceInfo;

    public partial class XamlNamespaceProviders
    {
        /// <summary>
        /// Allocates an empty Styles, hands it to Populate together with the service provider and
        /// returns it; unlike CreateDefaultControlStyles, this path does not call
        /// ApplyControlStyles.
        /// </summary>
        public static Styles CreateControlStyles(IServiceProvider sp)
        {
            var build = new Styles();
            Populate(sp, build); return build;
        }

        /// <summary>
        /// Appends fifteen styles to obj: four groups of three (TabControl and ListBox, each under
        /// two class names), then one style each for Canvas, ItemsControl and Grid children. Within
        /// a group the host gets its ItemsPanel, its direct item children get ZIndex 0 and a
        /// behavior collection, and children carrying one further class get ZIndex 1.
        /// </summary>
        public static void ApplyControlStyles(IServiceProvider sp, Styles obj)
        {
            // The context gets the service provider, DefaultXmlNamespaceProvider.Instance as the
            // only object in its array, and a lookup string; obj is stored in both ddu and ddv
            // before any style is added.
            var local0 = new global::XamlContext<Styles>(sp, new object[] { DefaultXmlNamespaceProvider.Instance }, global::StringLookup.a(175818));
            local0.ddu = obj;
            local0.ddv = obj;

            // Selectors.Is matches TabControl or any subclass, and Class adds the style-class
            // requirement. Because ItemsPanel takes a template, each matched TabControl gets its
            // own horizontal StackPanel from CreateHorizontalStackPanel instead of sharing one
            // instance.
            var local1 = new Style { Selector = Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175781)) };
            local1.Add(new Setter { Property = ItemsControl.ItemsPanelProperty, Value = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ControlFactories.CreateHorizontalStackPanel, local0) } });
            obj.Add(local1);

            // Child restricts the match to TabItems that are direct children of such a TabControl,
            // all starting at ZIndex 0. Behaviors are given as a BehaviorCollectionTemplate so
            // each TabItem gets a fresh collection from CreateItemDragBehaviorCollection, since a
            // behavior collection is attached to one associated object at a time.
            var local2 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175781))), typeof(TabItem)) };
            local2.Add(new Setter { Property = Visual.ZIndexProperty, Value = 0 });
            local2.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateItemDragBehaviorCollection, local0) } });
            obj.Add(local2);

            // The same TabItems, when they also carry the extra class, get ZIndex 1 and so render
            // above siblings at 0 in the shared panel. This style is added after the ZIndex 0 one,
            // and Avalonia lets a later matching style win for the same property, so 1 applies
            // whenever both match.
            var local3 = new Style { Selector = Selectors.Class(Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175781))), typeof(TabItem)), global::StringLookup.a(175963)) };
            local3.Add(new Setter { Property = Visual.ZIndexProperty, Value = 1 });
            obj.Add(local3);

            // The second TabControl class swaps the StackPanel for a horizontal virtualizing
            // panel; the rest of this group mirrors the first one.
            var local4 = new Style { Selector = Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175954)) };
            local4.Add(new Setter { Property = ItemsControl.ItemsPanelProperty, Value = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ControlFactories.CreateHorizontalVirtualizingPanel, local0) } });
            obj.Add(local4);

            var local5 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175954))), typeof(TabItem)) };
            local5.Add(new Setter { Property = Visual.ZIndexProperty, Value = 0 });
            // Items under this class get their behaviors from CreateItemDragBehaviorWithThresholds
            // instead of CreateItemDragBehaviorCollection.
            local5.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateItemDragBehaviorWithThresholds, local0) } });
            obj.Add(local5);

            var local6 = new Style { Selector = Selectors.Class(Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(TabControl)), global::StringLookup.a(175954))), typeof(TabItem)), global::StringLookup.a(175963)) };
            local6.Add(new Setter { Property = Visual.ZIndexProperty, Value = 1 });
            obj.Add(local6);

            // The ListBox groups repeat the TabControl pattern vertically, with ListBoxItem as the
            // child type: a vertical StackPanel for the first class and a vertical virtualizing
            // panel for the second.
            var local7 = new Style { Selector = Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175781)) };
            local7.Add(new Setter { Property = ItemsControl.ItemsPanelProperty, Value = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ControlFactories.CreateVerticalStackPanel, local0) } });
            obj.Add(local7);

            var local8 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175781))), typeof(ListBoxItem)) };
            local8.Add(new Setter { Property = Visual.ZIndexProperty, Value = 0 });
            // Direct ListBoxItem children under the first class get their behaviors from
            // CreateVerticalItemDragBehaviors.
            local8.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateVerticalItemDragBehaviors, local0) } });
            obj.Add(local8);

            // Class-marked ListBoxItems are raised to ZIndex 1, added after the ZIndex 0 style so
            // this value takes precedence.
            var local9 = new Style { Selector = Selectors.Class(Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175781))), typeof(ListBoxItem)), global::StringLookup.a(175963)) };
            local9.Add(new Setter { Property = Visual.ZIndexProperty, Value = 1 });
            obj.Add(local9);

            var local10 = new Style { Selector = Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175954)) };
            local10.Add(new Setter { Property = ItemsControl.ItemsPanelProperty, Value = new ItemsPanelTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ControlFactories.CreateVerticalVirtualizingPanel, local0) } });
            obj.Add(local10);

            var local11 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175954))), typeof(ListBoxItem)) };
            local11.Add(new Setter { Property = Visual.ZIndexProperty, Value = 0 });
            // Items under the second ListBox class use CreateVerticalDragBehaviorWithThresholds.
            local11.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateVerticalDragBehaviorWithThresholds, local0) } });
            obj.Add(local11);

            var local12 = new Style { Selector = Selectors.Class(Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(ListBox)), global::StringLookup.a(175954))), typeof(ListBoxItem)), global::StringLookup.a(175963)) };
            local12.Add(new Setter { Property = Visual.ZIndexProperty, Value = 1 });
            obj.Add(local12);

            // For a Canvas with the first class, every direct child whose type is Control or a
            // subclass gets a behavior collection from CreateCanvasDragBehaviors; this style sets
            // no panel or ZIndex.
            var local13 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(Canvas)), global::StringLookup.a(175781))), typeof(Control)) };
            local13.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateCanvasDragBehaviors, local0) } });
            obj.Add(local13);

            // For an ItemsControl with the first class, the matched children are ContentPresenters
            // rather than all controls. Since Is also matches subclasses, a ListBox with that
            // class matches the host part too, but its ListBoxItem children are not
            // ContentPresenters and are left to the ListBox styles above.
            var local14 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(ItemsControl)), global::StringLookup.a(175781))), typeof(ContentPresenter)) };
            local14.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateCanvasDragBehaviorList, local0) } });
            obj.Add(local14);

            // Grid children follow the Canvas pattern, with behaviors from
            // CreateGridDragBehaviors.
            var local15 = new Style { Selector = Selectors.Is(Selectors.Child(Selectors.Class(Selectors.Is(null, typeof(Grid)), global::StringLookup.a(175781))), typeof(Control)) };
            local15.Add(new Setter { Property = Interaction.BehaviorsProperty, Value = new BehaviorCollectionTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(ControlFactories.CreateGridDragBehaviors, local0) } });
            obj.Add(local15);

            // Runs once, after all fifteen styles are in obj; the deferred templates above only
            // hold local0 and have built nothing at this point.
            local0.k.Complete();
        }

        /// <summary>
        /// Allocates a fresh Styles and fills it through ApplyControlStyles.
        /// </summary>
        public static Styles CreateDefaultControlStyles(IServiceProvider sp)
        {
            var build = new Styles();
            ApplyControlStyles(sp, build); return build;
        }

        /// <summary>
        /// Adds three styles whose selectors use OfType, which matches the exact type only, so
        /// ListBox or ListBoxItem subclasses do not match, and Descendant, which reaches items at
        /// any depth below the ListBox rather than only direct children. ddw is called on obj
        /// before any style is added.
        /// </summary>
        public static void ApplyDragDropStyles(IServiceProvider sp, Styles obj)
        {
            var local0 = new global::XamlContext<Styles>(sp, new object[] { DragDropResources.dix }, global::StringLookup.a(175996));
            local0.ddu = obj;
            local0.ddv = obj;
            local0.ddw(obj);

            // ListBoxItems with the marker class inside a ListBox with one class get an adorner
            // built by AdornerTemplateFactories.a; the deferred Template builds a separate adorner
            // control for each item.
            var local1 = new Style { Selector = Selectors.Class(Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(ListBox)), global::StringLookup.a(174861))), typeof(ListBoxItem)), global::StringLookup.a(174849)) };
            local1.Add(new Setter { Property = AdornerLayer.AdornerProperty, Value = new Template { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(AdornerTemplateFactories.a, local0) } });
            obj.Add(local1);

            // Same item class under a different ListBox class, with the adorner from
            // AdornerTemplateFactories.c instead.
            var local2 = new Style { Selector = Selectors.Class(Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(ListBox)), global::StringLookup.a(174904))), typeof(ListBoxItem)), global::StringLookup.a(174849)) };
            local2.Add(new Setter { Property = AdornerLayer.AdornerProperty, Value = new Template { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(AdornerTemplateFactories.c, local0) } });
            obj.Add(local2);

            // This style is built step by step rather than with initializers: ddw is called on the
            // style, setter and template before each is filled, and b is called after each of
            // those is attached to its parent and once more after the style enters obj, giving
            // four ddw and four b calls in this method counting the one on obj.
            var local3 = new Style();
            local0.ddw(local3);
            local3.Selector = Selectors.OfType(Selectors.Descendant(Selectors.Class(Selectors.OfType(null, typeof(ListBox)), global::StringLookup.a(174890))), typeof(ListBoxItem));
            // DragDrop.AllowDrop set to true lets matched items receive drag-and-drop events such
            // as DragOver and Drop.
            local3.Add(new Setter { Property = DragDrop.AllowDropProperty, Value = true });
            var local4 = new Setter();
            local0.ddw(local4);
            local4.Property = Interaction.BehaviorsProperty;
            var local5 = new BehaviorCollectionTemplate();
            local0.ddw(local5);
            // Each matched item gets its own behavior collection from AdornerTemplateFactories.d.
            local5.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<BehaviorCollection>(AdornerTemplateFactories.d, local0);
            local0.b();
            local4.Value = local5;
            local0.b();
            local3.Add(local4);
            local0.b();
            obj.Add(local3);
            local0.b();

            // Runs once, after obj holds all three styles.
            local0.k.Complete();
        }

        /// <summary>
        /// Allocates a fresh Styles and fills it through ApplyDragDropStyles.
        /// </summary>
        public static Styles CreateDragDropStyles(IServiceProvider sp)
        {
            var build = new Styles();
            ApplyDragDropStyles(sp, build); return build;
        }

        /// <summary>
        /// Implements the XAML namespace info provider by returning a dictionary from XML namespace
        /// key to the CLR namespace and assembly pairs that key resolves to; Instance is created
        /// eagerly when the class is first used and shared.
        /// </summary>
        internal class XmlNamespaceInfoProvider : IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// Stays null until XmlNamespaces is first read, then holds the dictionary from
            /// BuildXmlNamespaces.
            /// </summary>
            private IReadOnlyDictionary<string, IReadOnlyList<NamespaceInfo>> namespaceCache;
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Instance = new XmlNamespaceInfoProvider();

            /// <summary>
            /// Pairs a CLR namespace with an assembly name through an object initializer; the
            /// assembly argument may be null, as it is for one key below.
            /// </summary>
            private static NamespaceInfo CreateNamespaceInfo(string clrNamespace, string clrAssemblyName) => new NamespaceInfo() { ClrNamespace = clrNamespace, ClrAssemblyName = clrAssemblyName };

            private static IReadOnlyDictionary<string, IReadOnlyList<NamespaceInfo>> BuildXmlNamespaces()
            {
                // The capacity of 6 matches the six keys added below. Dictionary.Add throws on a
                // duplicate key, so the five looked-up keys must differ from each other and from
                // the empty string.
                var namespaces = new Dictionary<string, IReadOnlyList<NamespaceInfo>>(6);
                // The empty key holds 38 pairs. Some CLR namespace lookups appear with more than
                // one assembly lookup, so a namespace listed under several assemblies gets one
                // pair for each.
                namespaces.Add("", new NamespaceInfo[]
                {
                    CreateNamespaceInfo(global::StringLookup.a(174880), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175049), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175094), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175003), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(174985), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175035), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175010), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173139), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173169), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173080), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173064), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173107), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173092), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173261), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(173295), global::StringLookup.a(175063)),
                    CreateNamespaceInfo(global::StringLookup.a(175003), global::StringLookup.a(173214)),
                    CreateNamespaceInfo(global::StringLookup.a(173187), global::StringLookup.a(173214)),
                    CreateNamespaceInfo(global::StringLookup.a(173221), global::StringLookup.a(173214)),
                    CreateNamespaceInfo(global::StringLookup.a(174880), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173384), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(175003), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173428), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173336), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173221), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173371), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173346), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173510), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173542), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(173453), global::StringLookup.a(175003)),
                    CreateNamespaceInfo(global::StringLookup.a(175003), global::StringLookup.a(173489)),
                    CreateNamespaceInfo(global::StringLookup.a(173080), global::StringLookup.a(173489)),
                    CreateNamespaceInfo(global::StringLookup.a(173649), global::StringLookup.a(173649)),
                    CreateNamespaceInfo(global::StringLookup.a(174985), global::StringLookup.a(173692)),
                    CreateNamespaceInfo(global::StringLookup.a(173676), global::StringLookup.a(173692)),
                    CreateNamespaceInfo(global::StringLookup.a(173591), global::StringLookup.a(173617)),
                    CreateNamespaceInfo(global::StringLookup.a(173788), global::StringLookup.a(173617)),
                    CreateNamespaceInfo(global::StringLookup.a(173823), global::StringLookup.a(173617)),
                    CreateNamespaceInfo(global::StringLookup.a(173792), global::StringLookup.a(173792))
                });
                // This key is present but maps to an empty array, so it resolves to no CLR
                // namespace.
                namespaces.Add(global::StringLookup.a(173705), new NamespaceInfo[0]);
                // The only pair with a null assembly name; ClrAssemblyName is left null for it.
                namespaces.Add(global::StringLookup.a(173703), new NamespaceInfo[] { CreateNamespaceInfo(global::StringLookup.a(173699), null) });
                namespaces.Add(global::StringLookup.a(173740), new NamespaceInfo[] { CreateNamespaceInfo(global::StringLookup.a(173733), global::StringLookup.a(173902)) });
                namespaces.Add(global::StringLookup.a(173950), new NamespaceInfo[] { CreateNamespaceInfo(global::StringLookup.a(173931), global::StringLookup.a(173848)) });
                // Uses the same lookup for both the CLR namespace and the assembly name.
                namespaces.Add(global::StringLookup.a(173828), new NamespaceInfo[] { CreateNamespaceInfo(global::StringLookup.a(173878), global::StringLookup.a(173878)) });
                return namespaces;
            }

            /// <summary>
            /// Virtual, so a subclass can replace the mapping. The getter builds the dictionary on
            /// the first call via ?? and returns the cached one afterwards.
            /// </summary>
            public virtual IReadOnlyDictionary<string, IReadOnlyList<NamespaceInfo>> XmlNamespaces
            {
                get => namespaceCache ?? (namespaceCache = BuildXmlNamespaces());
            }
        }

        internal partial class DefaultXmlNamespaceProvider : IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// Same lazy cache field as in XmlNamespaceInfoProvider.
            /// </summary>
            private IReadOnlyDictionary<string, IReadOnlyList<NamespaceInfo>> namespaceCache;
            /// <summary>
            /// Passed into the context created in ApplyControlStyles.
            /// </summary>
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Instance;

            /// <summary>
            /// Same helper as in XmlNamespaceInfoProvider: sets ClrNamespace and ClrAssemblyName on
            /// a new NamespaceInfo.
            /// </summary>
            private static NamespaceInfo CreateNamespaceInfo(string clrNamespace, string clrAssemblyName) => new NamespaceInfo() { ClrNamespace = clrNamespace, ClrAssemblyName = clrAssemblyName };
        }
    }
}
