using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using MobileSheetsPro;
using Utility;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        public static string _curLanguage = "";

        public WeakReference<PrimaryWindow> ParentWindow { get; set; }

        public ConnectionHandler? ConnectionHandler { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>PrimaryWindow's key presses; no shortcut of the pieces in the build handles one yet.</summary>
        public void OnKeyPressed(object? sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Saves the window state under the names PrimaryWindow restores it from; true lets the window close.
        /// </summary>
        public Task<bool> OnClosing()
        {
            if (ParentWindow.TryGetTarget(out PrimaryWindow parent))
            {
                PreferenceDocument appState = new PreferenceDocument(CommonStrings.APP_STATE);
                if (appState.Open(true))
                {
                    appState.PutValue(CommonStrings.PREF_WINDOW_WIDTH, parent.Bounds.Width);
                    appState.PutValue(CommonStrings.PREF_WINDOW_HEIGHT, parent.Bounds.Height);
                    appState.PutValue(CommonStrings.PREF_WINDOW_POS_X, parent.Position.X);
                    appState.PutValue(CommonStrings.PREF_WINDOW_POS_Y, parent.Position.Y);
                    appState.PutValue(CommonStrings.PREF_WINDOW_MAXIMIZED, parent.WindowState == WindowState.Maximized);
                    appState.Commit();
                }
            }
            return Task.FromResult(true);
        }
    }
}
