/*
 * Restricts a wrapped Avalonia TextBox to a whitelist of key presses: digits from either keyboard
 * row, plus editing, navigation and modifier keys. The constructor attaches a key-down handler
 * that swallows every press not found in AllowedKeys, and RemoveHandler detaches it again. Both
 * the key and its modifiers must match an entry for the press to pass through.
 */
using Avalonia.Controls;
using Avalonia.Input;
using System;
using System.Collections.Generic;

namespace MobileSheetsPro
{
    public class FilteredTextBox
    {
        public TextBox TextBox { get; set; }
        /// <summary>
        /// This list is public and read on every key press, so entries added or removed after
        /// construction take effect at once.
        /// </summary>
        public List<FilterKey> AllowedKeys = new List<FilterKey>();

        public FilteredTextBox(TextBox textBox)
        {
            TextBox = textBox;
            // Tunnel routing runs this handler on the way down to the TextBox, before its own key
            // handling, which lets setting Handled stop the press from reaching it.
            textBox.AddHandler(TextBox.KeyDownEvent, TextBox_OnKeyDown, Avalonia.Interactivity.RoutingStrategies.Tunnel);

            // Every entry uses KeyModifiers.None, so combinations are rejected: Shift+D1 arrives
            // with the Shift modifier, fails the Equals test and is swallowed. Keys absent here,
            // such as letters or a decimal point, are swallowed too.
            AllowedKeys.AddRange(new[] {
                new FilterKey(Avalonia.Input.Key.D0, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D1, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D2, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D3, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D4, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D5, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D6, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D7, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D8, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.D9, KeyModifiers.None),      
                new FilterKey(Avalonia.Input.Key.NumPad0, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad1, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad2, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad3, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad4, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad5, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad6, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad7, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad8, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.NumPad9, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Back, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Tab, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Escape, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Enter, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.LeftShift, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.RightShift, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.LeftCtrl, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.RightCtrl, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.LeftAlt, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.RightAlt, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Left, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Right, KeyModifiers.None),
                new FilterKey(Avalonia.Input.Key.Delete, KeyModifiers.None),
            });
        }

        public void RemoveHandler()
        {
            // Uses the same handler reference that the constructor attached; the wrapper keeps
            // filtering until this is called.
            TextBox.RemoveHandler(TextBox.KeyDownEvent, TextBox_OnKeyDown);
        }

        private void TextBox_OnKeyDown(object? sender, KeyEventArgs e)
        {
            // Linear scan over the thirty-three default entries; the first match returns early and
            // leaves the event unhandled.
            foreach (FilterKey key in AllowedKeys)
                if (key.Key == e.Key && key.Modifiers.Equals(e.KeyModifiers))
                    return;

            // No entry matched, so marking the event handled blocks the key.
            e.Handled = true;
        }

        /// <summary>
        /// One allowed key and the exact modifier set it must arrive with.
        /// </summary>
        public class FilterKey
        {
            public Avalonia.Input.Key Key { get; set; }
            public KeyModifiers Modifiers { get; set; }

            /// <summary>
            /// Leaves both properties at their defaults, to be set afterwards.
            /// </summary>
            public FilterKey() { }

            public FilterKey(Avalonia.Input.Key key, KeyModifiers modifiers)
            {
                this.Key = key;
                this.Modifiers = modifiers;
            }
        }
    }
}
