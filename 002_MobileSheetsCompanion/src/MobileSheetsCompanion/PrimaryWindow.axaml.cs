/*
 * Hosts the application's main view inside the top-level window and restores saved state around
 * it. The constructor applies a saved UI language, builds the view and restores the saved size and
 * position. OnLoaded then restores the maximized state or caps the height. Closing is deferred
 * until the view agrees, and Reinitialize rebuilds the view while keeping its connection handler.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Net.Sockets;
using Avalonia.Input;
using Avalonia.Platform.Storage;

using System.Globalization;
using System.Resources;
using System.Threading;
using MobileSheetsPro;
using Avalonia.Media;

namespace MobileSheetsCompanion;

public partial class PrimaryWindow : Window
{
    public MainWindow mainWindow;

    /// <summary>
    /// Returns the window registered by the constructor, so it is only set once a PrimaryWindow has
    /// been constructed.
    /// </summary>
    public static PrimaryWindow? GetInstance() => MobileSheetsCommonApp.Instance.MainWindow;

    public PackageInfo GetPackageInfo() => PackageInfo.FromEntryAssembly();
    private bool _maximized;

    public PrimaryWindow()
    {
        InitializeComponent();

        System.Globalization.CultureInfo defaultLocale = MobileSheetsPro.CoreConfig.DefaultLocale;

        Utility.PreferenceDocument appPref = new(CommonStrings.APP_PREFS);          

        // Only a non-empty saved language changes the UI culture, and it is applied before the
        // view is created.
        if (appPref.Open(false))
        {
            string? language = appPref.GetString(CommonStrings.PREF_APP_LANGUAGE, "");
            if (language is not null && language.Length>0)
            {
                MainWindow._curLanguage=language;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(language);
            }
        }
        ViewUtils.InitializeColumnMap();
        // Registered before the view is built, so GetInstance already returns this window while
        // MainWindow is being constructed.
        MobileSheetsCommonApp.Instance.MainWindow = this;
        mainWindow = new MainWindow();
        RootPanel.Children.Add(mainWindow);
        mainWindow.ParentWindow = new WeakReference<PrimaryWindow>(this);

        Closing += OnClosing;

        if (!StorageProvider.CanPickFolder)
        {
            mainWindow.btnBrowse.IsVisible=false;
        }

        appPref = new(CommonStrings.APP_STATE);
        if (appPref.Open(false))
        {
            // The current bounds are the fallback, and each dimension is kept at 400 or more.
            Width = Math.Max(appPref.GetDouble(CommonStrings.PREF_WINDOW_WIDTH, Bounds.Width), 400);
            Height = Math.Max(appPref.GetDouble(CommonStrings.PREF_WINDOW_HEIGHT, Bounds.Height), 400);

            int xpos = appPref.GetInt(CommonStrings.PREF_WINDOW_POS_X, Position.X);
            int ypos = appPref.GetInt(CommonStrings.PREF_WINDOW_POS_Y, Position.Y);
            int mostLeftPos = 99999;
            int mostUpPos = 99999;
            int mostRightdPos = -99999;
            int mostBottomPos = -99999;

            // Builds the union rectangle of all screens: the smallest left and top edges and the
            // largest right and bottom edges.
            foreach (Avalonia.Platform.Screen screen in Screens.All)
            {
                if (screen.Bounds.TopLeft.X < mostLeftPos)
                {
                    mostLeftPos = screen.Bounds.TopLeft.X;
                }
                if (screen.Bounds.TopLeft.Y < mostUpPos)
                {
                    mostUpPos = screen.Bounds.TopLeft.Y;
                }
                if (screen.Bounds.Right > mostRightdPos)
                {
                    mostRightdPos = screen.Bounds.Right;
                }
                if (screen.Bounds.Bottom > mostBottomPos)
                {
                    mostBottomPos = screen.Bounds.Bottom;
                }
            }
            // The saved position is used only if it falls inside that union, allowing 20 pixels of
            // overhang past the left and top edges and requiring 80 pixels of margin from the
            // right and bottom edges. For a single 1920x1080 screen at the origin, x=1850 fails
            // because it is not below 1840, so the default position is kept.
            if (xpos >= mostLeftPos - 20 && xpos < mostRightdPos - 80 && ypos >= mostUpPos - 20 && ypos < mostBottomPos - 80)
            {
                Position = new PixelPoint(xpos, ypos);
            }

            _maximized = appPref.GetBoolean(CommonStrings.PREF_WINDOW_MAXIMIZED, false);
        }


        Loaded += OnLoaded;
    }

    private void OnKeyPressed(object? sender, KeyEventArgs e)
    {
        mainWindow.OnKeyPressed(sender, e);
    }

    private void OnLoaded(object? author, RoutedEventArgs e)
    {
        // Unsubscribes at once, so this handler runs only on the first load.
        Loaded -= OnLoaded;
        try
        {
            if (_maximized)
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                // Bounds are physical pixels, so dividing by Scaling gives window units. For
                // example, 2160 pixels at scale 2.0 caps the height at 1080. Any exception here is
                // caught and ignored.
                if (MobileSheetsCommonApp.Instance.MainWindow.Screens.Primary != null && Bounds.Height >= MobileSheetsCommonApp.Instance.MainWindow.Screens.Primary.Bounds.Height / MobileSheetsCommonApp.Instance.MainWindow.Screens.Primary.Scaling)
                {
                    Height = MobileSheetsCommonApp.Instance.MainWindow.Screens.Primary.Bounds.Height / MobileSheetsCommonApp.Instance.MainWindow.Screens.Primary.Scaling;
                }
            }


        }
        catch (Exception)
        {

        }
    }

    private async void OnClosing(object? author, WindowClosingEventArgs e)
    {
        // The close is cancelled before awaiting, because the window would otherwise close before
        // the view finishes its closing work. CloseAndExit then closes it for real.
        e.Cancel = true;
        bool success = await mainWindow.OnClosing();
        if (success)
        {
            CloseAndExit();
        }
      
    }
      

    public void CloseAndExit()
    {
        // Unhooked first, so Close does not re-enter OnClosing and cancel itself. The process then
        // exits with code 0.
        Closing -= OnClosing;
        Close();
        System.Environment.Exit(0);
    }

    public void Reinitialize()
    {
        // The handler is detached from the old view and handed to the new one, so the connection
        // survives the rebuild. The steps repeat the constructor's order: the column map is set
        // up, then the view is built.
        ConnectionHandler? connectionHandler = mainWindow.ConnectionHandler;
        mainWindow.ConnectionHandler = null;

        RootPanel.Children.Remove(mainWindow);
        ViewUtils.InitializeColumnMap();
        mainWindow = new MainWindow();
        mainWindow.ConnectionHandler = connectionHandler;
        RootPanel.Children.Add(mainWindow);
        mainWindow.ParentWindow = new WeakReference<PrimaryWindow>(this);
        if (!StorageProvider.CanPickFolder)
        {
            mainWindow.btnBrowse.IsVisible = false;
        }
    }
    
}
