/*
 * Receives server payloads over networkStream: a database file, a music library listing, and the
 * files of one song request, plus the teardown run when the connection drops. Each receive reads a
 * payload whose length comes from the packetSize field, looping on Read until every byte has
 * arrived, then hands the result to connectionHandler callbacks. On failure the user gets a
 * localized message, and then either the connection is dropped or the bytes already available are
 * drained so the next read does not start inside leftover data. DownloadFiles reads a fresh size
 * and version header between files and checks cancellation flags shared with the rest of the
 * class. HandleDisconnect resets those same fields, packetSize, packetVersion, currentRequest and
 * the sockets, to their disconnected values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading.Tasks;
using MobileSheetsPro;
using File = System.IO.File;
using static MobileSheetsCompanion.Commands;
using Ude;
using System.Linq;

namespace MobileSheetsCompanion
{
    public partial class SocketConnector
    {
        #region Functions

        /// <summary>
        /// Receives the .db file from the server and copies it to the database path.
        /// </summary>
        /// <returns></returns>
        public async virtual Task RequestDB()
        {
            Log("Requesting DB.");

            // A null stream from GetDB means there is nowhere to write, so the user is told and
            // the connection is dropped before any payload bytes are consumed.
            FileStream copied = GetDB();
            if (copied == null)
            {
                await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_ERROR_FAILED_DOWNLOAD_DATABASE"), StringLoader.Get("MESSAGE_NETWORK_ERROR"));
                await Disconnect();
                return;
            }

            try
            {
                int totalRead = 0;
                int count = 0;
                int bytesRead = 0;
                // The bytes to read are packetSize minus 4, so a packetSize of 10,000,004 means
                // 10,000,000 bytes are copied.
                int totalDataSize = packetSize - 4;

                while (totalRead < totalDataSize)
                {
                    bytesRead = 0;
                    count = 0;
                    // Each chunk is capped at the shared buffer's length; with a 1,000-byte buffer
                    // and 2,500 bytes left, the chunks are 1,000, 1,000 and 500.
                    int bufferSize = totalDataSize - totalRead > buffer.Length ? buffer.Length : totalDataSize - totalRead;
                    // Read may return fewer bytes than asked for, so this loop keeps filling the
                    // chunk; a zero return means the peer closed the stream, and throwing here
                    // prevents an endless loop.
                    while (count < bufferSize && (bytesRead = networkStream.Read(buffer, count, (bufferSize - count))) >= 0)
                    {
                        if (bytesRead == 0)
                            throw new EndOfStreamException();
                        count += bytesRead;
                    }

                    if (count > 0)
                    {
                        copied.Write(buffer, 0, count);
                        totalRead += count;
                    }
                }

                // The stream is closed before the copy below, so all written bytes are flushed to
                // disk first.
                copied.Close();
                Log("Pulled .db to: " + DatabaseManager.GetDatabasePath() + ".bak");
                // File.Copy overwrites any existing .bak file, and any failure is swallowed so the
                // callback still runs.
                try
                {
                    File.Copy(DatabaseManager.GetDatabasePath(), DatabaseManager.GetDatabasePath() + ".bak", true);
                }
                catch { }
                ///////////////////////////////////////////////////////////////////////////
                /////////////////////   Copy To Destination   /////////////////////////////
                ///////////////////////////////////////////////////////////////////////////

                await connectionHandler.OnDatabaseCopied();
            }
            catch (Exception)
            {
                // Any failure during the read, close or callback lands here; the read stopped
                // mid-payload, so the connection is dropped rather than reused.
                await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_ERROR_FAILED_COPY_DOWNLOADED_DATABASE"), StringLoader.Get("MESSAGE_NETWORK_ERROR"));
                await Disconnect();
            }
        }

        /// <summary>
        /// Cancels any in-flight request, resets all connection state, shuts down both sockets,
        /// stops the listener and download threads, and notifies the handler last.
        /// </summary>
        public async Task HandleDisconnect()
        {
            Log("Disconnected.");

            // CancelRequest runs while currentRequest and networkStream are still set, before the
            // fields below are cleared.
            if (currentRequest != null)
            {
                await CancelRequest();
            }

            canceling = false;
            Connecting = false;
            isConnected = false;
            packetSize = 0;
            packetVersion = -1;
            networkStream = null;
            currentRequest = null;

            // Clean up sockets
            if (secondarySocket != null)
            {
                try
                {
                    // Shutdown can throw on a socket that is already closed or not connected; the
                    // catch keeps cleanup going, and the field is nulled either way.
                    secondarySocket.Shutdown(SocketShutdown.Both);
                    secondarySocket.Close();
                }
                catch { }
            }
            secondarySocket = null;

            if (mainSocket != null)
            {
                try
                {
                    mainSocket.Shutdown(SocketShutdown.Both);
                    mainSocket.Close();
                }
                catch { }
            }
            mainSocket = null;

            // Stop ONLY the socket listener thread
            try
            {
                // Closing the sockets above is what ends a blocking socket read; Interrupt only
                // breaks a thread out of Sleep, Wait or Join.
                if (listenThread != null && listenThread.IsAlive)
                {
                    listenThread.Interrupt();
                }
            }
            catch { }

            // Stop the download thread
            try
            {
                if (fileReceiveThread != null && fileReceiveThread.IsAlive)
                {
                    // This blocks the caller for up to one second so the download thread can
                    // finish before it is interrupted.
                    fileReceiveThread.Join(1000);
                    if (fileReceiveThread.IsAlive)
                    {
                        fileReceiveThread.Interrupt();
                    }
                }
            }
            catch { }

            // NOW it's safe to clear listenThread
            listenThread = null;
            // The handler is notified only after every field and socket has been reset.
            connectionHandler.OnDisconnect();
        }

        /// <summary>
        /// Reads the whole payload of packetSize minus 8 bytes into memory, then parses a count
        /// followed by that many entries of four strings: title, album, artist and file path.
        /// </summary>
        public async virtual Task GetMusicLibrary()
        {
            try
            {
                // A two-byte scratch buffer reused by every ReadBufferString call.
                byte[] pBuffer = new byte[2];
                // A packetSize below 8 gives a negative array size, which throws OverflowException
                // and is handled by the catch below.
                byte[] data = new byte[packetSize - 8];
                ReadBytes(data, data.Length);

                using (MemoryStream memoryStream = new MemoryStream(data))
                {
                    // From _ver 30911 the payload is read as is; older versions send it
                    // gzip-compressed, and both branches parse the same layout.
                    if (_ver >= 30911)
                    {
                        using (BinaryReader reader = new BinaryReader(memoryStream))
                        {
                            int lCount = ReadInt(reader);
                            List<MusicLibraryEntry> entries = new List<MusicLibraryEntry>();
                            MusicLibraryEntry m = null;

                            // A count of zero or less skips the loop, and an empty list is still
                            // reported.
                            for (int i = 0; i < lCount; i++)
                            {
                                m = new MusicLibraryEntry(null, null, null, null);
                                m.Title = ReadBufferString(reader, pBuffer);
                                m.Album = ReadBufferString(reader, pBuffer);
                                m.Artist = ReadBufferString(reader, pBuffer);
                                m.FilePath = ReadBufferString(reader, pBuffer);
                                entries.Add(m);
                            }

                            Log("Received " + lCount + " library entries.");
                            connectionHandler.OnMusicLibraryTransferred(entries);
                            entries = null;
                            m = null;
                        }
                    }
                    else
                    {
                        using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                        {
                            using (BinaryReader reader = new BinaryReader(gZipStream))
                            {
                                int lCount = ReadInt(reader);
                                List<MusicLibraryEntry> entries = new List<MusicLibraryEntry>();
                                MusicLibraryEntry m = null;

                                for (int i = 0; i < lCount; i++)
                                {
                                    m = new MusicLibraryEntry(null, null, null, null);
                                    m.Title = ReadBufferString(reader, pBuffer);
                                    m.Album = ReadBufferString(reader, pBuffer);
                                    m.Artist = ReadBufferString(reader, pBuffer);
                                    m.FilePath = ReadBufferString(reader, pBuffer);
                                    entries.Add(m);
                                }

                                Log("Received " + lCount + " library entries.");
                                connectionHandler.OnMusicLibraryTransferred(entries);
                                entries = null;
                                m = null;
                            }
                        }
                    }
                }

                data = null;
                pBuffer = null;
            }
            catch (Exception ex)
            {
                await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_ERROR_FAILED_READ_MUSICLIB"), StringLoader.Get("MESSAGE_NETWORK_ERROR"));

                // DataAvailable only counts bytes already received, so only what has arrived so
                // far is discarded.
                while (networkStream.DataAvailable)
                {
                    if (networkStream.ReadByte() < 0)
                        break;
                }
            }
        }


        // Download files one by one instead of storing all in memory.
        public async virtual Task DownloadFiles()
        {
            // Both cancellation flags start cleared on each call.
            cancelAcknowledged = false;
            cancelRequested = false;

            // A request already in progress takes precedence; otherwise the next queued one is
            // taken.
            if (currentRequest == null && requestQueue.Count > 0)
            {
                currentRequest = requestQueue.Dequeue();
            }

            // Don't get stuck when user cancels queue
            if (currentRequest == null)
                return;

            try
            {
                try
                {
                    transferringFiles = true;

                    if (!Directory.Exists(download_folder))
                    {
                        Directory.CreateDirectory(download_folder);
                    }

                    // This local 4 MB buffer hides the class-level buffer used by RequestDB.
                    byte[] buffer = new byte[4194304]; // 4MB buffer
                    int fIndex = 0;

                    Log("Download files for song: " + currentRequest.song.Title + "\n" + currentRequest.song.Files.Count.ToString() + " files.");
                    // The loop is index based because whether a new header must be read depends on
                    // whether this is the last index.
                    while (fIndex < currentRequest.song.Files.Count)
                    {
                        SongFile rFile = currentRequest.song.Files[fIndex];

                        // Skip blank entries
                        if (!rFile.IsBlank)
                        {
                            // Only the file name from AndroidPath is used, and FileMode.Create
                            // truncates an existing file, so two files with the same name end up
                            // in one output file.
                            string fileOutPath = download_folder + Path.DirectorySeparatorChar + CommonUtils.GetFileName(rFile.AndroidPath);
                            FileStream fs = new FileStream(fileOutPath, FileMode.Create);

                            try
                            {
                                int totalRead = 0;
                                int count = 0;
                                int bytesRead = 0;
                                // Each file's length comes from the header read before it; a
                                // packetSize of 4 gives zero bytes, so the read loop is skipped.
                                int totalDataSize = packetSize - 4;

                                while (totalRead < totalDataSize)
                                {
                                    bytesRead = 0;
                                    count = 0;
                                    int bufferSize = totalDataSize - totalRead > buffer.Length ? buffer.Length : totalDataSize - totalRead;

                                    while (count < bufferSize && ((bytesRead = networkStream.Read(buffer, count, (bufferSize - count))) >= 0))
                                    {
                                        count += bytesRead;

                                        // Check for cancel packet (4 bytes)
                                        if (cancelRequested && !transferCancelled)
                                        {
                                            if (cancelAcknowledged || bytesRead == 0)
                                            {
                                                // Nothing was written yet, so drop the empty file
                                                if (totalRead == 0)
                                                {
                                                    fs.Close();
                                                    fs = null;
                                                    try
                                                    {
                                                        File.Delete(fileOutPath);
                                                    }
                                                    catch { }
                                                }
                                                return;
                                            }

                                            // The four bytes from GetBytes are read as a
                                            // big-endian int32, so bytes 00 00 00 05 give 5; a
                                            // match with CANCEL_ACKNOWLEDGED stops the download
                                            // and clears currentRequest.
                                            if (bytesRead >= 4)
                                            {
                                                byte[] cancelPacket = GetBytes(buffer, 4, count - 4);
                                                int packetValue = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(cancelPacket);

                                                if (packetValue == CANCEL_ACKNOWLEDGED)
                                                {
                                                    Log("Cancel acknowledged by server");
                                                    cancelAcknowledged = true;
                                                    currentRequest = null;
                                                    return;
                                                }
                                                cancelPacket = null;
                                            }
                                        }

                                        // A zero-byte read without a pending cancel means the peer
                                        // closed the stream.
                                        if (bytesRead == 0)
                                            throw new EndOfStreamException();
                                    }

                                    if (count > 0)
                                    {
                                        totalRead += count;
                                    }

                                    fs.Write(buffer, 0, count);
                                }

                                // If we didn't receive any data, delete the partial file
                                if (totalRead == 0)
                                {
                                    try
                                    {
                                        File.Delete(fileOutPath);
                                    }
                                    catch { }
                                }
                            }
                            finally
                            {
                                // fs is null here when the cancel path above has already closed
                                // it.
                                if (fs != null)
                                {
                                    fs.Close();
                                }
                            }

                            // transferCancelled is checked both before and after the file is
                            // reported, so a cancellation seen at either point ends through
                            // CompleteCancellation.
                            if (transferCancelled)
                            {
                                await CompleteCancellation();
                                currentRequest = null;
                                return;
                            }

                            // Cancel request
                            if (cancelRequested)
                            {
                                currentRequest = null;
                                return;
                            }

                            if (currentRequest.song != null)
                            {
                                Log("Transfer complete for file " + fIndex.ToString());
                                // LocalPath and TransferComplete are set before the handler is
                                // told which index finished.
                                rFile.LocalPath = fileOutPath;
                                rFile.TransferComplete = true;

                                // Report to song
                                connectionHandler.OnFileTransferred(currentRequest, fIndex);
                            }

                            if (transferCancelled)
                            {
                                await CompleteCancellation();
                                currentRequest = null;
                                return;
                            }

                            fileOutPath = null;
                            fs = null;
                        }

                        fIndex++;

                        // A cleared request or a pending cancel after a file stops the loop
                        // without reading another header.
                        if (currentRequest == null || cancelRequested)
                            return;

                        // More files remain, so another header, a size and then a version,
                        // precedes the next file; any version other than 8 drains the available
                        // bytes and abandons the request.
                        if (fIndex != currentRequest.song.Files.Count)
                        {
                            // We need to get a new header.
                            packetSize = ReadInt();
                            packetVersion = ReadInt();
                            if (packetVersion != 8)
                            {
                                await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_WARNING_VERSION_MISMATCHED"), StringLoader.Get("MESSAGE_NETWORK_WARNING"));

                                //Go to end of stream when version is mismatched
                                while (networkStream.DataAvailable)
                                {
                                    if (networkStream.ReadByte() < 0)
                                        break;
                                }

                                //Return before download is complete.
                                currentRequest = null;
                                return;
                            }
                        }
                        else
                        {
                            // After the last file no further header is read, so the loop exits
                            // here.
                            Log("Transfer complete, expecting nothing from the server.");
                            break;
                        }
                    }

                    buffer = null;
                }
                catch (Exception ex)
                {
                    // Any exception from the file loop lands here; the available bytes are then
                    // drained so later reads start after the failed data.
                    await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_ERROR_FAILED_DOWNLOADED_FILE"), StringLoader.Get("MESSAGE_NETWORK_ERROR"));

                    //If downloading files fails, clear the network stream.
                    while (networkStream.DataAvailable)
                    {
                        if (networkStream.ReadByte() < 0)
                            break;
                    }
                }
            }
            finally
            {
                // Runs on every path, early returns included, so transferringFiles never stays
                // true.
                transferringFiles = false;
            }

            // Reached only after normal completion or a caught error; the early returns above skip
            // it.
            currentRequest = null;
        }

        #endregion
    }
}
