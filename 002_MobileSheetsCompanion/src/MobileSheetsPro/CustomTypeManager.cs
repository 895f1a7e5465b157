using System.ComponentModel.Design;
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using CsvHelper;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro.Models;
using MsBox.Avalonia.Enums;

namespace MobileSheetsPro.Utils
{
    /// <summary>
    /// The library's set lists as the group list of GroupControl (GroupControl.GroupList) sees them: one CustomType per set
    /// list, made once and shared by every list; saving writes their songs into the set lists.
    /// </summary>
    public static class CustomTypeManager
    {
        private static readonly ConditionalWeakTable<Setlist, CustomType> _types = new();
        private static readonly List<WeakReference<List<CustomType>>> _lists = new();

        private static LibraryDataManager Ldm => MobileSheetsCommonApp.Instance.Ldm;

        private static CustomType Get(Setlist setlist) => _types.GetValue(setlist, s =>
        {
            var type = new CustomType { Id = s.Id, Name = s.Name };
            foreach (var song in s.Songs)
                type.Songs.TryAdd(song.Title.ToLower(), song);
            return type;
        });

        /// <summary>A list of its own (changing it changes no other) of the shared groups.</summary>
        public static List<CustomType> GetGroupNames()
        {
            var list = Ldm?.Setlists.Select(Get).ToList() ?? new List<CustomType>();
            _lists.Add(new WeakReference<List<CustomType>>(list));
            return list;
        }

        /// <summary>The list holding the group gets the set lists made since.</summary>
        public static void RefreshList(CustomType group)
        {
            foreach (var weak in _lists)
                if (weak.TryGetTarget(out var list) && list.Contains(group))
                    list.AddRange(Ldm.Setlists.Select(Get).Except(list).ToList());
        }

        public static bool GetGroup(string name, out CustomType? group)
        {
            var setlist = Ldm?.Setlists.Find(s => s.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            group = setlist == null ? null : Get(setlist);
            return group != null;
        }

        public static void CreateGroup(string name) => CreateGroup(new CustomType { Name = name });

        /// <summary>A library set list is made for the group, which then stands for it.</summary>
        public static void CreateGroup(CustomType group)
        {
            var setlist = Ldm.AddSetlist(group.Name);
            if (setlist == null)
                return;
            group.Id = setlist.Id;
            _types.AddOrUpdate(setlist, group);
        }

        public static void UpdateGroup(CustomType group) => Ldm.RenameGroup(Ldm.SetlistMapping.Get(group.Id), group.Name);

        /// <summary>The group's library songs go into its set list, and the lists show them.</summary>
        public static void RefreshUIList(CustomType group)
        {
            Save(group);
            MobileSheetsCommonApp.Instance.MainWindow?.mainWindow?.RefreshEditors();
        }

        /// <summary>Every group's library songs go into its set list; gives the groups' song orders.</summary>
        public static LibraryFile SaveGroupOrders()
        {
            var file = new LibraryFile();
            foreach (var group in GetGroupNames())
            {
                Save(group);
                file.Items.Add((group.Id, group.Songs.Values.Select(s => s.Id).ToList()));
            }
            return file;
        }

        /// <summary>The saved song order of the group of that name.</summary>
        public static LibraryFile GetCustomLibrary(string name)
        {
            var file = new LibraryFile();
            if (GetGroup(name, out var group))
                file.Items.Add((group!.Id, group.Songs.Values.Select(s => s.Id).ToList()));
            return file;
        }

        private static void Save(CustomType group)
        {
            var setlist = Ldm.SetlistMapping.Get(group.Id);
            if (setlist == null)
                return;
            foreach (var song in group.Songs.Values)
                if (song.Id > 0 && !setlist.Songs.Contains(song))
                    Ldm.AddSongToGroup(setlist, song);
        }
    }

    /// <summary>Reads a set-list mapping CSV (the header GroupControl.GroupList exports: Setlist, Title, Artist, Song Key, Tempo, Section List).</summary>
    public static class CsvReaderService
    {
        /// <summary>The rows of a mapping CSV by set list name.</summary>
        public class CsvData
        {
            private readonly Dictionary<string, List<DataPoint>> _dataPoints = new();

            public bool HasDataPoints => _dataPoints.Count > 0;

            public Dictionary<string, List<DataPoint>> GetDataPoints() => _dataPoints;
        }

        /// <summary>
        /// Each row's song is the library's song of that title (the last one, as the library's title
        /// look-up gives), else a new song of id 0 with it; all rows of one set list share one
        /// ListType. A file without the Setlist, Title or Section List column gives null.
        /// </summary>
        public static CsvData? GetCsvData(string file)
        {
            var data = new CsvData();
            var types = new Dictionary<string, CustomType>();
            try
            {
                using var csv = new CsvReader(new StreamReader(file), CultureInfo.InvariantCulture);
                csv.Read();
                csv.ReadHeader();
                while (csv.Read())
                {
                    string setlist = csv.GetField("Setlist") ?? "";
                    string title = csv.GetField("Title") ?? "";
                    var song = MobileSheetsCommonApp.Instance.Ldm?.Songs.FindLast(s => s.Title == title) ?? new Song { Id = 0, Title = title };
                    if (!types.TryGetValue(setlist, out var type))
                        types[setlist] = type = new CustomType { Name = setlist };
                    song.ListType = type;
                    if (!data.GetDataPoints().TryGetValue(setlist, out var points))
                        data.GetDataPoints()[setlist] = points = new List<DataPoint>();
                    points.Add(new DataPoint { Song = song, Info = csv.GetField("Section List") ?? "" });
                }
            }
            catch (CsvHelperException)
            {
                return null;
            }
            return data;
        }
    }

    public static class SongInfoParser
    {
        /// <summary>"name:time" gives the name and the time value; with no ':' the time value is "0".</summary>
        public static (string, string) GetSongNameAndTimeValue(string info)
        {
            int colon = info.LastIndexOf(':');
            return colon < 0 ? (info.Trim(), "0") : (info[..colon].Trim(), info[(colon + 1)..].Trim());
        }
    }

    public static class SectionListGeneratorExtensions
    {
        public static string GetRandomCustomSectionListName() => "Custom " + Random.Shared.Next(1000, 10000);
    }

    /// <summary>Tells the filter states (each FilterState there is) that a group list's selection or mode changed.</summary>
    public static class FilterEvents
    {
        private static readonly List<WeakReference<IFilterState>> _states = new();

        public static void Observe(IFilterState state) => _states.Add(new WeakReference<IFilterState>(state));

        /// <summary>The list writes its selected groups into each state.</summary>
        public static void NotifyObservers(GroupControl source)
        {
            foreach (var weak in _states.ToList())
                if (weak.TryGetTarget(out var state))
                    source.ReceiveNotification(state);
        }
    }

    /// <summary>Messages in the project's message box (ViewUtils.GetMessageBoxStandard).</summary>
    public static class MessageBox
    {
        /// <summary>In the order of ButtonEnum.</summary>
        public enum MessageBoxButtons { Ok }

        public static Task Show(string? text) => Show("", text);

        public static Task Show(string title, string? text, MessageBoxButtons buttons = MessageBoxButtons.Ok)
            => ViewUtils.GetMessageBoxStandard(title, text ?? "", (ButtonEnum)buttons).ShowAsync();
    }

    public static class UiDialogs
    {
        /// <summary>The text typed in GroupNameDialog, with the prompt as its message; null when cancelled.</summary>
        public static async Task<string?> InputText(string title, string prompt, string? defaultValue = null)
        {
            var text = new TaskCompletionSource<string?>();
            var dialog = new GroupNameDialog(defaultValue ?? "", title, false, false) { NewGroupListener = name => text.TrySetResult(name) };
            dialog.DisplayCustomMessage(prompt);
            // OK closes the dialog before it hands over the name, so closing gives null only after that.
            dialog.Closed += (_, _) => Avalonia.Threading.Dispatcher.UIThread.Post(() => text.TrySetResult(null));
            _ = dialog.ShowDialog(MobileSheetsCommonApp.Instance.MainWindow);
            return await text.Task;
        }
    }

    public static class RuntimeCapabilities
    {
        public static bool IsDesktop => OperatingSystem.IsWindows() || OperatingSystem.IsLinux() || OperatingSystem.IsMacOS();
    }

    public static class AppFileHelper
    {
        public static async Task<IReadOnlyList<IStorageFile>?> PickFilesAsync(Control owner)
        {
            var topLevel = TopLevel.GetTopLevel(owner);
            return topLevel == null ? null : await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions());
        }
    }
}

namespace MobileSheetsPro.Database.Tables
{
    /// <summary>The library's songs.</summary>
    public static class SongLibrary
    {
        /// <summary>By id.</summary>
        public static Dictionary<int, Song> GetSongs() => MobileSheetsCommonApp.Instance.Ldm?.SongMapping ?? new Dictionary<int, Song>();
    }
}

namespace MobileSheetsPro
{
    /// <summary>Files the views write and read.</summary>
    public interface IFileService
    {
        string CacheDirectory { get; }
        Task WriteStringToFileAsync(string text, string path);
        string ReadFileText(string path);
    }

    public class FileService : IFileService
    {
        /// <summary>The services App gives the views: this file service.</summary>
        public static IServiceProvider CreateServices()
        {
            var services = new ServiceContainer();
            services.AddService(typeof(IFileService), new FileService());
            return services;
        }

        public string CacheDirectory => StorageConfig.CacheDir;

        public async Task WriteStringToFileAsync(string text, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            await System.IO.File.WriteAllTextAsync(path, text);
        }

        public string ReadFileText(string path) => System.IO.File.ReadAllText(path);
    }
}

namespace MobileSheetsPro.Platforms
{
    /// <summary>Opens a file in the platform's text editor (none is registered on the desktop).</summary>
    public interface IExternalEditorService
    {
        Task OpenTextFile(string path);
    }
}

namespace MobileSheetsPro.View_Models
{
    public static class FilterDashboardViewModel
    {
        /// <summary>A page with each group's name and its songs' titles.</summary>
        public static string ConvertGroupsToHtml(List<CustomType> groups)
        {
            var html = new System.Text.StringBuilder("<html><body>");
            foreach (var group in groups)
            {
                html.Append("<h2>").Append(WebUtility.HtmlEncode(group.Name)).Append("</h2><ol>");
                foreach (var song in group.Songs.Values)
                    html.Append("<li>").Append(WebUtility.HtmlEncode(song.Title)).Append("</li>");
                html.Append("</ol>");
            }
            return html.Append("</body></html>").ToString();
        }
    }
}
