using System;
using System.Net.Sockets;
using System.Text.Json;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using MobileSheetsPro;
using static MobileSheetsCompanion.Commands;
using Avalonia.Threading;

namespace MobileSheetsCompanion
{
    public partial class SocketConnector
    {
        /// <summary>
        /// Runs as async void, so the caller cannot await it and any exception escaping the
        /// try/catch below is not observed by the caller. state must be an object[] of { Song, bool
        /// sendSetListAlso, List&lt;string&gt; temp files (may be null) }.
        /// </summary>
        public async void SendChosenSongs(object state)
        {
            object[] args = (object[])state;
            Song song = (Song)args[0];

            List<SongFile> needUpdate = new List<SongFile>();

            foreach (SongFile file in song.Files)
            {
                if (file.IsFromTablet == false || file.NeedsUpdates)
                {
                    needUpdate.Add(file);
                }
            }

            bool sendSetListAlso = (bool)args[1];

            // two tasks per file to update, plus 1 additional task to send all commands remaining in queue
            int numTasks = needUpdate.Count * 2 + (sendSetListAlso ? 1 : 0);

            // our progress window shown to users
            TaskProgress progress = new TaskProgress(StringLoader.Get(StringKey.SENDING_SONG_FILES), numTasks, this.connectionHandler.Owner, true);

            // start sending set list if we have to
            if (sendSetListAlso == true)
            {
                // Runs before the mutex is taken so the queued commands go out first. When called
                // from the UI thread this only starts a thread and returns, so those commands may
                // still be sending when the file transfer begins.
                await SendCachedCommands(progress, false);
            }

            // acquire semaphore
            transferSemaphore.WaitOne();

            // These temp files are deleted in the finally block whether the transfer succeeds or
            // fails, but not when a file cannot be read, because that path returns before the try
            // that owns the cleanup.
            List<string> tempFilesCreated = (List<string>)args[2];

            Log("Sending files for song: " + song.Title);
            commandExecutionActive = true;

            int count = 0;

            try
            {
                List<byte[]> allFiles = new List<byte[]>();

                // first, update progress to account for the time it took to convert
                // and lets get all files into buffers so the printing won't be interrupted
                for (int i = 0; i < song.Files.Count; i++)
                {
                    SongFile file = song.Files[i];

                    progress.DisplayedText = StringLoader.Get(StringKey.COMPUTING_SONG_FILE_INFO, i + 1);
                    // Progress advances once per file here and once more per file in the send
                    // loop, matching the two tasks per file in numTasks. Every file counts, not
                    // just changed ones, so progress can pass numTasks when some files are
                    // unchanged.
                    progress.Progress++;
                    progress.UpdateOwner();

                    // if it doesn't exist or it does exist but it has been changed 
                    // since it was last sent to the tablet
                    if (file.IsFromTablet == false || file.NeedsUpdates == true)
                    {
                        try
                        {

                            FileStream fs = new FileStream(file.LocalPath, FileMode.Open, FileAccess.Read);
                            byte[] buf = new byte[fs.Length];
                            fs.Read(buf, 0, (int)fs.Length);
                            fs.Close();
                            allFiles.Add(buf);

                            // count the files that are sent
                            count++;
                        }
                        catch (Exception e)
                        {
                            // A file that cannot be read aborts the whole song before anything is
                            // written to the socket, so the tablet never receives a partial
                            // TRANSFER_SONG_FILES header.
                            await MessageAndLog(StringLoader.Get(StringKey.FILE_NOT_FOUND, file.LocalPath), StringLoader.Get(StringKey.ANOTHER_PROGRAM));
                            SafeSemRelease();

                            // done this task
                            progress.IsFinished = true;
                            commandExecutionActive = false;
                            return;
                        }
                    }
                    else
                    {
                        // file hasn't changed, tablet has the original version
                        allFiles.Add(null);
                    }
                }

                // send start processing song
                WriteInt(TRANSFER_SONG_FILES);
                // The tablet is told how many name/data pairs follow, so count must equal the
                // number of non-null buffers sent in the loop below. Unchanged files are skipped
                // on the wire, not sent as empty entries.
                WriteInt(count);

                if (enableLogging == true)
                {
                    Log("Starting transfer of " + song.Files.Count.ToString() + " files for song " + song.Title);
                }

                // send all files
                progress.DisplayedText = StringLoader.Get(StringKey.SENDING_SONG_FILE_INFO, 1, song.Files.Count, song.Title);
                progress.UpdateOwner();

                for (int i = 0; i < song.Files.Count; i++)
                {
                    byte[] buf = allFiles[i];
                    // A null entry marks a file the tablet already has. Indexes in allFiles line
                    // up one-to-one with song.Files.
                    if (buf == null)
                    {
                        // files are the same
                        progress.Progress++;
                        progress.DisplayedText = StringLoader.Get(StringKey.SENDING_SONG_FILE_INFO, 1 + i, song.Files.Count, song.Title);
                        progress.UpdateOwner();

                        continue;
                    }

                    // send filename and data
                    WriteString(song.Files[i].AndroidPath);
                    WriteBytes(buf, true);

                    // track our progress
                    progress.Progress++;
                    progress.DisplayedText = StringLoader.Get(StringKey.SENDING_SONG_FILE_INFO, 1 + i, song.Files.Count, song.Title);
                    progress.UpdateOwner();

                    if (enableLogging == true)
                    {
                        Log("Sending song file " + (1 + i).ToString() + " of " + song.Files.Count.ToString() +
                            " for song " + song.Title);
                    }
                }

                // Nothing is guaranteed to reach the tablet until this flush. The flags below are
                // only set once it has succeeded.
                Flush();

                foreach (SongFile file in song.Files)
                {
                    // Every file is marked as present on the tablet, including ones that were
                    // skipped as unchanged. NeedsUpdates is not cleared here.
                    file.IsFromTablet = true;

                    // this is so when the CSV file is exported we can say if a change was recently transfered or not
                    file.TransferComplete = true;
                }
            }
            catch (Exception e)
            {
                Log(e.ToString());
                // ReportConnectionLost releases the semaphore itself, so this path must not call
                // SafeSemRelease again.
                await ReportConnectionLost(e.ToString());

                // done this task
                progress.IsFinished = true;
                commandExecutionActive = false;
                return;
            }
            finally
            {
                fileTransferIndex = 0;

                // clean up temp files
                if (tempFilesCreated != null && tempFilesCreated.Count > 0)
                {
                    foreach (string file in tempFilesCreated)
                    {
                        try
                        {
                            System.IO.File.Delete(file);
                        }
                        catch (Exception e) { }
                    }
                }
            }

            // release for next task
            SafeSemRelease();

            commandExecutionActive = false;
        }

        private async Task ReportConnectionLost(string message)
        {
            // Released first so a caller that took the mutex and then failed does not leave it
            // held while disconnecting.
            SafeSemRelease();

            // Reports only once. After Disconnect, isConnected is expected to be false, so
            // later failures fall through quietly.
            if (this.isConnected == true)
            {
                // InvokeAsync is already awaited, so the extra completion source only confirms
                // that the lambda ran to the end.
                var taskCompletionSource = new TaskCompletionSource<bool>();

                // Dispatcher.UIThread is a static property provided by Avalonia.
                // The InvokeAsync method enqueues your action to be executed on the UI thread.
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    if (this.worker.IsActive == true)
                    {
                        worker.StopProcessing();
                    }

                    // Set the result to indicate the action is complete.
                    // Use TrySetResult in case StopProcessing internally calls it or other error handling does.
                    taskCompletionSource.TrySetResult(true);
                });

                // Now, we wait asynchronously for the TaskCompletionSource's Task to complete.
                // This ensures StopProcessing has finished before we proceed with Disconnect.
                await taskCompletionSource.Task;

                await Disconnect();
                this.connectionHandler.OnConnectionLost();
            }
        }

        // ------------------ high level transfer commands ---------------------//
        async Task RequestAdditionalSongInfo()
        {
            transferSemaphore.WaitOne();
            Log("Requesting additional song info");

            try
            {
                // Unlike the Write/Flush pairs elsewhere, SendInt is used on its own, so it is
                // relied on to put the value on the wire.
                SendInt(REQUEST_ADDITIONAL_INFO);

                // free up
                SafeSemRelease();
            }
            catch (Exception e)
            {
                // oops
                await ReportConnectionLost(e.ToString());
            }
            finally
            {
                fileTransferIndex = 0;
            }
        }

        // communicate with server about libraries
        public async Task RequestMusicLibraries()
        {
            Log("Requesting music libraries");

            transferSemaphore.WaitOne();

            try
            {
                // send request to server
                SendInt(REQUEST_MUSIC_LIBRARY);

                // free up
                SafeSemRelease();

                Log("Music library request sent");
            }
            catch (Exception e)
            {
                // oops
                await ReportConnectionLost(e.ToString());
            }
        }

        public async Task SendSongRequest(ConnectionRequest request)
        {
            // we are now waiting for response - the response says the song was found
            // or not found
            Log("Sending request to load song: " + request.song.Title);

            // The request is queued before the bytes are written so a reply cannot arrive before
            // its matching request is waiting in the queue.
            transferSemaphore.WaitOne();

            try
            {
                // tell tablet we are requesting the song
                requestQueue.Enqueue(request);
                // The song id follows, and the replies are matched against the queue in order.
                WriteInt(REQUEST_SONG);
                WriteInt(request.song.Id);
                Flush();

                // free up
                SafeSemRelease();

                Log("Song load request sent");
            }
            catch (Exception e)
            {
                await ReportConnectionLost(e.ToString());
            }
            finally
            {
                fileTransferIndex = 0;
            }
        }

        public async Task SendStartSongBackupCommand(bool includeAudio, bool includeSetLists)
        {
            Log("Requesting song list generation and backup");

            transferSemaphore.WaitOne();

            // tell tablet - create song list, set list and copy files
            try
            {
                WriteInt(START_BACKUP);
                // Booleans go on the wire as ints, 1 for true and 0 for false, in the order audio
                // then set lists.
                WriteInt((includeAudio) ? (1) : (0));
                WriteInt((includeSetLists) ? (1) : (0));
                Flush();

                // free up
                SafeSemRelease();

                Log("Backup request sent");
            }
            catch (Exception e)
            {
                await ReportConnectionLost(e.ToString());
            }
            finally
            {
                fileTransferIndex = 0;
            }
        }

        public async Task SendCachedCommands(TaskProgress progress, bool finishWhenDone)
        {
            // Checks whether this is the UI thread. If it is, the work goes to a new thread and
            // this method returns without waiting for the send to finish.
            if (Dispatcher.UIThread.CheckAccess())
            {
                // don't block the UI thread while the commands are sent
                Thread thread = new Thread(() => FetchCachedCommands(progress, finishWhenDone));
                thread.Start();
            }
            else
            {
                await FetchCachedCommands(progress, finishWhenDone);
            }
        }

        async Task SendStopRequest()
        {
            // Cleared before waiting on the mutex so no other code treats the request as still
            // open while the stop is being sent.
            requestPending = false;

            transferSemaphore.WaitOne();

            try
            {
                SendInt(STOP_REQUEST);

                // free up
                SafeSemRelease();
            }
            catch (Exception e)
            {
                await ReportConnectionLost(e.ToString());
            }
        }

        async Task SendDeleteAllSongFilesCommand(int id)
        {
            transferSemaphore.WaitOne();
            Log("Deleting all files of song with id " + id.ToString());

            try
            {
                WriteInt(DELETE_ALL_SONG_FILES);
                WriteInt(id);
                Flush();
            }
            catch (Exception e)
            {
                // A failed delete is shown to the user instead of being treated as a lost
                // connection, and the semaphore is still released below.
                await MessageAndLog(StringLoader.Get(StringKey.ERROR_ENCOUNTERED_REMOVING_EXISTING), StringLoader.Get(StringKey.PLEASE_MANUALLY_REMOVE));
                Log(e.ToString());
            }
            finally
            {
                fileTransferIndex = 0;
            }

            // free up
            SafeSemRelease();
        }
    }
}
