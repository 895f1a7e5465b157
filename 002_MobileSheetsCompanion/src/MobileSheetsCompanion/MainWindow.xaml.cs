/*
 * Builds Avalonia templates and a theme in code. One is a menu item template: a rippling header
 * with a drop-down popup that lists the child items. The other is a data grid group header theme
 * whose template shows the group key. The template builders register named parts in the given name
 * scope so the templated control can find them. They bind their properties back to the owning
 * control. BuildMenuItemTemplate uses BuildHeaderText for string headers, and
 * BuildRowGroupHeaderTheme hands BuildRowGroupHeaderContent to a FuncControlTemplate.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Material.Ripple;
using Material.Styles.Controls;

namespace MobileSheetsCompanion;

public partial class MainWindow
{
	private partial class TemplateFactory
	{
		/// <summary>
		/// Returns a root border holding a panel with the background border and the ripple. The
		/// ripple's content holds the header presenter and the popup. The parent argument is
		/// unused, since every link to the owner goes through TemplateBinding.
		/// </summary>
		public static Control BuildMenuItemTemplate(TemplatedControl parent, INameScope scope)
		{
			var rootBorder = new Border { Name = "PART_RootBorder" };
			scope.Register("PART_RootBorder", rootBorder);
			rootBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));

			var outerPanel = new Panel();
			rootBorder.Child = outerPanel;

			var backgroundBorder = new Border { Name = "PART_Background" };
			outerPanel.Children.Add(backgroundBorder);
			scope.Register("PART_Background", backgroundBorder);
			// A dynamic resource binding lets the brush follow later changes to the
			// MenuItemBackgroundBrush resource.
			backgroundBorder.Bind(Border.BackgroundProperty, new DynamicResourceExtension("MenuItemBackgroundBrush"));
			backgroundBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(4, 4, 4, 4), BindingPriority.Template);

			var ripple = new RippleEffect { Name = "PART_Ripple" };
			outerPanel.Children.Add(ripple);
			scope.Register("PART_Ripple", ripple);
			ripple.Bind(RippleEffect.RippleFillProperty, new DynamicResourceExtension("MenuItemRippleBrush"));

			var innerPanel = new Panel();
			ripple.Content = innerPanel;

			var headerPresenter = new ContentPresenter { Name = "PART_HeaderPresenter" };
			innerPanel.Children.Add(headerPresenter);
			scope.Register("PART_HeaderPresenter", headerPresenter);
			headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
			headerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty));
			headerPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
			// When the header is a string, it is shown through BuildHeaderText rather than as
			// plain text.
			headerPresenter.DataTemplates.Add(new FuncDataTemplate<string>((_, _) => BuildHeaderText()));

			var popup = new Popup { Name = "PART_Popup" };
			innerPanel.Children.Add(popup);
			scope.Register("PART_Popup", popup);
			popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom, BindingPriority.Template);
			popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
			popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);
			// TwoWay means a light-dismiss close of the popup also writes false back to
			// IsSubMenuOpen, keeping the menu item's state in step.
			popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuItem.IsSubMenuOpenProperty) { Mode = BindingMode.TwoWay });

			var card = new Card();
			popup.Child = card;
			// Zero padding keeps the bordered item list flush with the card's edges.
			card.SetValue(TemplatedControl.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);

			var popupBorder = new Border { Name = "PART_Border" };
			card.Content = popupBorder;
			scope.Register("PART_Border", popupBorder);
			popupBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2, 2, 2, 2), BindingPriority.Template);
			popupBorder.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("MaterialDesignDivider"));

			var scrollViewer = new ScrollViewer();
			popupBorder.Child = scrollViewer;

			var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
			scrollViewer.Content = itemsPresenter;
			scope.Register("PART_ItemsPresenter", itemsPresenter);
			// The child items are laid out with whatever panel the owning control's ItemsPanel
			// names.
			itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
			itemsPresenter.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, 2), BindingPriority.Template);

			return rootBorder;
		}

		public static Control BuildHeaderText()
		{
			var accessText = new AccessText();
			// An empty Binding takes the DataContext itself, here the string header, as the text.
			accessText.Bind(TextBlock.TextProperty, new Binding());
			return accessText;
		}

		/// <summary>A group header row: the group's name (the group key) in the header's font and colours.</summary>
		public static Control BuildRowGroupHeaderContent(TemplatedControl parent, INameScope scope)
		{
			var groupName = new TextBlock { Padding = new Thickness(5, 1, 5, 1), VerticalAlignment = VerticalAlignment.Center };
			groupName.Bind(TextBlock.TextProperty, new Binding("Key"));
			// The border's background follows the header control's Background, so the brush set in
			// the theme shows behind the key.
			return new Border { Child = groupName, [!Border.BackgroundProperty] = parent[!TemplatedControl.BackgroundProperty] };
		}

		public static ControlTheme BuildRowGroupHeaderTheme()
		{
			var theme = new ControlTheme
			{
				TargetType = typeof(DataGridRowGroupHeader)
			};
			// Both brushes are fixed colours given as packed ARGB values, not theme resources.
			theme.Add(new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(4278190080u)));
			theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(4289773253u)));
			theme.Add(new Setter(TemplatedControl.FontSizeProperty, 12d));
			theme.Add(new Setter(Layoutable.MinHeightProperty, 18d));
			// With hit testing off, the group header row takes no pointer input.
			theme.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
			theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildRowGroupHeaderContent)));
			return theme;
		}
	}
}
