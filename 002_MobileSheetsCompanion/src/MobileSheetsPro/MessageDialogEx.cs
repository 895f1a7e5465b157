/*
 * Collects a title, message and up to three labelled buttons with optional async callbacks through
 * chainable setters, then shows them modally. ShowAsync builds a MessageBoxEx from the stored
 * values, awaits it over the given window, and maps its result onto this class's own DialogResult
 * enum.
 */
using System;
using Avalonia.Controls;
using System.Threading.Tasks;
using MessageBoxEx = MobileSheetsCompanion.Dialogs.MessageBoxEx;

namespace MobileSheetsPro
{
    public class MessageDialogEx
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Button1Text { get; set; }
        public Func<Task>? Button1Action { get; set; }
        public string Button2Text { get; set; }
        public Func<Task>? Button2Action { get; set; }
        public string Button3Text { get; set; }
        public Func<Task>? Button3Action { get; set; }

        private int ButtonCount = 0;

        public MessageDialogEx(string title, string message)
        {
            this.Title = title;
            this.Message = message;
        }

        /// <summary>
        /// Calling this again replaces the earlier label and callback. A null text leaves the
        /// button out, because ShowAsync checks the text, not the callback.
        /// </summary>
        public MessageDialogEx SetPositiveButton(string text, Func<Task>? callback)
        {
            if (Button1Text == null) ButtonCount++;
            this.Button1Text = text;
            this.Button1Action = callback;

            return this;
        }

        /// <summary>
        /// The neutral button is kept in the Button3 properties and the negative one in Button2.
        /// </summary>
        public MessageDialogEx SetNeutralButton(string text, Func<Task>? callback)
        {
            if (Button3Text == null) ButtonCount++;
            this.Button3Text = text;
            this.Button3Action = callback;
            return this;
        }

        public MessageDialogEx SetNegativeButton(string text, Func<Task>? callback)
        {
            if (Button2Text == null) ButtonCount++;
            this.Button2Text = text;
            this.Button2Action = callback;
            return this;
        }

        /// <summary>
        /// Buttons are added in the order positive, negative, neutral, whatever order the setters
        /// were called in.
        /// </summary>
        public async Task<DialogResult> ShowAsync(Window window)
        {
            var dialog = MessageBoxEx.Create(Title, Message);
            if (Button1Text != null) dialog.SetPositiveButton(Button1Text, Button1Action);
            if (Button2Text != null) dialog.SetNegativeButton(Button2Text, Button2Action);
            if (Button3Text != null) dialog.SetNeutralButton(Button3Text, Button3Action);

            await dialog.ShowDialog(window);

            // Any dialog result other than the three matched values is returned as None.
            var result = DialogResult.None;
            if (dialog.Result == MessageBoxEx.DialogResult.Positive)
            {
                result = DialogResult.Positive;
            }
            else if (dialog.Result == MessageBoxEx.DialogResult.Neutral)
            {
                result = DialogResult.Neutral;
            }
            else if (dialog.Result == MessageBoxEx.DialogResult.Negative)
            {
                result = DialogResult.Negative;
            }
            return result;
        }

        public enum DialogResult
        {
            None,
            Positive,
            Negative,
            Neutral
        }
    }
}
