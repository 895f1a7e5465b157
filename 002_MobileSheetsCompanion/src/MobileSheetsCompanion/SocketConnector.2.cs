using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading.Tasks;
using MobileSheetsPro;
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
                int totalDataSize = packetSize - 4;

                while (totalRead < totalDataSize)
                {
                    bytesRead = 0;
                    count = 0;
                    int bufferSize = totalDataSize - totalRead > buffer.Length ? buffer.Length : totalDataSize - totalRead;
                    while (count < bufferSize && (bytesRead = networkStream.Read(buffer, count, (bufferSize - count))) >= 0)
                    {
                        count += bytesRead;
                    }

                    if (count > 0)
                    {
                        copied.Write(buffer, 0, count);
                        totalRead += count;
                    }
                }

                copied.Close();
                Log("Pulled .db to: " + DatabaseManager.GetDatabasePath() + ".bak");
                try
                {
                    File.Copy(DatabaseManager.GetDatabasePath(), DatabaseManager.GetDatabasePath() + ".bak", true);
                }
                catch { }
                ///////////////////////////////////////////////////////////////////////////
                /////////////////////   Copy To Destination   /////////////////////////////
                ///////////////////////////////////////////////////////////////////////////

                await listener.OnDatabaseCopied();
            }
            catch (Exception)
            {
                await MessageAndLog(StringLoader.Get("MESSAGE_NETWORK_ERROR_FAILED_COPY_DOWNLOADED_DATABASE"), StringLoader.Get("MESSAGE_NETWORK_ERROR"));
                await Disconnect();
            }
        }

        public async Task Disconnect()
        {
            Log("Disconnected.");

            if (requested_song != null)
            {
                await CancelRequest();
            }

            canceling = false;
            Connecting = false;
            packetSize = 0;
            packetVersion = -1;
            networkStream = null;
            requested_song = null;

            // Clean up sockets
            if (workingSocket != null)
            {
                try
                {
                    workingSocket.Shutdown(SocketShutdown.Both);
                    workingSocket.Close();
                }
                catch { }
            }
            workingSocket = null;

            if (primarySocket != null)
            {
                try
                {
                    primarySocket.Shutdown(SocketShutdown.Both);
                    primarySocket.Close();
                }
                catch { }
            }
            primarySocket = null;

            // Stop ONLY the socket listener thread
            try
            {
                if (hThread != null && hThread.IsAlive)
                {
                    hThread.Interrupt();
                }
            }
            catch { }

            // Stop the download thread
            try
            {
                if (fileReceiveThread != null && fileReceiveThread.IsAlive)
                {
                    fileReceiveThread.Join(1000);
                    if (fileReceiveThread.IsAlive)
                    {
                        fileReceiveThread.Interrupt();
                    }
                }
            }
            catch { }

            // NOW it's safe to clear hThread
            hThread = null;
            listener.OnDisconnect();
        }

        public async virtual Task GetMusicLibrary()
        {
            try
            {
                byte[] pBuffer = new byte[2];
                byte[] data = new byte[packetSize - 8];
                ReadBytes(data, data.Length);

                using (MemoryStream memoryStream = new MemoryStream(data))
                {
                    if (_ver >= 30911)
                    {
                        using (BinaryReader reader = new BinaryReader(memoryStream))
                        {
                            int lCount = ReadInt(reader);
                            List<MusicLibraryEntry> mle = new List<MusicLibraryEntry>();
                            MusicLibraryEntry m = null;

                            for (int i = 0; i < lCount; i++)
                            {
                                m = new MusicLibraryEntry(null, null, null, null);
                                m.Title = ReadBufferString(reader, pBuffer);
                                m.Album = ReadBufferString(reader, pBuffer);
                                m.Artist = ReadBufferString(reader, pBuffer);
                                m.FilePath = ReadBufferString(reader, pBuffer);
                                mle.Add(m);
                            }

                            Log("Received " + lCount + " library entries.");
                            listener.OnMusicLibraryTransferred(mle);
                            mle = null;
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
                                List<MusicLibraryEntry> mle = new List<MusicLibraryEntry>();
                                MusicLibraryEntry m = null;

                                for (int i = 0; i < lCount; i++)
                                {
                                    m = new MusicLibraryEntry(null, null, null, null);
                                    m.Title = ReadBufferString(reader, pBuffer);
                                    m.Album = ReadBufferString(reader, pBuffer);
                                    m.Artist = ReadBufferString(reader, pBuffer);
                                    m.FilePath = ReadBufferString(reader, pBuffer);
                                    mle.Add(m);
                                }

                                Log("Received " + lCount + " library entries.");
                                listener.OnMusicLibraryTransferred(mle);
                                mle = null;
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
            cancelAcknowledged = false;
            cancelRequested = false;

            if (requested_song == null && songQueue.Count > 0)
            {
                requested_song = songQueue.Dequeue();
            }

            // Don't get stuck when user cancels queue
            if (requested_song == null)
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

                    byte[] buffer = new byte[4194304]; // 4MB buffer
                    int fIndex = 0;

                    Log("Download files for song: " + requested_song.song.Title + "\n" + requested_song.song.Files.Count.ToString() + " files.");
                    while (fIndex < requested_song.song.Files.Count)
                    {
                        SongFile rFile = requested_song.song.Files[fIndex];

                        // Skip blank entries
                        if (!rFile.IsBlank)
                        {
                            string fileOutPath = download_folder + Path.DirectorySeparatorChar + CommonUtils.GetFileName(rFile.AndroidPath);
                            FileStream fs = new FileStream(fileOutPath, FileMode.Create);

                            try
                            {
                                int totalRead = 0;
                                int count = 0;
                                int bytesRead = 0;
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

                                            if (bytesRead >= 4)
                                            {
                                                byte[] cancelPacket = GetBytes(buffer, 4, count - 4);
                                                int packetValue = BitConverter.ToInt32(cancelPacket, 0);

                                                if (packetValue == CANCEL_ACKNOWLEDGED)
                                                {
                                                    Log("Cancel acknowledged by server");
                                                    cancelAcknowledged = true;
                                                    requested_song = null;
                                                    return;
                                                }
                                                cancelPacket = null;
                                            }
                                        }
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
                                if (fs != null)
                                {
                                    fs.Close();
                                }
                            }

                            if (transferCancelled)
                            {
                                await CompleteCancellation();
                                requested_song = null;
                                return;
                            }

                            // Cancel request
                            if (cancelRequested)
                            {
                                requested_song = null;
                                return;
                            }

                            if (requested_song.song != null)
                            {
                                Log("Transfer complete for file " + fIndex.ToString());
                                rFile.LocalPath = fileOutPath;
                                rFile.TransferComplete = true;

                                // Report to song
                                listener.OnFileTransferred(requested_song, fIndex);
                            }

                            if (transferCancelled)
                            {
                                await CompleteCancellation();
                                requested_song = null;
                                return;
                            }

                            fileOutPath = null;
                            fs = null;
                        }

                        fIndex++;

                        if (requested_song == null || cancelRequested)
                            return;

                        if (fIndex != requested_song.song.Files.Count)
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
                                requested_song = null;
                                return;
                            }
                        }
                        else
                        {
                            Log("Transfer complete, expecting nothing from the server.");
                            break;
                        }
                    }

                    buffer = null;
                }
                catch (Exception ex)
                {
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
                transferringFiles = false;
            }

            requested_song = null;
        }

        #endregion
    }
}
