/*
 * Describes one entry of that menu: its id, title, icon, text and tint colours, whether it can be
 * chosen, and the click and right-tap handlers the menu calls. The FromIds factories look up the
 * title by key and add a file extension when the icon has none.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace MobileSheetsPro;

public class QuickItem
{
    public string Id { get; set; }
    public string Icon { get; set; }
    public string Title { get; set; }
    public bool IsTinted { get; set; }
    public bool UseLargeLetters { get; set; }
    /// <summary>
    /// Colors.TRANSPARENT leaves the text colour to the menu's theme.
    /// </summary>
    public int TextColor { get; set; } = Colors.TRANSPARENT;
    public int TintColor { get; set; } = Colors.TintColor;
    public bool IsSelectable { get; set; } = true;

    /// <summary>
    /// Called by the menu on a left press; the menu replaces it when IsSelectable is true.
    /// </summary>
    public EventHandler<RoutedEventArgs> OnItemClick;
    public EventHandler<RoutedEventArgs> OnRightTapped;

    public QuickItem()
    {
        
    }
    
    public QuickItem(string title)
    {
        Title = title;
    }

    public QuickItem(string id, string title, string icon)
    {
        this.Id = id;
        this.Title = title;
        this.Icon = icon;
    }

    public static QuickItem FromIds(string id, string titleId, string iconWithoutExtension)
    {
        // A name with no dot gets ".png" here, so "play" becomes "play.png", while "play.svg" is
        // left unchanged.
        if (!iconWithoutExtension.Contains("."))
        {
            iconWithoutExtension += ".png";
        }

        return new QuickItem(id, StringLoader.Get(titleId), iconWithoutExtension);
    }

    /// <summary>
    /// The int overload adds ".svg" instead, and it turns the id into a string.
    /// </summary>
    public static QuickItem FromIds(int id, string titleId, string iconWithoutExtension)
    {
        if (!iconWithoutExtension.Contains("."))
        {
            iconWithoutExtension += ".svg";
        }

        return new QuickItem(id.ToString(), StringLoader.Get(titleId), iconWithoutExtension);
    }
}
