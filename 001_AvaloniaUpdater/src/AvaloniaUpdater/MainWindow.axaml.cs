using System.Collections.ObjectModel;
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaUpdaterCore;

namespace AvaloniaUpdater
{
    /// <summary>
    /// Lists the releases of the update feed (a release's notes under its title) and installs the latest one.
    /// </summary>
    public partial class MainWindow : Window
    {
        public ObservableCollection<Release> Releases { get; } = new();

        public MainWindow()
        {
            InitializeComponent();
            tree.ItemsSource = Releases;
            if (!Design.IsDesignMode)
            {
                Loaded += async (_, _) => await LoadReleases();
            }
        }

        /// <summary>
        /// Reads the feed 002's UpdateDialog reads: &lt;update note="title"&gt;&lt;DESCRIPTION&gt;&lt;ENTRY&gt;note… per release.
        /// When the feed can't be had the list stays empty.
        /// </summary>
        public async Task LoadReleases()
        {
            var url = (Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST") ?? "https://downloads.example") + "/pro/update_mobilesheets.php?md=WINDOWS";
            try
            {
                var feed = XDocument.Parse(await new HttpClient().GetStringAsync(url));
                foreach (var update in feed.Root!.Elements("update"))
                {
                    var release = new Release { Title = (string?)update.Attribute("note") ?? "", IsExpanded = true };
                    foreach (var entry in update.Elements("DESCRIPTION").Elements("ENTRY"))
                    {
                        release.Notes.Add(entry.Value);
                    }
                    Releases.Add(release);
                }
            }
            catch (Exception)
            {
            }
        }

        private async void OpenDownloadDialog(object? sender, RoutedEventArgs e)
        {
            await new InstallerDownloadDialog().ShowDialog(this);
        }
    }
}
