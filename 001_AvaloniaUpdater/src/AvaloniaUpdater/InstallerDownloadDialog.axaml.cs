/*
 * Downloads an installer executable into a per-user data folder while showing progress, then runs
 * it and exits the app. The constructor picks the file name by process architecture, builds the
 * folder path under application data, and hooks Loaded so the download starts once the dialog is
 * shown, but not in the designer. DownloadInstaller streams the response in 4096-byte chunks,
 * posts each percentage to the UI thread, and polls the _canceled flag that btnCancel_Click sets.
 * On failure it shows an error dialog and closes with false.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Avalonia.Threading;
using MobileSheetsPro;
using Colors = Avalonia.Media.Colors;


namespace AvaloniaUpdater
{
    public partial class InstallerDownloadDialog : Window
    {
        private string? _dataFolder;
        /// <summary>
        /// The constructor swaps in the x86 variant for 32-bit x86 processes; this name is used
        /// both in the download URL and as the saved file name.
        /// </summary>
        private string _instName="MobileSheetsCompanion.exe";
        /// <summary>
        /// Set by the cancel button and checked after each read; once it is true, the loop returns
        /// without writing more data or running the installer.
        /// </summary>
        private bool _canceled = false;

        public InstallerDownloadDialog()
        {
            InitializeComponent();

            if (ActualThemeVariant == ThemeVariant.Light)
            {
                Background = new SolidColorBrush(Colors.White);
            }
            else
            {
                Background = new SolidColorBrush(Colors.Black);
            }

            if (RuntimeInformation.ProcessArchitecture == Architecture.X86)
            {
                _instName = "MobileSheetsCompanionx86.exe";
            }

            string appdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (appdataFolder.Length == 0L)
            {
                appdataFolder = FileUtils.GetAppFolder("AppData");
            }

            this._dataFolder = $"{appdataFolder}{Path.DirectorySeparatorChar}MobileSheetsProCompanion";

            Title = StringLoader.Get("downloading_msg", _instName);

            if (!Design.IsDesignMode)
            {
                Loaded += InstallerDownloadDialog_Loaded;
            }
            
            SetMaximum(100);
        }

        public void SetMaximum(int maximum)
        {
            progressBar.IsVisible = true;
            progressText.IsVisible = true;
            progressBar.Maximum = maximum;
            btnCancel.Margin = new Avalonia.Thickness(0, 15, 0, 0);
            OnSizeUpdated();
        }

        /// <summary>
        /// Measures the content at a width of 500 with unlimited height, takes its desired size,
        /// and caps the width at 500; when there is an owner window, the dialog is centred over it
        /// and shifted by fixed offsets of 45 and 102.
        /// </summary>
        private void OnSizeUpdated()
        {
            border.Measure(new Avalonia.Size(500, double.PositiveInfinity));
            Width = border.DesiredSize.Width;
            Height = border.DesiredSize.Height;
            if (Width > 500)
            {
                Width = 500;
            }

            if (Owner is Window w)
            {
                Position = new Avalonia.PixelPoint((int)(w.Position.X + (w.Bounds.Width - Width) / 2 + 45), (int)(w.Position.Y + (w.Bounds.Height - Height) / 2 + 102));
            }
        }

        public void SetProgress(int progress)
        {
            progressBar.Value = progress;
            // Maximum is a double, so this is not integer division; for example, progress 37 with
            // maximum 100 gives 0.37, shown as "37%".
            progressText.Text = ((int)((progress / progressBar.Maximum) * 100)) + "%";
        }

        private async void InstallerDownloadDialog_Loaded(object? sender, RoutedEventArgs e)
        {
            await DownloadInstaller();
        }

        public void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Title = StringLoader.Get("canceling_download");
            _canceled = true;
            Close(false);
        }

        private async Task DownloadInstaller()
        {
            try
            {
                // The MOBILESHEETS_DOWNLOAD_HOST environment variable overrides the default host,
                // and the installer name is appended after a slash.
                var request = new HttpRequestMessage(HttpMethod.Get, (Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST") ?? "https://www.downloads.example") + "/" + _instName);

                var httpClient = new HttpClient();
                var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

                Directory.CreateDirectory(_dataFolder);
                using (var outputFile = new FileStream(_dataFolder + Path.DirectorySeparatorChar + _instName, FileMode.Create))
                {
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        ulong fileLength = 0;

                        // Uses the first Content-Length value that parses; if none does,
                        // fileLength stays 0.
                        if (response.Content.Headers.TryGetValues("Content-Length", out var values))
                        {
                            foreach (var value in values)
                            {
                                if (ulong.TryParse(value, out fileLength))
                                {
                                    break;
                                }
                            }
                        }

                        int read;
                        byte[] responseBytes = new byte[4096];
                        long total = 0;

                        do
                        {
                            read = await responseStream.ReadAsync(responseBytes, 0, responseBytes.Length);

                            if (_canceled)
                            {
                                return;
                            }

                            if (read > 0)
                            {
                                total += read;
                                outputFile.Write(responseBytes, 0, read);

                                // For example, 2048 of 8192 bytes gives 25; with fileLength 0 the
                                // double division gives infinity, so Math.Min shows 100 from the
                                // first chunk onward.
                                var percentage = (int)(Math.Min(100, ((double)total / (double)fileLength) * 100.0));

                                // Controls must be changed on the UI thread, and awaiting the
                                // update means the next read starts only after the bar has
                                // changed.
                                await Dispatcher.UIThread.InvokeAsync(() => {
                                    progressBar.Value = percentage;
                                    progressText.Text = percentage + "%";
                                });
                            }
                        }
                        while (read != 0);
                    }
                }

                // Reached only after both using blocks have closed the streams, so the file is
                // fully written before adb processes are stopped and the installer starts.
                KillAdb();

                Process.Start(_dataFolder + Path.DirectorySeparatorChar + _instName);
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                // Failures in the request, the file writing or the launch all end here, and the
                // message includes the full target path.
                await CommonUtils.ShowDialog(this, StringLoader.Get("unable_run_installer_msg", _dataFolder + Path.DirectorySeparatorChar + _instName), StringLoader.Get("unable_run_installer_title"));
                Close(false);
            }
        }

        /// <summary>
        /// Kills only processes named adb whose executable path contains this assembly's folder;
        /// any exception, such as denied access to MainModule, silently ends the whole loop.
        /// </summary>
        private void KillAdb()
        {
            var installFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                foreach (var p in Process.GetProcesses())
                {
                    if (p.ProcessName.Equals("adb"))
                    {
                        if (p.MainModule.FileName.Contains(installFolder))
                        {
                            p.Kill();
                        }
                    }
                }
            }
            catch (Exception)
            { //access denied sometimes
            }
        }

    }
}
