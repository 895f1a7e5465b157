using System.Globalization;
using System.Text;
using Avalonia.Platform.Storage;
using Avalonia.Controls;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsPro;

public static partial class CommonUtils
{
    public const string EMPTY_STR = "";

    /// <summary>Joins the picked folders in the batch import's path box and a typed keyword or custom
    /// value onto the one a file gave (keywords are read back split on ',').</summary>
    public const string FOLDER_SEPARATOR = ", ";

    /// <summary>Adds to target each item of source it does not already hold.</summary>
    public static void AddNonDuplicates<T>(List<T> source, List<T> target)
    {
        foreach (T item in source)
        {
            if (!target.Contains(item))
                target.Add(item);
        }
    }

    /// <summary>
    /// Shows a modal message box over window with an OK button and waits until it is closed; the message
    /// comes before the title, as its callers give them. A window already hidden (the main window hides
    /// itself while it closes) can't own a dialog: nothing shows.
    /// </summary>
    public static async Task ShowDialog(Window window, string message, string title)
    {
        if (!window.IsVisible)
            return;
        var messageBox = MessageBoxEx.Create(title, message);
        messageBox.SetPositiveButton(StringLoader.Get("okText"), null);
        messageBox.HideNegativeButton();
        await messageBox.ShowDialog(window);
    }

    /// <summary>
    /// The same message box with no title.
    /// </summary>
    public static Task ShowDialog(Window window, string message) => ShowDialog(window, message, "");

    /// <summary>The same message box with a title; the buttons asked for are the OK one it always has.</summary>
    public static Task ShowDialog(Window window, string message, string title, MsBox.Avalonia.Enums.ButtonEnum buttons) =>
        ShowDialog(window, message, title);

    /// <summary>The name the library gives its favourites (the language resource's).</summary>
    public static string GetFavoritesAlias() => MobileSheetsCompanion.Lang.Resources.favorites;

    /// <summary>Whether the change log pops up after an update when the user never chose.</summary>
    public static bool DefaultChangelogPrompt() => true;

    /// <summary>
    /// One text block per string, as the items of a combo box.
    /// </summary>
    public static List<TextBlock> GetTextBlockList(IEnumerable<string> items) =>
        items == null ? new List<TextBlock>() : items.Select(item => new TextBlock { Text = item }).ToList();

    /// <summary>A resource carried in the program; throws InvalidOperationException when there is none.</summary>
    public static Stream CreateCachedManifestResourceStream(string name) =>
        typeof(CommonUtils).Assembly.GetManifestResourceStream(name) ?? throw new InvalidOperationException(name);

    /// <summary>Writes the gzip-compressed stream's content to a file.</summary>
    public static void ExtractCompressedToFile(Stream compressed, string path)
    {
        using var output = System.IO.File.Create(path);
        using var gzip = new System.IO.Compression.GZipStream(compressed, System.IO.Compression.CompressionMode.Decompress, true);
        gzip.CopyTo(output);
    }

    public static void HideMinimizeAndMaximizeButtons(Window window)
    {
        window.CanMinimize = false;
        window.CanMaximize = false;
    }

    /// <summary>
    /// Java-style substring from begin up to (not including) end, clamped to the string.
    /// </summary>
    public static string SubstringEx(string str, int begin, int end)
    {
        if (str == null)
            return null;
        begin = Math.Max(0, Math.Min(begin, str.Length));
        end = Math.Max(begin, Math.Min(end, str.Length));
        return str.Substring(begin, end - begin);
    }

    public static string Substring(StringBuilder sb, int begin, int end) => sb.ToString(begin, end - begin);

    public static void Delete(StringBuilder sb, int begin, int end) => sb.Remove(begin, end - begin);

    public static bool AreEqual(double a, double b) => Math.Abs(a - b) < 1e-6;

    /// <summary>
    /// Runs the action once, the next time the control's size changes.
    /// </summary>
    public static void ExecuteOnLayoutChange(Avalonia.Controls.Control control, Action action)
    {
        EventHandler<Avalonia.Controls.SizeChangedEventArgs> handler = null;
        handler = (s, e) =>
        {
            control.SizeChanged -= handler;
            action();
        };
        control.SizeChanged += handler;
    }

    /// <summary>
    /// Equal when the two values match to the given number of decimal places.
    /// </summary>
    public static bool AreEqual(double a, double b, int places) => Math.Abs(a - b) < Math.Pow(10, -places);

    /// <summary>
    /// Removes the item at index and returns it.
    /// </summary>
    public static T RemoveEx<T>(List<T> list, int index)
    {
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static T Last<T>(List<T> list) => list[list.Count - 1];

    public static bool AreEqual(double[] a, double[] b, int places) =>
        a.Length == b.Length && a.Zip(b).All(p => AreEqual(p.First, p.Second, places));

    public static int Limit(int value, int min, int max) => Math.Max(min, Math.Min(max, value));

    public static int SafeParseInt(string str, int defaultValue) =>
        int.TryParse(str?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

    public static float SafeParseFloat(string str, float defaultValue) =>
        float.TryParse(str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

    public static double SafeParseDouble(string str, double defaultValue) =>
        double.TryParse(str?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : defaultValue;

    /// <summary>
    /// The file extension without its dot, or "" when there is none.
    /// </summary>
    public static string GetExtension(string path) => Path.GetExtension(path ?? "").TrimStart('.');

    /// <summary>
    /// An unsigned colour literal as the signed int the colour helpers take.
    /// </summary>
    public static int ToInt32Unchecked(uint value) => unchecked((int)value);

    /// <summary>
    /// Starts a new line in display text.
    /// </summary>
    public const string LineFeedEscapeCode = "\n";

    /// <summary>
    /// Android-style list access.
    /// </summary>
    public static T Get<T>(List<T> list, int index) => list[index];

    /// <summary>
    /// The size in pixels of the screen the main window is on (1920 x 1080 while no window is
    /// open). isPortrait tells whether it is taller than wide; with portraitOrder the shorter side
    /// is X. workingArea leaves out task bars. rawSize, when given, gets the size as reported.
    /// </summary>
    public static NPoint GetScreenSize(bool portraitOrder, ref bool isPortrait, bool workingArea, NSize rawSize = null)
    {
        int width = 1920, height = 1080;
        var window = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        var screen = window?.Screens?.ScreenFromWindow(window) ?? window?.Screens?.Primary;
        if (screen != null)
        {
            var bounds = workingArea ? screen.WorkingArea : screen.Bounds;
            width = bounds.Width;
            height = bounds.Height;
        }
        if (rawSize != null)
        {
            rawSize.Width = width;
            rawSize.Height = height;
        }
        isPortrait = height > width;
        if (portraitOrder && width > height)
            return new NPoint(height, width);
        return new NPoint(width, height);
    }

    public static bool CvTryParseDouble(string value, out double result)
    {
        return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
    }

    public static bool CvTryParseInt(string value, out int result)
    {
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Prepares text for sorting and matching: trimmed, and with accents removed when normalize is set.
    /// </summary>
    public static string FixString(string str, bool normalize)
    {
        str = str.Trim();
        if (!normalize)
            return str;
        var sb = new StringBuilder(str.Length);
        foreach (char c in SafeNormalize(str, NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                sb.Append(c);
        }
        return SafeNormalize(sb.ToString(), NormalizationForm.FormC);
    }

    /// <summary>Normalizes, leaving text that holds invalid code points as it is.</summary>
    public static string SafeNormalize(string str, NormalizationForm form)
    {
        try
        {
            return str.Normalize(form);
        }
        catch (ArgumentException)
        {
            return str;
        }
    }

    /// <summary>The item's path on the local disk, or "" when it has none.</summary>
    public static string LocalPath(IStorageItem item)
    {
        return item?.TryGetLocalPath() ?? "";
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    /// <summary>
    /// A song name from a file path: the file name, without its extension when removeExtension.
    /// </summary>
    /// <summary>The file extension with its dot, or "" when there is none.</summary>
    public static string GetExtensionWithDot(string path) => Path.GetExtension(path ?? "");

    /// <summary>The items written out with the separator between them.</summary>
    public static string ToString<T>(IEnumerable<T> items, string separator) => string.Join(separator, items);

    /// <summary>Runs the action on the UI thread; the task ends when it has run.</summary>
    public static Task StartOnUIThread(Action action) => Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(action).GetTask();

    public static Task StartOnUIThread(Func<Task> action) => Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(action);

    /// <summary>How many files and pages the song holds and their total size.</summary>
    public static string CreateContentSummaryString(Song song)
    {
        long size = song.Files.Sum(f => f.FileSize);
        string sizeText = size < 1024 * 1024 ? (size / 1024.0).ToString("0.#") + " KB" : (size / (1024.0 * 1024.0)).ToString("0.#") + " MB";
        return song.Files.Count + " / " + song.TotalPages + " / " + sizeText;
    }

    /// <summary>The image file as a bitmap at its own size, or null when it can't be read.</summary>
    public static Task<Avalonia.Media.Imaging.Bitmap?> LoadUnscaledBitmapFromFile(string path)
    {
        return Task.Run(() =>
        {
            try
            {
                return System.IO.File.Exists(path) ? new Avalonia.Media.Imaging.Bitmap(path) : null;
            }
            catch (Exception)
            {
                return null;
            }
        });
    }

    public static string ExtractSongName(string path, bool removeExtension)
    {
        return removeExtension ? Path.GetFileNameWithoutExtension(path) : Path.GetFileName(path);
    }

    /// <summary>
    /// The character set a text file is written in, as detected from its bytes, or null when it
    /// can't be read or told.
    /// </summary>
    public static string? DetectCharset(string path)
    {
        try
        {
            using var stream = System.IO.File.OpenRead(path);
            var detector = new Ude.CharsetDetector();
            detector.Feed(stream);
            detector.DataEnd();
            return detector.Charset;
        }
        catch (IOException)
        {
            return null;
        }
    }

    /// <summary>
    /// The page size text files are laid out for: the screen in portrait order.
    /// </summary>
    public static NSize GetTextScreenSize()
    {
        bool isPortrait = false;
        NPoint size = GetScreenSize(true, ref isPortrait, true);
        return new NSize(size.X, size.Y);
    }

    /// <summary>Puts the list in random order.</summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Shared.Next(i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    public static bool AreEqual<T>(IList<T> a, IList<T> b)
    {
        if (a == null || b == null)
            return a == b;
        return a.SequenceEqual(b);
    }

    public static bool IsEqualTo(byte[] a, byte[] b) => AreEqual(a, b);

    public static int HashCode(byte[] bytes)
    {
        var hash = new HashCode();
        hash.AddBytes(bytes);
        return hash.ToHashCode();
    }

    /// <summary>Runs action on the UI thread once, after delayMs milliseconds.</summary>
    public static void RunOnUiAfterDelay(int delayMs, Action action)
    {
        Avalonia.Threading.DispatcherTimer.RunOnce(action, TimeSpan.FromMilliseconds(delayMs));
    }

    /// <summary>Shows text in a toast centred over owner (or on its own without one) for duration ms.</summary>
    public static void ShowCenteredToast(Window? owner, string text, int duration)
    {
        var toast = new ToastWindow(text, duration, Avalonia.Layout.HorizontalAlignment.Center, Avalonia.Layout.VerticalAlignment.Center);
        if (owner != null)
            toast.Show(owner);
        else
            toast.Show();
    }

    /// <summary>Shows msgTxt in a toast at the bottom of owner, aligned by halign, for duration ms.</summary>
    public static void ShowToast(Window? owner, string msgTxt, int duration = 3000, Avalonia.Layout.HorizontalAlignment halign = Avalonia.Layout.HorizontalAlignment.Center)
    {
        var toast = new ToastWindow(msgTxt, duration, halign, Avalonia.Layout.VerticalAlignment.Bottom);
        if (owner != null)
            toast.Show(owner);
        else
            toast.Show();
    }

    /// <summary>Whether the pointer event started on control or on something inside it.</summary>
    public static bool IsFromControl(Control control, Avalonia.Input.PointerEventArgs e)
    {
        return e.Source is Avalonia.Visual source && (source == control || Avalonia.VisualTree.VisualExtensions.IsVisualAncestorOf(control, source));
    }

    /// <summary>Adds every named control under rootView (and rootView itself) to map by its name.</summary>
    public static void FillControlMap(Control rootView, ControlMap map)
    {
        foreach (var control in new[] { rootView }.Concat(Avalonia.LogicalTree.LogicalExtensions.GetLogicalDescendants(rootView).OfType<Control>()))
        {
            if (!string.IsNullOrEmpty(control.Name))
                map[control.Name] = control;
        }
    }

    /// <summary>Sorts in place by the items' natural order, keeping equal items in order.</summary>
    public static void SafeSort<T>(this List<T> list) where T : IComparable<T>
    {
        list.TimSort();
    }

    public static bool IsPathRooted(string path) => Path.IsPathRooted(path);

    public static bool PathIsRooted(string path) => Path.IsPathRooted(path);

    public static string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);

    /// <summary>
    /// Shows message in a message box over the main window, from any thread; without a main
    /// window (no desktop lifetime) nothing is shown.
    /// </summary>
    public static Task PostMessageBox(Avalonia.Threading.Dispatcher dispatcher, string message)
    {
        return dispatcher.InvokeAsync(async () =>
        {
            var window = (Avalonia.Application.Current?.ApplicationLifetime as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            if (window != null)
                await ShowDialog(window, message);
        });
    }

    /// <summary>
    /// The folder that holds path; with noTrailingSeparator false the folder ends with a separator.
    /// </summary>
    public static string GetDirectoryName(string path, bool noTrailingSeparator)
    {
        string dir = Path.GetDirectoryName(path) ?? "";
        return noTrailingSeparator ? dir : dir + Path.DirectorySeparatorChar;
    }

    /// <summary>Makes the combo box list one TextBlock per string (none for a null array).</summary>
    public static void SetTextBlockList(ComboBox comboBox, string[]? texts)
    {
        comboBox.Items.Clear();
        foreach (var text in texts ?? [])
        {
            comboBox.Items.Add(new TextBlock { Text = text });
        }
    }
}
