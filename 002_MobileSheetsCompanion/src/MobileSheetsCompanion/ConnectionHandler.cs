using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    /// <summary>
    /// The connection to the tablet that the main view owns and hands on when it is rebuilt
    /// (PrimaryWindow.Reinitialize). It owns the SocketConnector, which calls back into it, and
    /// passes each callback on to the view that waits for it.
    /// </summary>
    public partial class ConnectionHandler
    {
        public SocketConnector Connector { get; }
        public MainWindow Owner { get; }

        /// <summary>The open backup dialog, which receives the backup stream.</summary>
        public BackupDialog? BackupDialog { get; set; }

        private readonly Dictionary<string, Action<bool>> fileExistsCallbacks = new Dictionary<string, Action<bool>>();
        private readonly Dictionary<string, Func<int, Task>> hashCallbacks = new Dictionary<string, Func<int, Task>>();
        private readonly Dictionary<string, Func<int, Task>> pageCountCallbacks = new Dictionary<string, Func<int, Task>>();
        private readonly Queue<Func<List<bool>, Task>> filesExistCallbacks = new Queue<Func<List<bool>, Task>>();
        private TrackSendListener? trackSendListener;

        public ConnectionHandler(MainWindow owner)
        {
            Owner = owner;
            Connector = new SocketConnector(this);
        }

        public bool Connecting
        {
            get => Connector.Connecting;
            set => Connector.Connecting = value;
        }

        public bool IsConnected => Connector.IsConnected;

        public void EnableLogging(bool enable) => Connector.EnableLogging(enable);

        public Task Disconnect() => Connector.Disconnect();

        public void ConnectTo(IPEndPoint endPoint, int port) => Connector.ConnectTo(endPoint, port);

        public Task SendCachedCommands(TaskProgress? progress) => Connector.SendCachedCommands(progress, true);

        /// <summary>
        /// Adds the songs to the favourites collection (named by the favourites alias), counting on mainWindow's batch
        /// result the songs added and the ones already in it; the library's cached commands then go to a connected tablet.
        /// </summary>
        public async Task BatchSetFavorite(List<long> songIds, MainWindow mainWindow)
        {
            var library = MobileSheetsCommonApp.Instance.Ldm;
            var result = mainWindow.batchOperationResult ??= new BatchOperationResult();
            string alias = CommonUtils.GetFavoritesAlias();
            var favorites = library.FindOrCreateGroups<Collection>(new List<string> { alias }, SongGroup.GROUP_ID_COLLECTION, true)[0];
            foreach (long id in songIds)
            {
                Song? song = library.Get(id);
                if (song == null)
                    continue;
                if (favorites.Songs.Contains(song))
                {
                    result.FavoriteSkipped++;
                    result.FavoriteSongs.Add((song, song.Title, alias));
                }
                else if (library.AddSongToGroup(favorites, song))
                    result.FavoriteAdded++;
            }
            if (IsConnected)
                await SendCachedCommands(null);
        }

        public Task DeleteFiles(List<string> files) => Connector.DeleteSongFiles(files);

        public Task SendSongUpdate(string filePath, string destinationName, List<Song> songs) =>
            Connector.UpdateSongFile(filePath, destinationName, songs);

        /// <summary>
        /// Sends the song's new and changed files on their own thread; the caller does not wait.
        /// The temporary files are deleted once they are sent.
        /// </summary>
        public void SendSong(Song song, List<string> tempFiles)
        {
            Thread thread = new Thread(Connector.SendChosenSongs);
            thread.Start(new object[] { song, false, tempFiles });
        }

        /// <summary>
        /// Asks the tablet for the song's files; each arrives through OnFileTransferred to the
        /// requester.
        /// </summary>
        public Task TransferSong(Song song, SongFileRequester requester) =>
            Connector.SendSongRequest(new ConnectionRequest(song, requester));

        /// <summary>
        /// Sends the song's tracks; the paths the tablet stored them under go to the listener.
        /// </summary>
        public Task<bool> SendTracks(Song song, int songId, int destination, string path, TrackSendListener listener)
        {
            trackSendListener = listener;
            return Connector.WriteTracks(song, songId, destination, path);
        }

        public Task RequestBackup(bool includeAudio, bool includeSetLists) =>
            Connector.SendStartSongBackupCommand(includeAudio, includeSetLists);

        public Task CancelBackup() => Connector.CancelBackup();

        public Task RequestMusicLibrary() => Connector.RequestMusicLibraries();

        /// <summary>
        /// Asks the tablet whether the file exists; the answer goes to the callback. False when
        /// the request could not be sent.
        /// </summary>
        public bool CheckIfFileExists(string path, Action<bool> callback)
        {
            lock (fileExistsCallbacks)
            {
                fileExistsCallbacks[path] = callback;
            }
            return Connector.SendPathRequest(Commands.FILE_EXISTS_REQUEST, path, null);
        }

        /// <summary>Asks the tablet which of the files exist; the answers go to the callback in the same order.</summary>
        public void CheckIfFilesExists(List<string> paths, Func<List<bool>, Task> callback)
        {
            lock (filesExistCallbacks)
            {
                filesExistCallbacks.Enqueue(callback);
            }
            if (!Connector.SendPathsRequest(Commands.FILES_EXIST_REQUEST, paths))
            {
                lock (filesExistCallbacks)
                {
                    filesExistCallbacks.Clear();
                }
            }
        }

        /// <summary>How many of the tablet's song files use the file.</summary>
        public Task<int> GetSongFileCount(string path) => Connector.GetFileCount(path);

        public bool GetHashForFile(string path, int seed, Func<int, Task> callback)
        {
            lock (hashCallbacks)
            {
                hashCallbacks[path] = callback;
            }
            return Connector.SendPathRequest(Commands.FILE_HASH_REQUEST, path, seed);
        }

        public bool GetPageCountForFile(string path, string password, Func<int, Task> callback)
        {
            lock (pageCountCallbacks)
            {
                pageCountCallbacks[path] = callback;
            }
            return Connector.SendPathRequest(Commands.FILE_PAGE_COUNT_REQUEST, path, password ?? "");
        }

        // ------------------ callbacks from the connector ---------------------//

        public Task OnDatabaseCopied() => Dispatcher.UIThread.InvokeAsync(Owner.ConnectCallback);

        public void OnDisconnect()
        {
            Dispatcher.UIThread.Post(Owner.ResetViews);
        }

        public void OnConnectionLost()
        {
            Dispatcher.UIThread.Post(Owner.ResetViews);
        }

        public void OnMusicLibraryTransferred(List<MusicLibraryEntry> entries)
        {
            Owner.MusicEntries = entries;
        }

        public void OnFileTransferred(ConnectionRequest request, int index)
        {
            request.owner?.OnFileTransferred(request.song, index);
        }

        public void OnTrackPaths(List<string> paths)
        {
            trackSendListener?.OnTrackPaths(paths);
        }

        public void OnFileExists(string path, bool exists)
        {
            Action<bool>? callback;
            lock (fileExistsCallbacks)
            {
                fileExistsCallbacks.Remove(path, out callback);
            }
            callback?.Invoke(exists);
        }

        public async Task OnFilesExist(List<bool> exist)
        {
            Func<List<bool>, Task>? callback = null;
            lock (filesExistCallbacks)
            {
                if (filesExistCallbacks.Count > 0)
                {
                    callback = filesExistCallbacks.Dequeue();
                }
            }
            if (callback != null)
            {
                await callback(exist);
            }
        }

        public async Task OnFileHash(string path, int hash)
        {
            Func<int, Task>? callback;
            lock (hashCallbacks)
            {
                hashCallbacks.Remove(path, out callback);
            }
            if (callback != null)
            {
                await callback(hash);
            }
        }

        public async Task OnFilePageCount(string path, int pageCount)
        {
            Func<int, Task>? callback;
            lock (pageCountCallbacks)
            {
                pageCountCallbacks.Remove(path, out callback);
            }
            if (callback != null)
            {
                await callback(pageCount);
            }
        }

        public void OnBackupNewFile(string path, string title, int totalBytes) => BackupDialog?.OnBackupNewFile(path, title, totalBytes);

        public void OnBackupProgress(int kbRemaining, byte[] buffer, int offset, int length) =>
            BackupDialog?.OnBackupProgress(kbRemaining, buffer, offset, length);

        public void OnBackupProgress(double percent) => BackupDialog?.OnBackupProgress(percent);

        public void OnBackupTransferred() => BackupDialog?.OnBackupTransferred();

        public void OnBackupFailed() => BackupDialog?.OnBackupFailed();
    }
}
