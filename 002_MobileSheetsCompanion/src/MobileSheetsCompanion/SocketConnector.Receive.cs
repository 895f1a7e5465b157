/*
 * Runs the receive side of the companion's socket link and the sending of changes that were cached
 * while offline, and on Windows starts the MTP helper. ReceiveMessages reads each frame's length
 * and command id from mainSocket and dispatches to a handler, while FetchCachedCommands streams
 * every cached SQL command in one SQL_COMMANDS message. The sending side is serialized through
 * transferSemaphore and flagged through commandExecutionActive. Connection state such as
 * isConnected, awaitingHandshake and handshakeReceived is shared with the rest of the partial
 * class, and the receive loop updates it as messages arrive.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;
using MobileSheetsPro;
using static MobileSheetsCompanion.Commands;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;
using BitConverter = System.BitConverter;
using Icon = MsBox.Avalonia.Enums.Icon;

namespace MobileSheetsCompanion
{
    public partial class SocketConnector
    {
        /// <summary>
        /// Sends the cached offline SQL commands to the tablet and moves the optional progress one
        /// step forward. When finished is true it also marks the progress as done.
        /// </summary>
        async Task FetchCachedCommands(TaskProgress? progress, bool finished)
        {
            // With nothing cached, the progress still advances one step so that callers counting
            // steps stay in step. This path returns before taking transferSemaphore.
            if (!MobileSheetsCommonApp.Instance.Ldm.HasCachedCommands)
            {
                if (progress != null)
                {
                    progress.DisplayedText = "";
                    progress.Progress++;
                    if (finished)
                    {
                        progress.IsFinished = finished;
                        progress.UpdateOwner();
                    }
                }
                return;
            }

            // Waits on transferSemaphore before writing. The semaphore is released again only after a successful
            // send, so a failed send leaves it held.
            transferSemaphore.WaitOne();
            Log("fetching cached commands");

            commandExecutionActive = true;
            // The cached list itself, not a copy, is locked and then emptied below, so it is
            // shared with whatever code fills the cache.
            List<CachedSqlCommand> command = MobileSheetsCommonApp.Instance.Ldm.GetDatabase().CachedCommands;

            bool connectionLost = false;
            string message = "";
            lock (command)
            {
                try
                {
                    if (progress != null)
                    {
                        progress.DisplayedText = StringLoader.Get("SENDING_OFFLINE_CHANGES");
                        progress.UpdateOwner();
                    }

                    // Wire layout is the command id, then the count, then for each command its
                    // type and table. Inserts add their values and the inserted id, updates add
                    // their values, and updates and other types then add a where flag.
                    WriteInt(SQL_COMMANDS);
                    WriteInt(command.Count);
                    foreach (var cmd in command)
                    {
                        WriteInt((int)cmd.CommandType);
                        WriteString(cmd.Table);

                        if (cmd.CommandType == CachedSqlCommand.SqlType.Insert)
                        {
                            //inserts can't have a where
                            WriteCachedCommandValues(cmd);

                            WriteLong(cmd.InsertedId);
                        }
                        else
                        {
                            if (cmd.CommandType == CachedSqlCommand.SqlType.Update)
                            {
                                WriteCachedCommandValues(cmd);
                            }

                            // A where clause is sent as flag 1, the clause, the argument count and
                            // each argument as a string; no clause is flag 0. For example, Where
                            // "id=?" with one argument 5 writes 1, "id=?", 1, "5".
                            if (string.IsNullOrEmpty(cmd.Where))
                            {
                                WriteInt(0);
                            }
                            else
                            {
                                //do where
                                WriteInt(1);
                                WriteString(cmd.Where);
                                WriteInt(cmd.WhereArgs.Count);
                                foreach (var arg in cmd.WhereArgs)
                                {
                                    WriteString(arg.ToString());
                                }
                            }
                        }
                    }
                    // Nothing counts as sent until Flush succeeds, so an exception here is
                    // reported as a lost connection.
                    Flush();
                    Log("done fetching cached commands");
                }
                catch (Exception ex)
                {
                    message = ex.ToString();
                    connectionLost = true;
                }
                finally
                {
                    //clear command
                    fileTransferIndex = 0;
                    // The cache is cleared and fileTransferIndex reset whether or not the send
                    // succeeded, so after a failure the cached commands are gone.
                    command.Clear();
                }
            }

            // On failure the loss is reported and the progress is marked finished, but
            // transferSemaphore is not released here.
            if (connectionLost)
            {
                await ReportConnectionLost(message);
                if (progress != null && finished)
                {
                    progress.IsFinished = true;
                }
                commandExecutionActive = false;
            }
            else
            {
                if (progress != null)
                {
                    progress.DisplayedText = StringLoader.Get("OFFLINE_CHANGES_SENT");
                    progress.Progress++;
                    if (finished)
                    {
                        progress.IsFinished = true;
                        progress.UpdateOwner();
                    }
                }
                // Only the successful path returns transferSemaphore, after the progress has been
                // updated.
                SafeSemRelease();
                commandExecutionActive = false;
            }
        }

        /// <summary>
        /// Reads framed messages until the socket is gone or it is replaced by secondarySocket while replacingMainSocket is
        /// set. Each frame is a 4-byte length stored in packetSize, then a 4-byte command id. The method
        /// is async void, so it must never let an exception escape, which is why every loop pass
        /// catches everything.
        /// </summary>
        private async void ReceiveMessages()
        {
            // The stream owns mainSocket (ownsSocket is true), so disposing it also closes the
            // socket. If setup fails, the method returns before the loop ever starts.
            try
            {
                //set IO timeout to infinite
                networkStream = new NetworkStream(mainSocket, FileAccess.Read, true);
                networkStream.ReadTimeout = System.Threading.Timeout.Infinite;
            }
            catch (Exception ex)
            {
                Log("Socket receive exception: " + ex + "\n" + Environment.StackTrace);
                return;
            }

            // Runs while a main socket exists. During a swap it stops once mainSocket has become
            // secondarySocket, which leaves the new socket to another reader.
            while (mainSocket != null && (!replacingMainSocket || mainSocket != secondarySocket))
            {
                try
                {
                    // The read blocks without a timeout, so the swap check is repeated straight
                    // after it; the socket may have been replaced while this thread waited.
                    ReadBytes(4);
                    if (replacingMainSocket && mainSocket == secondarySocket) break;

                    byte[] numBytes = GetBytes(buffer, 4, 0);

                    // The length prefix is big-endian like every int on the wire.
                    packetSize = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(numBytes);

                    // the "type" of information in this chunk of data
                    packetVersion = ReadInt();
                    Log("command=" + packetVersion);

                    // Each handler reads its own payload from the stream after the command id. The
                    // loop only resumes reading frames once the awaited handler returns.
                    switch (packetVersion)
                    {
                        case CONNECTED:
                            isConnected = true;
                            // A new heartbeat thread is started each time CONNECTED arrives.
                            var heartbeat = new Thread(HandlePduKeepAliveRequest);
                            heartbeat.Start();
                            // requestAdditionalInfo decides whether a new connection immediately
                            // asks the tablet for extra song info.
                            if (requestAdditionalInfo)
                            {
                                Log("requesting additional info");
                                await RequestAdditionalSongInfo();
                            }
                            else
                            {
                                Log("not requesting additional info");
                            }
                            break;
                        case DATABASE:
                            await RequestDB();
                            break;
                        case SONG_FILE:
                            await DownloadFiles();
                            break;
                        case SETTINGS:
                            await GetSettings();
                            break;
                        case MUSIC_LIBRARY:
                            await GetMusicLibrary();
                            break;
                        case TRACK_PATHS:
                            HandleTrackPaths();
                            break;
                        // DISCONNECT is the only command that leaves the loop, ending the receive
                        // task after HandleDisconnect has run.
                        case DISCONNECT:
                            isConnected = false;
                            await HandleDisconnect();
                            return;
                        case TABLET_VERSION:
                            await GetStartupInfo();
                            break;
                        case REQUEST_PC_VERSION:
                            await SendPcVersion();
                            break;
                        case BACKUP_TRANSFER:
                            HandleBackupTransfer();
                            break;
                        case BACKUP_FAILED:
                            connectionHandler.OnBackupFailed();
                            break;
                        case TRANSFER_ERRORS:
                            await HandleTransferErrors();
                            break;
                        case ADDITIONAL_INFO:
                            HandleAdditionalInfo();
                            break;
                        case 50:
                            HandleIsFv();
                            break;
                        case FILE_EXISTS:
                            HandleFileExistsResponse();
                            break;
                        case STORAGE_LOCATION:
                            HandleStorageLocationResponse();
                            break;
                        case FILES_EXIST:
                            HandleFilesExistsResponse();
                            break;
                        case FILE_HASH:
                            HandleHashResponse();
                            break;
                        case FILE_PAGE_COUNT:
                            HandleFilePageCountResponse();
                            break;
                        case FILE_COUNT:
                            HandleFileCountResponse();
                            break;
                        // Clearing IsRestoringLibrary is the whole handling of this command; it
                        // carries no payload.
                        case RESTORE_FINISHED:
                            IsRestoringLibrary = false;
                            break;
                        case HANDSHAKE:
                            Log("handshake received");
                            // The handshake clears awaitingHandshake and sets handshakeReceived.
                            awaitingHandshake = false;
                            handshakeReceived = true;
                            break;
                        // For an unknown id, the bytes already buffered on the stream are
                        // discarded. Draining stops early if ReadByte returns -1 at end of stream.
                        // The frame length in packetSize is not used for this.
                        default:
                            Log("--Unknown command byte: ");
                            while (networkStream.DataAvailable)
                            {
                                if (networkStream.ReadByte() < 0) break;
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The loop carries on after an error. If the socket keeps failing while mainSocket is
                    // still set, this logs the same error again and again.
                    Log("Normal socket receive error: " + e + "\n" + Environment.StackTrace);
                }
            }
        }


        /// <summary>
        /// On Windows, launches the MTP helper with the OpenSong argument and waits for it to exit.
        /// On other systems the method does nothing.
        /// </summary>
        async Task NewConnection()
        {
            if (OperatingSystem.IsWindows())
            {
                // The helper is looked for in an MtpConnector folder beside the running assembly.
                // The path uses a backslash separator, which is why it is built only inside the
                // Windows check.
                var backupLoc = Assembly.GetExecutingAssembly().Location;
                backupLoc = System.IO.Path.GetDirectoryName(backupLoc);

                try
                {
                    System.Diagnostics.Process? p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = backupLoc + @"\MtpConnector\MtpSysTray.exe";
                    p.StartInfo.Arguments = @"OpenSong";
                    p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                    p.Start();
                    // WaitForExit blocks the calling thread synchronously until the helper process
                    // ends; it is not awaited.
                    p.WaitForExit();
                    p = null;
                }
                catch (Exception)
                {
                    // The owner window is held through a weak reference, so the error dialog is
                    // shown only while that window is still alive; otherwise the failure passes
                    // silently.
                    if (connectionHandler.Owner.ParentWindow.TryGetTarget(out PrimaryWindow? window2))
                    {
                        await ViewUtils.GetMessageBoxStandard(StringLoader.Get("WINDOWS_MTP_FAILED"), StringLoader.Get("WINDOWS_MTP_FAILED_DETAIL"), ButtonEnum.Ok, Icon.Error, WindowStartupLocation.CenterOwner).ShowWindowDialogAsync(window2);
                    }
                }
            }
        }
    }
}
