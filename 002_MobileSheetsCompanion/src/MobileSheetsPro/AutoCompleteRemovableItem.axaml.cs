/*
 * A removable tag control that shows a text label with a delete sign and a context menu, and
 * passes delete, permanent-delete and arrow-key navigation requests to a listener. Select stores
 * the listener, highlights the tag and focuses it, and the selected flag then lets KeyDownEvent
 * act; losing focus calls Deselect. Keyboard deletes pass true for selectPrevious, while the
 * delete icon and the plain Delete menu pass false. Cleanup detaches the handlers and the
 * listener, so later events reach no listener.
 */
using Avalonia.Controls;
using Avalonia;
using Avalonia.Media;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace MobileSheetsPro;

public partial class AutoCompleteRemovableItem : UserControl
{
    private RemovableItemListener listener;
    /// <summary>
    /// Gates KeyDownEvent; only Select sets it, and Deselect clears it, including on focus loss.
    /// </summary>
    private bool selected = false;

    /// <summary>
    /// OnHovered and OnUnHovered swap the delete sign between these two brushes.
    /// </summary>
    private SolidColorBrush selectedDeleteBrush = new SolidColorBrush(Avalonia.Media.Colors.Red, 1);
    private SolidColorBrush unselectedDeleteBrush = new SolidColorBrush(Avalonia.Media.Colors.DarkCyan, 1);
    /// <summary>
    /// Select and Deselect both set the border to selectedBrush, so only the background shows the
    /// selection.
    /// </summary>
    private SolidColorBrush selectedBrush  = new SolidColorBrush(Avalonia.Media.Color.FromArgb(255, 169, 202, 228), 1);
    private SolidColorBrush unselectedBrush = new SolidColorBrush(Avalonia.Media.Colors.White, 1);
    private SolidColorBrush selectedStackBrush = new SolidColorBrush(Avalonia.Media.Color.FromArgb(255, 189, 214, 235), 1);
    private SolidColorBrush unselectedStackBrush = new SolidColorBrush(Avalonia.Media.Color.FromArgb(255, 229, 239, 247), 1);
    
    /// <summary>
    /// Leaves the listener null and subscribes no key or focus handlers, so taps and menu clicks do
    /// nothing until Select supplies a listener.
    /// </summary>
    public AutoCompleteRemovableItem()
    {
        InitializeComponent();
    }

    public AutoCompleteRemovableItem(RemovableItemListener listener, string text)
    {
        InitializeComponent();
        this.listener = listener;
        label.Text = text;

        deleteMenu.Header = StringLoader.Get("STR_MENU_DELETE");
        permaDeleteMenu.Header = StringLoader.Get("STR_MENU_PERMANENT_DELETE");
        // These handlers are removed again in Cleanup.
        KeyDown += KeyDownEvent;
        LostFocus += OnDeselect;
    }

    /// <summary>
    /// Highlights the tag and gives it the focus, so Back/Delete/Enter and the arrows act on it.
    /// </summary>
    public void Select(RemovableItemListener listener)
    {
        // Replaces any listener given to the constructor.
        this.listener = listener;
        selected = true;
        itemButton.Background = selectedStackBrush;
        itemButton.BorderBrush = selectedBrush;
        // KeyDownEvent only fires while this control has focus; when focus leaves, OnDeselect
        // clears the highlight.
        Focus();
    }

    public void Deselect()
    {
        selected = false;
        itemButton.Background = unselectedStackBrush;
        itemButton.BorderBrush = selectedBrush;
    }

    /// <summary>
    /// Detaches the handlers and the listener; the tag is not used again afterwards.
    /// </summary>
    public void Cleanup()
    {
        KeyDown -= KeyDownEvent;
        LostFocus -= OnDeselect;
        listener = null;
    }

    private void DeleteIconTapped(object sender, TappedEventArgs e)
    {
        if (this.listener != null)
            listener.OnDeleteItem(this, false);
    }

    private void KeyDownEvent(object? sender, KeyEventArgs e)
    {
        if (selected && listener != null)
        {
            // Back, Delete and Enter all delete with selectPrevious true; marking the event
            // handled keeps the key from going further.
            if (e.Key == Avalonia.Input.Key.Back || e.Key == Avalonia.Input.Key.Delete || e.Key == Avalonia.Input.Key.Enter)
            {
                listener.OnDeleteItem(this, true);
                e.Handled = true;
            }
            else if (e.Key == Avalonia.Input.Key.Left)
            {
                listener.OnSelectPrevious(this);
                e.Handled = true;
            }
            else if (e.Key == Avalonia.Input.Key.Right)
            {
                listener.OnSelectNext(this);
                e.Handled = true;
            }
                
        }
    }

    
    private void OnDeselect(object? sender, RoutedEventArgs e)
    {
        Deselect();
    }

    private void OnHovered(object? sender, PointerEventArgs e)
    {
        deleteSign.Foreground = selectedDeleteBrush;
    }

    private void OnUnHovered(object? sender, PointerEventArgs e)
    {
        deleteSign.Foreground = unselectedDeleteBrush;
    }

    public string Text => label.Text;

    private void DeleteMenuClicked(object? sender, RoutedEventArgs e)
    {
        if (listener != null)
            listener.OnDeleteItem(this, false);
    }

    /// <summary>
    /// Same guard as the plain delete, but asks the listener for a permanent delete.
    /// </summary>
    private void PermanentlyDeleteMenuClicked(object? sender, RoutedEventArgs e)
    {
        if (listener != null)
            listener.OnPermanentlyDeleteItem(this, false);
    }

    /// <summary>
    /// Implemented by the owner of the tags, which performs the deletes and moves the selection
    /// between them.
    /// </summary>
    public interface RemovableItemListener
    {
        public void OnSelectPrevious(AutoCompleteRemovableItem item);
        public void OnSelectNext(AutoCompleteRemovableItem item);
        public void OnDeleteItem(AutoCompleteRemovableItem item, bool selectPrevious);
        public void OnPermanentlyDeleteItem(AutoCompleteRemovableItem item, bool selectPrevious);
    }
}
