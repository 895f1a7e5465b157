/*
 * Downloads the update feed for the chosen language into a cache folder, parses its update entries
 * into a tree of notes with their description lines, and offers an install button. The constructor
 * works out the language and cache folder and limits the window height. The Loaded handler then
 * runs Check, which saves the response to a file; ShowVersions reads that file, fills the tree and
 * deletes it. When built with a release, Install closes the window with a result carrying that
 * release; otherwise it opens a download dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Material.Icons;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using Utility;
using File = System.IO.File;

namespace MobileSheetsCompanion.Dialogs;

public partial class UpdateDialog : Window
{
    private string cacheFolder;
    private string lang;
    /// <summary>
    /// One Node per update element, with SubNodes taken from its entries; bound to the tree in
    /// ShowVersions.
    /// </summary>
    private ObservableCollection<Node> updateNodes = new();

    public UpdateDialog()
    {
        InitializeComponent();
        var preferences = new PreferenceDocument(PreferenceMGR.GENERAL_PREFERENCES);
        preferences.Open();
        var langToUse = preferences.GetString(PreferenceMGR.GENERAL_PREFERENCES, "");
        // An empty preference falls back to the UI culture's two-letter name; otherwise the first
        // two characters are kept, so "fr_CA" becomes "fr".
        if (langToUse == "")
            langToUse = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        else
            langToUse = langToUse.Substring(0, 2);

        // Known codes get a region, such as "pt" to "pt-BR"; any code starting with "zh" becomes
        // empty, so FeedUrl leaves out the lang parameter; other codes such as "ja" pass
        // unchanged.
        if (langToUse.Equals("de")) langToUse = "de-DE";
        else if (langToUse.Equals("es")) langToUse = "es-ES";
        else if (langToUse.Equals("fr")) langToUse = "fr-FR";
        else if (langToUse.Equals("it")) langToUse = "it-IT";
        else if (langToUse.Equals("pt")) langToUse = "pt-BR";
        else if (langToUse.Equals("ru")) langToUse = "ru-RU";
        else if (langToUse.StartsWith("zh")) langToUse = "";

        lang = langToUse;
        Title = StringLoader.Get("UPDATE_MOBILE_SHEETS");
        installButton.Content = StringLoader.Get("D_INSTALL");

        var preferencesDoc = new PreferenceDocument("values.xml");
        preferencesDoc.Open(true);
        Icon = CommonUtils.GetIcon(MaterialIconKind.FileUpload);

        var folderPath =
            Environment.GetFolderPath(Environment.SpecialFolder
                .ApplicationData); //Windows. should be : "C:\Users\<USER>\AppData\Roaming"
        // If ApplicationData resolves to an empty path, the app's own folder is used instead.
        if (folderPath.Length == 0)
            folderPath = FileUtils.GetAppFolder("com.milebex.MobileSheetsCompanion");
        cacheFolder = folderPath + Path.DirectorySeparatorChar + "MobileSheets";
        // Created here so that Check's FileStream can create the cache file inside it.
        if (!Directory.Exists(cacheFolder)) Directory.CreateDirectory(cacheFolder);

        var screen = Screens.ScreenFromWindow(this);
        if (screen != null)
        {
            // Room left under 70% of the screen height in scaled units; for a 2160-pixel screen at
            // scaling 2 that is 756, so an 800-high window gets a height of 756.
            var max = screen.Bounds.Height * 0.7 / screen.Scaling - Height;
            if (max < 0)
            {
                var newHeight = Math.Floor((screen.Bounds.Height * 0.7) / screen.Scaling);
                Height = newHeight;
            }
        }

        Loaded += UpdateDialog_Loaded;
    }

    private Window? _owner;
    private ReleaseInfo? _release;

    /// <summary>The feed's releases for a found release; Install hands that release back (ShowCustomDialog).</summary>
    public UpdateDialog(Window owner, ReleaseInfo release, string currentVersion) : this()
    {
        _owner = owner;
        _release = release;
    }

    /// <summary>
    /// Needs the constructor that takes an owner; the task completes with the result passed to
    /// Close.
    /// </summary>
    public Task<UpdateDialogResult?> ShowCustomDialog() => ShowDialog<UpdateDialogResult?>(_owner!);

    private async void UpdateDialog_Loaded(object? sender, RoutedEventArgs e)
    {
        // Detached first so the feed is fetched only once per dialog.
        Loaded -= UpdateDialog_Loaded;
        await Check();

        var screen = Screens.ScreenFromWindow(this);
        double? bottom = null;
        // Distance from the window's bottom edge to the screen's bottom; a negative value means
        // the window runs off the screen.
        if (screen != null) bottom = (screen.Bounds.Height / screen.Scaling) - (Position.Y + Bounds.Height);
        if (screen != null && bottom < 0)
        {
            // A window taller than 70% of the screen is moved to the top and shrunk; otherwise its
            // top is moved down by the spare room.
            double dif = (screen.Bounds.Height * 0.7 / screen.Scaling) - Bounds.Height;
            if (dif < 0)
            {
                Position = new(Position.X, 0);
                //make window smaller
                Height = Math.Floor((screen.Bounds.Height * 0.7) / screen.Scaling);
            }
            else
            {
                Position = new(Position.X, (int)dif);
            }
        }
    }

    private void OpenDownloadDialog(object? sender, RoutedEventArgs e)
    {
        // Opened for a found release (ShowCustomDialog): the caller installs it.
        if (_release != null)
        {
            // Hands the release back to the caller of ShowCustomDialog instead of downloading
            // here.
            Close(new UpdateDialogResult { ShouldInstall = true, Release = _release });
            return;
        }
        var dialog = new InstallerDownloadDialog();
        dialog.ShowDialog(this);
    }

    /// <summary>The update feed's address for a language code (empty: none).</summary>
    public static string FeedUrl(string lang)
    {
        // The host comes from the environment variable or the default; "de-DE" gives
        // "/pro/update_mobilesheets.php?lang=de-DE&md=WINDOWS" after the host.
        var update = (Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST") ?? "https://downloads.example") + "/pro/update_mobilesheets.php";
        if (lang.Length > 0)
            update += "?lang=" + lang + "&md=WINDOWS";
        else
            update += "?md=WINDOWS";
        return update;
    }

    private async Task Check()
    {
        var update = FeedUrl(lang);
        // A network error is reported here, not thrown into the async void Loaded handler; the
        // dialog shows what it has.
        try
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(update));
            var httpClient = new HttpClient();
            // Reading headers only lets the body be copied to the cache file in 4096-byte chunks
            // instead of being buffered whole.
            var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            using (var stream = new FileStream(cacheFolder + Path.DirectorySeparatorChar + "update_mobilesheets.xml",
                       FileMode.Create))
            {
                using (var contentStream = await response.Content.ReadAsStreamAsync())
                {
                    var contentLength = new ulong();
                    if (response.Content.Headers.TryGetValues("Content-Length", out var values))
                        foreach (var value in values)
                            if (ulong.TryParse(value, out contentLength))
                                break;
                    var read = 0;
                    var buffer = new byte[4096];
                    long total = 0;
                    while ((read = await contentStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        total += read;
                        stream.Write(buffer, 0, read);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ExceptionHandler.HandleException(ex);
        }
        // Runs even after a failed download and reads whatever cache file exists.
        ShowVersions();
    }

    void ShowVersions()
    {
        var doc = new XmlDocument();
        try
        {
            doc.Load(cacheFolder + Path.DirectorySeparatorChar + "update_mobilesheets.xml");
            // The first child's next sibling is the root element when the file starts with an XML
            // declaration; its "update" children are listed.
            var list = doc.FirstChild.NextSibling.SelectNodes("update");
            foreach (XmlNode node in list)
            {
                var ui = new Node();
                ui.Note = node.Attributes["note"].Value;

                var subList = node.SelectNodes("DESCRIPTION/ENTRY");
                foreach (XmlNode item in subList)
                {
                    // The list is created only when an update has at least one entry, so updates
                    // with no entries keep a null SubNodes.
                    if (ui.SubNodes == null)
                        ui.SubNodes = new ObservableCollection<Node>();
                    ui.SubNodes.Add(new Node(item.InnerText));
                }

                updateNodes.Add(ui);
            }

            // Reached only after every update has parsed, so a parse error leaves the file in
            // place; the tree still shows the nodes added before the error.
            File.Delete(cacheFolder + "/" + "update_mobilesheets.xml");
        }
        catch (Exception ex)
        {
        }

        tree.ItemsSource = updateNodes;
        try
        {
            // Expands at most the first three tree containers that have been realized.
            var treeViewItems = tree.GetRealizedTreeContainers().ToList();
            var leng = Math.Min(3, treeViewItems.Count);
            for (var i = 0; i < leng; i++) tree.ExpandSubTree(treeViewItems[i] as TreeViewItem);
        }
        catch (Exception ex)
        {
        }
    }

    private void updateTree_SizeChanged(object? sender, SizeChangedEventArgs e)
    {
        // Keeps the tree 40 units narrower than the area it sits in.
        tree.MaxWidth = e.NewSize.Width - 40;
    }
}

/// <summary>
/// Result of ShowCustomDialog; this dialog sets only ShouldInstall and Release, never CreateBackup.
/// </summary>
public class UpdateDialogResult
{
    public bool ShouldInstall { get; set; }
    public ReleaseInfo? Release { get; set; }
    public bool CreateBackup { get; set; }
}
