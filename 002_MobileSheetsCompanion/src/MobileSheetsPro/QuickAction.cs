/*
 * Builds a pop-up menu of icon-and-title rows and reports which row was picked once the menu has
 * closed. AddItem turns each QuickItem into a horizontal panel, keeps the item in the panel's Tag,
 * and for selectable items sets the item's click handler so it stores a deferred callback in
 * OnShow. Show sizes the rows, opens the flyout and, once it has opened, attaches a tunnelling
 * pointer handler to each realized MenuItem. That handler sends left presses to the item's
 * OnItemClick and right presses to OnRightTapped. On close, OnDismiss runs first and then the
 * stored OnShow, which passes the item, its index and its id to OnItemClick.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;

namespace MobileSheetsPro;

/// <summary>
/// Wraps one MenuFlyout; Cleanup must be the last call on an instance, because it sets the flyout
/// to null and most other members dereference it.
/// </summary>
public class QuickAction
{
    /*
     * An action for a quickdial item
     */
    public Action<QuickItem, int, string> OnItemClick { get; set; }
    public Func<QuickAction, int, string, Task<bool>> OnLongPress { get; set; }
    public Action OnDismiss { get; set; }
    
    private List<QuickItem> items = new List<QuickItem>();
    private MenuFlyout theFlyout = new MenuFlyout();
    private bool isLongPress = false;
    private bool useLightTheme;
    private double forceWidth = 0;
    /// <summary>
    /// Holds the row choice made while the menu is open; it is run and cleared when the flyout
    /// closes, so only the latest press before closing counts.
    /// </summary>
    private Action OnShow = null;
    private StackPanel parent = new StackPanel();
    /// <summary>
    /// Weak, so this object does not keep the presenter alive; Cleanup uses it to find the
    /// MenuItems whose pointer handler must be removed.
    /// </summary>
    private WeakReference<MenuFlyoutPresenter> trackedFlyoutPresenter;
    public QuickAction(bool useLightTheme = false)
    {
        this.useLightTheme = useLightTheme;
        // Attached once here and removed on the first close, so a second close of the same flyout
        // runs neither OnDismiss nor OnShow.
        theFlyout.Closed += OnFlyoutClosed;
        parent.Orientation = Orientation.Vertical;
    }

    private void OnFlyoutClosed(Object s, EventArgs e)
    {
        theFlyout.Closed -= OnFlyoutClosed;
        OnDismiss?.Invoke();
    
        // OnDismiss runs before the chosen row's callback, and OnShow is cleared so a stored
        // choice cannot fire twice.
        OnShow?.Invoke();
        OnShow = null;

        var thread = new Thread(RunCleanup);
    }

    public void Cleanup()
    {
        // Remove handlers from MenuItems
        int index = 0;
        if (trackedFlyoutPresenter != null && trackedFlyoutPresenter.TryGetTarget(out var theData))
        {
            // Only realized containers carry the handler that OnFlyoutOpened added, so only these
            // are visited.
            var containers = theData.GetRealizedContainers();
            foreach (var child in containers)
            {
                if (child is MenuItem menuItem)
                {
                    menuItem?.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
                }
            }
        }

        // Remove handlers from QuickItems
        foreach (QuickItem item in items)
        {
            if (index < parent.Children.Count)
            {
                item.OnItemClick = null;
                item.OnRightTapped = null;
            }
        }

        // Remove handlers from action
        OnItemClick = null;
        OnLongPress = null;
        OnDismiss = null;

        // Clear items
        items.Clear();

        // Clear menu
        theFlyout.Items.Clear();

        // Remove flyout
        theFlyout = null;
    }

    /// <summary>
    /// Takes effect only for rows added after the call, as MinWidth is set in AddItem; a positive
    /// value also stops RealignIconImages from equalizing row widths.
    /// </summary>
    public void ForceWidth(double width)
    {
        this.forceWidth = width;
    }

    public int Count => items.Count;

    /// <summary>
    /// A null item is ignored, so Count and the indexes handed to OnItemClick only count items that
    /// were actually added.
    /// </summary>
    public void AddItem(QuickItem item)
    {
        if (item == null)
        {
            return;
        }
        items.Add(item);

        StackPanel panel = new StackPanel();
        panel.Tag = item;
        panel.Orientation = Orientation.Horizontal;
        panel.Background = Brushes.Transparent; // A transparent background lets the whole panel accept clicks
        
        if (forceWidth > 0)
        {
            panel.MinWidth = forceWidth;
        }
        
        if (!string.IsNullOrEmpty(item.Icon))
        {
            try
            {
                Image image = new Image();
                image.VerticalAlignment = VerticalAlignment.Center;
                image.Width = 24;
                image.Height = 24;

                // Resource-prefixed icons are drawn through GetBitmap in black for the light theme
                // and white otherwise; any other name is loaded as a bitmap asset under the same
                // prefix and can be tinted.
                if (item.Icon.StartsWith(StorageConfig.ResUri))
                {
                    string path = item.Icon.Replace(StorageConfig.ResUri, "");
                    image.Source =
                        CommonUtils.GetBitmap(path, useLightTheme ? "#000000" : "#FFFFFF", 48);
                }
                else
                {
                    // It's a PNG or JPG
                    var theBmp = WriteableBitmap.Decode(
                        AssetLoader.Open(new Uri(StorageConfig.ResUri + item.Icon))
                    );
                    if (item.IsTinted)
                    {
                        theBmp.Tint(item.TintColor);
                    }

                    image.Source = theBmp;
                }

                
                panel.Children.Add(image);
            }
            catch (Exception ex)
            {
                // A failed icon is logged and left out, and the title is still added, so the row
                // shows text only.
                ExceptionHandler.HandleException(ex, "Icon given was {0}", item.Icon);
            }
        }

        if (!string.IsNullOrEmpty(item.Title))
        {
            object labelStyle;
            Application.Current.TryGetResource("QuickLabelStyle",
                MobileSheetsCommonApp.Instance.MainWindow.ActualThemeVariant, out labelStyle);

            TextBlock title = new TextBlock();
            title.VerticalAlignment = VerticalAlignment.Center;
            title.Text = item.Title;
            title.Theme = labelStyle as ControlTheme;
            title.FontSize = 14;

            // Colors.TRANSPARENT marks "no colour chosen", in which case the text follows the
            // theme: black on light, white on dark.
            if (item.TextColor != Colors.TRANSPARENT)
            {
                title.Foreground = new SolidColorBrush(Colors.ColorFromInt(item.TextColor));    
            }
            else
            {
                title.Foreground = new SolidColorBrush(this.useLightTheme ? Avalonia.Media.Colors.Black : Avalonia.Media.Colors.White);
            }

            if (item.UseLargeLetters)
                title.FontSize = 30;

            // The 10-unit gap is added only when an icon was placed before the title.
            if (panel.Children.Count > 0)
                title.Margin = new Thickness(10, 0, 0, 0);

            panel.Children.Add(title);
        }

        // Read after the Add, so the first item gets 0 and the third gets 2; the index and id are
        // captured per row for the deferred callback.
        int localIndex = items.Count - 1;
        string localID = item.Id;
        // The condition covers only the assignment below, so non-selectable items keep whatever
        // OnItemClick the caller gave them.
        if(item.IsSelectable)
        item.OnItemClick = (s, ev) =>
        {
            // Store the click action to run when the menu closes
            OnShow = () =>
            {
                try
                {
                    if (!isLongPress && OnItemClick != null)
                    {
                        OnItemClick.Invoke(item, localIndex, localID);
                    }

                    isLongPress = false;
                }
                catch (Exception exception)
                {
                    ExceptionHandler.HandleException(exception);
                }

            };
        };

        theFlyout.Items.Add(panel);
    }

    private void OnPointerPressed(object s, PointerPressedEventArgs e)
    {
        if (s is MenuItem menuItem)
        {
            if (menuItem.Header is StackPanel panel && panel.Tag is QuickItem item )
            {
                // Both buttons are checked against the MenuItem; a left press wins, and a right
                // press is used only when a right-tap handler exists.
                var currentPoint = e.GetCurrentPoint(menuItem);
                if (currentPoint.Properties.IsLeftButtonPressed )
                {
                    item.OnItemClick?.Invoke(menuItem, e);
                } else if (currentPoint.Properties.IsRightButtonPressed && item.OnRightTapped != null)
                {
                    item.OnRightTapped(menuItem, e);
                }
            }
        }
    }

    public void SetPassThrough(Control element)
    {
        // Lets this control receive input while the flyout's overlay is shown.
        theFlyout.OverlayInputPassThroughElement = element;
    }

    /// <summary>
    /// Makes every row the same size. For example, rows measuring 120×30 and 90×52 both become
    /// 120×52, and rows that are all 30 tall become 48 tall because the height starts at 48.
    /// </summary>
    private void RealignIconImages()
    {
        // Force the icons to align with the longest text
        double largestHeight = 48;
        double largestTextWidth = 0;
        foreach (var item in theFlyout.Items)
        {
            if(item is StackPanel stackPanel)
            {
                // Measure the children
                stackPanel.Measure(Size.Infinity);
                if(stackPanel.DesiredSize.Width > largestTextWidth)
                {
                    largestTextWidth = stackPanel.DesiredSize.Width;
                }

                if (stackPanel.DesiredSize.Height > largestHeight)
                {
                    largestHeight = stackPanel.DesiredSize.Height;
                }
            }
        }

        if(this.forceWidth <= 0)
        {
            foreach (var item in theFlyout.Items)
            {
                if (item is StackPanel stackPanel)
                {
                    stackPanel.Width = largestTextWidth;
                }
            }    
        }
        
        foreach (var item in theFlyout.Items)
        {
            if (item is StackPanel stackPanel)
            {
                stackPanel.Height = largestHeight;
            }
        }
    }

    public void Show(Control anchor, PlacementMode mode)
    {
        // Called on every opening so rows added since the last Show are sized too.
        RealignIconImages();
        theFlyout.Placement = mode;
        try
        {
            theFlyout.Opened += OnFlyoutOpened;
            theFlyout.ShowAt(anchor);
        }
        catch (Exception exception)
        {
            
        }
    }

    public void Show(Control anchor, PlacementMode mode, Thickness offset)
    {
        RealignIconImages();
        theFlyout.Placement = mode;
        // Only the Left and Top values of the thickness are used, as the horizontal and vertical
        // offsets.
        theFlyout.HorizontalOffset = offset.Left;
        theFlyout.VerticalOffset = offset.Top;
        try
        {
            theFlyout.Opened += OnFlyoutOpened;
            theFlyout.ShowAt(anchor);
        }
        catch (Exception exception)
        {
            
        }
    }

    public void Show(Control anchor)
    {
        RealignIconImages();
        theFlyout.Placement = PlacementMode.Bottom;
        try
        {
            // The handler is attached before ShowAt so it sees this opening. Every Show
            // overload hooks the pointer handlers.
            theFlyout.Opened += OnFlyoutOpened;
            theFlyout.ShowAt(anchor);    
        }
        catch (Exception exception)
        {
            
        }
    }

    /// <summary>
    /// Detaches itself so the handler runs once per Show call, and each Show attaches it again.
    /// </summary>
    private void OnFlyoutOpened(object? s, EventArgs e)
    {
        theFlyout.Opened -= OnFlyoutOpened;
        // For iOS, you can't just do MenuItem.PointerPressed event handler like on other platforms
        // I made this workaround by adding pointerpressed event handler in the presenter when the flyout is opened instead
        var popupField = theFlyout.GetType().GetProperty("Popup", BindingFlags.NonPublic | BindingFlags.Instance);

        if (popupField != null)
        {
            var popup = popupField.GetValue(theFlyout) as Popup;
            if (popup != null)
            {
                if (popup.Child is MenuFlyoutPresenter menuFlyoutPresenter)
                {
                    var containers = menuFlyoutPresenter.GetRealizedContainers();
                    foreach (var child in containers)
                    {
                        if (child is MenuItem menuItem)
                        {
                            // Tunnel routing delivers the press to this handler while the event
                            // travels down to the MenuItem, before the item's own handling.
                            menuItem?.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed,
                                RoutingStrategies.Tunnel, handledEventsToo: false);
                            
                            
                        }
                    }

                    trackedFlyoutPresenter = new WeakReference<MenuFlyoutPresenter>(menuFlyoutPresenter);
                }
            }
        }
    }

    public void Show(Control anchor, double x, double y, PlacementMode placement = PlacementMode.Bottom)
    {
        RealignIconImages();
        theFlyout.Placement = placement;
        try
        {
            theFlyout.HorizontalOffset = x;
            theFlyout.VerticalOffset = y;
            theFlyout.Opened += OnFlyoutOpened;
            theFlyout.ShowAt(anchor);
        }
        catch (Exception exception)
        {
            
        }
        
    }

    /// <summary>
    /// Waits half a second off the UI thread, then queues Cleanup on the UI thread, since Cleanup
    /// touches controls.
    /// </summary>
    private void RunCleanup()
    {
        // Wait for OnFlyoutClosed thread to finish
        Thread.Sleep(500);
        Dispatcher.UIThread.InvokeAsync(Cleanup);
    }
}
