/*
 * Downloads the companion app's installer for the current platform into a folder under the user's
 * application-data directory and shows the download's progress. When the download finishes, it
 * ends other running copies of the app, starts the installer and exits the process. The
 * constructor picks the file name and target folder and hooks the Loaded event. The Loaded handler
 * sizes the window and starts the download, which streams the response to disk in chunks and posts
 * each percentage to the UI thread. The cancel button sets a flag that the download loop checks
 * between chunks.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class InstallerDownloadDialog : Window
    {
        /// <summary>
        /// Set by the cancel button and read by the download loop after each chunk. Once it is
        /// true, the loop returns without starting the installer.
        /// </summary>
        private bool cancelFlag = false;
        /// <summary>
        /// This is the default for Windows. The constructor overrides it on Linux, on macOS and in
        /// an x86 process. The name is also the last segment of the download URL and the saved
        /// file's name.
        /// </summary>
        private string fileName = "MobileSheetsCompanion_x64.exe";
        private string appDir;

        public InstallerDownloadDialog()
        {
            InitializeComponent();

            if (ActualThemeVariant == Avalonia.Styling.ThemeVariant.Light)
            {
                this.Background = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Colors.White);
            }
            else
            {
                this.Background = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Colors.Black);
            }

            if (OperatingSystem.IsLinux())
            {
                fileName = "MobileSheetsCompanion_arm64_x64.deb";
            }
            else if (OperatingSystem.IsMacOS())
            {
                fileName = "MobileSheetsCompanionDesktop.pkg";
            }
            else
            {
                if (RuntimeInformation.ProcessArchitecture == Architecture.X86)
                {
                    fileName = "MobileSheetsCompanion_x86.exe";
                }
            }

            string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // An empty path falls back to a folder that FileUtils derives from "/home".
            if (dir.Length == 0)
            {
                dir = FileUtils.GetAppFolder("/home");
            }

            // For example, a dir of "/home/user/.config" yields
            // "/home/user/.config/.MobileSheetsPro".
            appDir = dir + Path.DirectorySeparatorChar + ".MobileSheetsPro";

            Title = StringLoader.Get("installer_for", fileName);

            // The download is hooked up only at runtime, never in the designer preview.
            if (!Avalonia.Controls.Design.IsDesignMode)
            {
                Loaded += InstallerDownloadDialog_Loaded;
            }
            SetMaximum(100);
        }

        /// <summary>
        /// Shows the progress controls, sets the bar's maximum and re-sizes the window, since the
        /// visible controls change the content's height.
        /// </summary>
        public void SetMaximum(int maximum)
        {
            progressBar.IsVisible = true;
            progressText.IsVisible = true;
            progressBar.Maximum = maximum;
            btnCancel.Margin = new Avalonia.Thickness(0, 15, 0, 0);
            Resize();
        }

        private void Resize()
        {
            // Measures with the width capped at 500 and an unbounded height, so the window takes
            // the content's desired size.
            border.Measure(new Avalonia.Size(500, Double.PositiveInfinity));

            this.Width = border.DesiredSize.Width;
            this.Height = border.DesiredSize.Height;

            // The desired width can still exceed the constraint, so the width is clamped here.
            if (this.Width > 500) this.Width = 500;

            // When there is an owner window, this window is centred over it and shifted by fixed
            // offsets.
            Window? owner = base.Owner as Window;
            if (owner != null)
            {
                this.Position = new Avalonia.PixelPoint(
                    (int)(owner.Position.X + (owner.Bounds.Width - this.Width) / 2 + 45),
                    (int)(owner.Position.Y + (owner.Bounds.Height - this.Height) / 2 + 102));
            }
        }

        public void SetProgress(int progress)
        {
            progressBar.Value = progress;
            // The percentage is relative to Maximum: with Maximum 100 and progress 40, the text is
            // "40%". Dividing by the double Maximum keeps the fraction from truncating to zero.
            progressText.Text = ((int)(progress / progressBar.Maximum * 100)) + "%";
        }

        private async void InstallerDownloadDialog_Loaded(object? sender, RoutedEventArgs e)
        {
            // Unsubscribing means a second Loaded event cannot start a second download.
            Loaded -= InstallerDownloadDialog_Loaded;
            Resize();

            if (ActualThemeVariant == Avalonia.Styling.ThemeVariant.Dark)
            {
                border.BorderBrush = new Avalonia.Media.SolidColorBrush(0xddffffff);
            }
            else
            {
                border.BorderBrush = new Avalonia.Media.SolidColorBrush(0xdd000000);
            }

            await DownloadFile();
        }

        /// <summary>
        /// Closing does not abort the request. The loop sees cancelFlag only after its next chunk
        /// arrives.
        /// </summary>
        public void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Title = StringLoader.Get("CANCELLING");
            cancelFlag = true;
            Close(false);
        }

        private async Task DownloadFile()
        {
            // The MOBILESHEETS_DOWNLOAD_HOST environment variable, when set, replaces the default
            // host. The path is "/v/" plus the file name.
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, (Environment.GetEnvironmentVariable("MOBILESHEETS_DOWNLOAD_HOST") ?? "https://downloads.example") + "/v/" + fileName);
            var httpClient = new HttpClient();

            // ResponseHeadersRead completes once the headers arrive, so the body can be streamed
            // rather than buffered whole.
            var sendTask = httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);

            var response = await sendTask;

            // Creates the folder if it is missing. FileMode.Create overwrites any earlier download
            // of the same name.
            Directory.CreateDirectory(appDir);
            using (Stream destination = new FileStream(appDir + Path.DirectorySeparatorChar + fileName, FileMode.Create))
            {
                using (var responseStream = await response.Content.ReadAsStreamAsync())
                {
                    ulong fileSize = 0;
                    // Takes the first Content-Length value that parses as an unsigned number.
                    // fileSize stays 0 if none does.
                    if (response.Content.Headers.TryGetValues("Content-Length", out var values))
                    {
                        foreach (var value in values)
                        {
                            if (ulong.TryParse(value, out fileSize))
                            {
                                break;
                            }
                        }
                    }

                    int read = 0;
                    var buffer = new byte[4096];
                    long total_read = 0;

                    // Reads up to 4096 bytes per pass until the stream returns 0 at its end.
                    while ((read = await responseStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        if (cancelFlag)
                        {
                            return;
                        }

                        if (read > 0)
                        {
                            total_read += read;
                            destination.Write(buffer, 0, read);

                            // For example, 2,048,000 of 4,096,000 bytes gives 50. With fileSize 0,
                            // the division gives infinity and Math.Min turns it into 100.
                            int progress = (int)(Math.Min(100, (total_read / (double)fileSize) * 100));

                            // Awaiting the UI-thread update means each chunk is shown before the
                            // next one is read.
                            await Dispatcher.UIThread.InvokeAsync(() =>
                            {
                                progressBar.Value = progress;
                                progressText.Text = progress + "%";
                            });
                        }
                    }
                }
            }

            // Runs after the file stream is disposed, so the whole download is on disk before
            // other instances are ended.
            KillPreviousInstance();

            try
            {
                string path = appDir + Path.DirectorySeparatorChar + fileName;

                if (OperatingSystem.IsLinux())
                {
                    // The directory of the running assembly. It is passed as $2, so the setup
                    // files are copied beside it.
                    string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    var startInfo = new ProcessStartInfo()
                    {
                        FileName = @"/bin/bash",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                    };
                    startInfo.ArgumentList.Add("-c");
                    // The script gets the path as $1 and the location as $2 ("bash" fills $0), so
                    // neither is spliced into the command text. sudo -S reads a password from
                    // standard input. The script updates package lists, installs the .deb, then
                    // copies the setup files.
                    startInfo.ArgumentList.Add("sudo -S apt-get -y update && sudo -S apt install -y \"$1\" && cp -pr /usr/lib/desktop/MobileSheetsSetup/* \"$2\"");
                    startInfo.ArgumentList.Add("bash");
                    startInfo.ArgumentList.Add(path);
                    startInfo.ArgumentList.Add(location);

                    // The using block disposes the Process handle without waiting for the script
                    // to finish.
                    using (Process? process = Process.Start(startInfo)) { }
                }
                else if (OperatingSystem.IsMacOS())
                {
                    // "open" hands the .pkg to macOS's default handler for that file type.
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = "open",
                        Arguments = $"\"{path}\""
                    };

                    using (Process? process = Process.Start(startInfo)) { }
                }
                else
                {
                    Process? p = Process.Start(path);
                }

                // Ends this process as soon as the installer has been started, without waiting for
                // it.
                Environment.Exit(0);
            }
            catch (Exception)
            {
                // Reached when starting the installer throws. The dialog tells the user where the
                // downloaded file was saved.
                await CommonUtils.ShowDialog(this, StringLoader.Get("Update_downloaded_Location_0", appDir + Path.DirectorySeparatorChar + fileName),
                    StringLoader.Get("ERROR_UPDATE"));

                Close(false);
            }
        }

        /// <summary>
        /// Kills every other process named MobileSheetsCompanion whose main module path contains
        /// this assembly's directory, skipping the current process.
        /// </summary>
        private void KillPreviousInstance()
        {
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            try
            {
                Process[] Processes = Process.GetProcesses();

                foreach (Process currentProcess in Processes)
                {
                    // If reading MainModule or killing throws for any process, the exception ends
                    // the whole scan and is only written to debug output.
                    if (currentProcess.Id != Environment.ProcessId && currentProcess.ProcessName.Equals("MobileSheetsCompanion") && currentProcess.MainModule.FileName.Contains(location))
                    {
                        currentProcess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
    }
}
