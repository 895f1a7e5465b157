using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Avalonia.Threading;
using MobileSheetsPro;
using File = System.IO.File;
using static MobileSheetsCompanion.Commands;
using MsBox.Avalonia.Enums;
using Avalonia.Controls;
using SkiaSharp;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace MobileSheetsCompanion {
    public partial class SocketConnector {
        /// <summary>
        /// Transfers audio files to tablet.
        /// </summary>
        /// <param name="song">Host song</param>
        /// <param name="songId">Id of the song on the tablet</param>
        /// <param name="destination">0=audioPath, 1=cache</param>
        /// <param name="path">Subdirectory used when uploading to storage</param>
        public async Task<bool> WriteTracks(Song song, int songId, int destination, string path) {
            // Serializes transfers on the shared connection; every return path below must release
            // it through SafeSemRelease or later transfers block.
            transferSemaphore.WaitOne();

            Log("writeTracks");
            commandExecutionActive = true;

            TaskProgress? progress = null;
            var prompt = new MissingFilePrompt();

            prompt.FilePath = "";
            try {
                // Get number of files to write
                int numAudioFiles = 0;
                foreach (AudioFile af in song.AudioFiles) {
                    if (!af.IsFromTablet) {
                        numAudioFiles++;
                    }
                }

                // Tracks that came from the tablet are skipped, so a song with only such tracks
                // sends nothing and counts as success.
                if (numAudioFiles == 0) {
                    SafeSemRelease();
                    commandExecutionActive = false;
                    return true;
                }

                WriteInt(SEND_TRACKS_EVENT);
                // write song to device
                WriteInt(songId);
                WriteInt(numAudioFiles);
                // The tablet flag is inverted from destination: destination 0 (audio path) sends
                // 1, anything else sends 0.
                WriteInt(destination == 0 ? 1 : 0);

                // write file(s)
                foreach (AudioFile audioFile in song.AudioFiles) {
                    if (audioFile.IsFromTablet) {
                        continue;
                    }

                    // Set before any file access so that a FileNotFoundException from File.Copy
                    // prompts for this exact track.
                    prompt.FilePath = audioFile.LocalPath;

                    string fp = audioFile.LocalPath;
                    // One progress window serves all tracks; later tracks only change its text.
                    if (progress == null) {
                        progress = new TaskProgress(StringLoader.Get("CONVERTING_AUDIO", fp), numAudioFiles, connectionHandler.Owner, true);
                    }
                    else {
                        progress.DisplayedText = StringLoader.Get("CONVERTING_AUDIO", fp);
                        progress.UpdateOwner();
                    }

                    // copy file to prevent FileNotFoundException while writing
                    string tempFile = Path.GetTempPath() + Path.GetRandomFileName();
                    // Reading from a private copy keeps the source from vanishing mid-read; a
                    // missing source still throws here and is handled by the FileNotFoundException
                    // branch.
                    File.Copy(fp, tempFile);
                    FileStream stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read);
                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, (int)stream.Length);
                    stream.Close();
                    // make sure temp file is deleted
                    try {
                        // Failure to delete the temp copy is ignored, since the bytes are already
                        // in memory.
                        File.Delete(tempFile);
                    }
                    catch (Exception) { }

                    string name = CommonUtils.GetFileName(fp);
                    // If uploading to storage, maintain directory structure by prepending path
                    if (StorageConfig.CreateSubdirectories && destination != 1 && path.Length > 0) {
                        name = path + TabletConfig.PathDelimiter + name;
                    }

                    WriteString(name);
                    WriteBytes(buffer, true);
                }

                // All tracks are written before one flush, so the tablet receives the count header
                // and every name/bytes pair together.
                Flush();

                if (progress != null) {
                    progress.Progress++;
                }
            }
            catch (FileNotFoundException) {
                // The unsent part of the message is dropped and the progress finished. The semaphore
                // is released before the prompt is queued; the prompt runs later on the UI thread and
                // is not awaited.
                sendBuffer.SetLength(0);
                if (progress != null) {
                    progress.IsFinished = true;
                }
                SafeSemRelease();
                // A files wasn't found.  Most likely the audio file was moved.  
                // Prompt user to change audio path
                _ = Dispatcher.UIThread.InvokeAsync(new Func<Task>(prompt.ShowAsync));
                commandExecutionActive = false;
                return false;
            }
            catch (Exception e) {
                // Error occurred, most likely no connection with tablet
                var td = ReportConnectionLost(e.ToString());
                await td;

                if (progress != null) {
                    progress.IsFinished = true;
                }

                commandExecutionActive = false;

                return false;
            }
            finally {
                // Runs on success and on both failure paths, so the queue count is reset however
                // the transfer ends.
                fileTransferIndex = 0;
            }

            // done transferring
            if (progress != null) {
                progress.DisplayedText = StringLoader.Get("SENDING_TABLET");
                progress.Progress++;
                progress.IsFinished = true;
                progress.UpdateOwner();
            }

            SafeSemRelease();

            commandExecutionActive = false;
            return true;
        }

        /// <summary>
        /// Loops until CheckConnection succeeds, the user cancels or no owner window is left to
        /// ask in; on non-Windows systems it returns false without checking.
        /// </summary>
        public async Task<bool> ConfirmAndDelete() {
            if (OperatingSystem.IsWindows()) {
                bool deletePermanently = CheckConnection();

                while (!deletePermanently) {
                    // If the owner window is gone no dialog can be shown, so the deletion is not
                    // confirmed.
                    if (connectionHandler.Owner.ParentWindow.TryGetTarget(out var window)) {
                        var action = await ViewUtils.GetMessageBoxStandard(StringLoader.Get("CONFIRM_DELETED_TITLE"), 
                            StringLoader.Get("CONFIRM_DELETED_MESSAGE"), 
                            ButtonEnum.OkCancel, Icon.Question, WindowStartupLocation.CenterOwner)
                          .ShowWindowDialogAsync(window);
                        if (action == MsBox.Avalonia.Enums.ButtonResult.Ok) {
                            deletePermanently = CheckConnection();
                        }
                        else if (action == MsBox.Avalonia.Enums.ButtonResult.Cancel) {
                            // Cancel drops any pending connection and disconnects, reporting the
                            // loss only if a connection was open.
                            pendingConnection = null;
                            if (isConnected) {
                                await Disconnect();
                                connectionHandler.OnConnectionLost(); ;
                            }
                            return false;
                        }
                        window = null;
                    }
                    else {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
