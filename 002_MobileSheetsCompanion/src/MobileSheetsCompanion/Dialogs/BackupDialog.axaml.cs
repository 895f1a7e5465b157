/*
 * Lets the user stream a backup from a ConnectionHandler into a local file they pick in a save
 * dialog. The start folder for that dialog is remembered in a preference document. Start opens a
 * FileStream and BinaryWriter before asking the handler for the backup. The handler then reports
 * through the public On… callbacks: chunk data is written straight to the file, while label and
 * progress updates are posted to the UI thread. The shared transferInProgress flag gates every
 * chunk and progress callback. Completion, failure and confirmed cancellation each close the
 * writer and stream, and failure and cancellation also delete the partial file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.Base;
using MsBox.Avalonia;
using SkiaSharp;
using System;
using System.IO;
using System.Threading.Tasks;
using Utility;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Material.Icons;
using MobileSheetsPro;
using File = System.IO.File;

namespace MobileSheetsCompanion.Dialogs;

public partial class BackupDialog : Window
{
    public static int BACKUP_VERSION_1_CODE = 1234567890;
    public static int BACKUP_VERSION_2_CODE = 1234567891;
    public static int BACKUP_VERSION_3_CODE = 1234567892;
    public static int BACKUP_VERSION_4_CODE = 1234567893;
    public static int BACKUP_VERSION_5_CODE = 1234567894;
    public static int BACKUP_VERSION_6_CODE = 1234567895;

    public static long MAGIC_KEY = 1287706427353294236L;

    private Window? owner = null;
    private ConnectionHandler? handler = null;
    private Action<int>? setBytesAction = null;
    private Action<double>? setProgressAction = null;
    /// <summary>
    /// Set when Start is pressed and cleared on completion, failure, cancellation or a start error;
    /// while false, new-file and progress callbacks are dropped.
    /// </summary>
    private bool transferInProgress = false;
    /// <summary>
    /// Created anew on each Start with FileMode.Create, so an existing file at the chosen path is
    /// truncated; the writer wraps this stream and both are closed together.
    /// </summary>
    private FileStream? fs = null;
    private BinaryWriter? writer = null;
    /// <summary>
    /// Recomputed for each announced file and decides whether remaining-size updates are shown in
    /// the bytes label.
    /// </summary>
    private bool needTotal = false;
    private string backupFilePath = "";

    private bool needAudio = true;
    private bool needSongs = true;

    public BackupDialog() {
        InitializeComponent();
        btnStart.Click += btnStart_Click;
        btnCancel.Click += btnCancel_Click;
    }

    /// <summary>
    /// The two UI setters are stored as delegates so progress callbacks can post them to the
    /// dispatcher.
    /// </summary>
    public BackupDialog(ConnectionHandler handler, Window owner) : this() {
        this.handler = handler;
        this.owner = owner;
        Icon = CommonUtils.GetIcon(MaterialIconKind.BackupRestore);
        this.setBytesAction = InternalSetBytesReceived;
        this.setProgressAction = InternalSetProgress;

        Loaded += OnLoaded;
    }
    
    private void OnLoaded(object? sender, RoutedEventArgs e) {
        // Unsubscribes first so the Cancel button is focused only on the first load.
        this.Loaded -= OnLoaded;
        btnCancel.Focus();
    }

    public bool NeedAudio => needAudio;

    private void InternalSetBytesReceived(int total) {
        bytesReceived.Text = total.ToString();
    }

    private void InternalSetProgress(double progress) {
        // Progress arrives as a fraction; for example, 0.456 sets the bar to 45.6 and the label to
        // "45%", because the int cast truncates.
        progressBar.Value = progress * 100.0;
        int pct = (int)(progress * 100.0);
        txtPercent.Text = $"{pct}%";
    }

    private async void InternalOnBackupComplete() {
        // The flag is captured before clearing so the success message appears only if the transfer
        // was still active; if showing it or closing fails, the window is hidden instead.
        bool wasInProgress = transferInProgress;
        transferInProgress = false;
        try {
            writer!.Close();
            fs!.Close();
            writer.Dispose();
            fs.Dispose();
        }
        catch (Exception) {
            //ignore
        }
        btnStart.IsEnabled = true;
        txtStatus.Text = StringLoader.Get("S2291");
        try {
            if (wasInProgress) {
                await CommonUtils.ShowDialog(this, StringLoader.Get("S2255", txtFilePath.Text!));
            }
            Close(true);
        }
        catch (Exception) {
            try {
                Hide();
            }
            catch (Exception) {
                //ignore
            }
        }
    }

    public void OnBackupTransferred() {
        // Uses synchronous Invoke, unlike the progress callbacks, so completion handling runs on
        // the UI thread before this call returns.
        Dispatcher.UIThread.Invoke(() => InternalOnBackupComplete());
    }

    public void InternalOnBackupNewFile(string? path, string? title, int totalBytes) {
        if (path == null && title == null) {
            txtFile.Text = StringLoader.Get("S2313");
            txtCurrentPath.Text = "S2344";
        }
        else {
            txtFile.Text = title;
            txtCurrentPath.Text = path;
        }

        // A total of 4999 leaves needTotal false and shows the placeholder text, while 5000 turns
        // on remaining-size updates.
        needTotal = totalBytes >= 5000;
        bytesReceived.Text = needTotal ? totalBytes.ToString() : "S2312";
    }

    public void OnBackupNewFile(string path, string title, int totalBytes) {
        // Ignored once the transfer has finished, failed or been cancelled.
        if (!transferInProgress) {
            return;
        }
        Dispatcher.UIThread.InvokeAsync(() => InternalOnBackupNewFile(path, title, totalBytes));
    }

    /// <summary>
    /// The chunk is written on the calling thread in arrival order; only the label update is posted
    /// to the UI thread, and only for positive values when needTotal is set.
    /// </summary>
    public void OnBackupProgress(int kbRemaining, byte[] buf, int offset, int len) {
        if (!transferInProgress) {
            return;
        }
        if (needTotal && kbRemaining > 0) {
            // we need to offload this to the UI thread
            Dispatcher.UIThread.InvokeAsync(() => setBytesAction!(kbRemaining));
        }

        writer!.Write(buf, offset, len);
    }

    public void OnBackupProgress(double percent) {
        if (!transferInProgress) {
            return;
        }
        // we need to offload this to the UI thread
        Dispatcher.UIThread.InvokeAsync(() => setProgressAction!(percent));
    }

    public void SetText(string msg) {
        txtStatus.Text = msg;
    }

    /// <summary>
    /// Closes the file and removes the partial backup; the message and Close are attempted only
    /// while the window is still visible and loaded.
    /// </summary>
    public async Task BackupFailed() {
        transferInProgress = false;
        btnStart.IsEnabled = true;
        writer!.Close();
        fs!.Close();
        writer.Dispose();
        fs.Dispose();
        if (File.Exists(backupFilePath)) {
            try {
                File.Delete(backupFilePath);
            }
            catch (Exception e) {
                // ignore this
            }
        }

        // Each UI step is wrapped separately, so a failure to show the message still lets the
        // close be attempted.
        if (IsVisible && IsLoaded) {
            try {
                await CommonUtils.ShowDialog(this, StringLoader.Get("S2313"));
            }
            catch (Exception e) {
                //can just ignore this
            }

            try {
                Close(false);
            }
            catch (Exception e) {
                //ignore
            }
        }
    }

    public void OnBackupFailed() {
        // Moves the failure handling onto the UI thread.
        Dispatcher.UIThread.Invoke(BackupFailed);
    }

    private async void OnFileChoose(object? sender, RoutedEventArgs e) {
        IStorageFolder? startFolder = null;
        // first try pref and default
        PreferenceDocument pref = new PreferenceDocument("S1693");
        // The stored folder is used only if it is non-empty and still exists on disk; otherwise
        // the picker chooses its own start location.
        if (pref.Open(true)) {
            var folder = pref.GetString("S1692", "");
            if (folder.Length > 0 && Directory.Exists(folder)) {
                var dir = await StorageProvider.TryGetFolderFromPathAsync(folder);
                if (dir != null) {
                    startFolder = dir;
                }
            }
        }
        var options = new FilePickerSaveOptions {
            Title = StringLoader.Get("S1684"),
            SuggestedFileName = $"{"S1688"}{DateTime.Now.ToString("S1755")}{"S1708"}",
            DefaultExtension = "S1704",
            SuggestedStartLocation = startFolder,
            ShowOverwritePrompt = true,
            FileTypeChoices = new FilePickerFileType[] { FileUtils.MsbType }
        };
        var file = await StorageProvider.SaveFilePickerAsync(options);
        if (file != null) {
            var path = CommonUtils.LocalPath(file);
            var dir = Path.GetDirectoryName(path);
            // The chosen file's directory is saved back so the next backup opens there.
            pref.PutValue("S1692", dir);
            pref.Commit();
            txtFilePath.Text = path;
            // Start is enabled only when the picker produced a non-empty path.
            btnStart.IsEnabled = txtFilePath.Text != null && txtFilePath.Text.Length > 0;
        }
    }

    public async void btnStart_Click(object? sender, RoutedEventArgs e) {
        btnStart.IsEnabled = false;
        try {
            // The flag and file are set up before RequestBackup, so callbacks that arrive during
            // the request are accepted and have a writer to write to.
            transferInProgress = true;
            backupFilePath = txtFilePath.Text ?? "";
            needAudio = cbAudio.IsChecked == true;
            needSongs = cbSongs.IsChecked == true;
            fs = new FileStream(backupFilePath, FileMode.Create);
            writer = new BinaryWriter(fs);
            txtStatus.Text = StringLoader.Get("S2352");
            await handler!.RequestBackup(needAudio, needSongs);
        }
        catch (Exception exc) {
            // A failure such as being unable to create the file resets the state and shows the
            // exception text.
            transferInProgress = false;
            btnStart.IsEnabled = true;
            await CommonUtils.ShowDialog(this, "S2227" + exc.ToString());
        }
    }

    public async void btnCancel_Click(object? sender, RoutedEventArgs e) {
        // During a transfer, Cancel asks for confirmation instead of closing; otherwise it closes
        // with a false result.
        if (transferInProgress) {
            await CancelBackup();
        }
        else {
            Close(false);
        }
    }

    private async Task CancelBackup() {
        var dialog = MessageBoxEx.Create(StringLoader.Get("CancelBackupTitle"), StringLoader.Get("CancelBackupMessage"));
        // Only the Yes button stops the transfer; No dismisses the prompt and the transfer
        // continues.
        dialog.SetPositiveButton(StringLoader.Get("Yes"), ConfirmCancelBackup);
        dialog.SetNegativeButton(StringLoader.Get("No"), null);
        await dialog.ShowDialog(this);
    }

    /// <summary>
    /// Clears the flag and closes the local file before telling the connection to cancel, so chunks
    /// arriving meanwhile are not written after disposal; the partial file is then removed.
    /// </summary>
    private async Task ConfirmCancelBackup() {
        transferInProgress = false;
        writer!.Close();
        fs!.Close();
        writer.Dispose();
        fs.Dispose();
        await handler!.CancelBackup();
        transferInProgress = false;
        btnStart.IsEnabled = true;
        txtStatus.Text = StringLoader.Get("S2316");
        // Deleting may fail if the file is missing or locked; that is ignored so the dialog still
        // closes.
        try {
            File.Delete(backupFilePath);
        }
        catch (Exception) {
            // ignore
        }
        Close(false);
    }
        
    private async void OnClosing(object? sender, WindowClosingEventArgs args) {
        // Closing during a transfer is vetoed and replaced by the cancel prompt; a confirmed
        // cancel clears the flag first, so its own Close passes through.
        if (transferInProgress) {
            args.Cancel = true;
            await CancelBackup();
        }
    }
}
