// Stand-in for the tablet app the companion syncs with. It speaks the companion's protocol on
// 127.0.0.1 (the constants of MobileSheetsCompanion.Commands, big-endian ints, strings as a 2-byte
// length and UTF-8) and does the work on a folder it holds:
//   library.db       the library database sent on connect
//   songs.txt        one song a line: its id, then its files' paths, tab-separated (an empty path is a blank page)
//   files/           the song files, under the paths the companion names (the storage folder)
//   audio/, cache/   tracks the companion sends
//   music/           the music library it lists
//   stamps/          stamp files the companion sends
//   sql-commands.log the cached SQL commands the companion pushes, one a line, in order
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MobileSheetsCompanion;
using MobileSheetsPro;
using File = System.IO.File;
using static MobileSheetsCompanion.Commands;

namespace Tablet;

public class TabletServer : IDisposable
{
    public const int Version = 30911;

    private readonly string folder;
    private readonly List<TcpListener> listeners = new();
    private readonly object sendLock = new();
    private readonly CancellationTokenSource stopping = new();
    private TcpClient? client;
    private NetworkStream? stream;
    private bool sentConnectSequence;
    private volatile bool backupCancelled;

    public string Name { get; set; } = "Stand-in tablet";
    public static readonly string[] SortIgnoreWords = { "the", "a" };
    /// <summary>The tablet reports itself unpaid; only a test's own call sets this.</summary>
    public bool IsPaid { get; set; }
    /// <summary>The edition sent with the version: the first one the companion accepts (SocketConnector.Startup.cs:136).</summary>
    public string Edition { get; set; } = j.a(120619);
    public int HeartbeatsReceived { get; private set; }
    public bool IsClientConnected => client?.Connected == true;
    /// <summary>Every command received, in order.</summary>
    public List<int> Received { get; } = new();
    public event Action<int>? CommandReceived;

    public TabletServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        Directory.CreateDirectory(FilesFolder);
    }

    public string FilesFolder => Path.Combine(folder, "files");

    /// <summary>Takes connections on the ports: the Wi-Fi port and the USB port.</summary>
    public void Start(params int[] ports)
    {
        foreach (int port in ports)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            _ = AcceptLoop(listener);
        }
    }

    /// <summary>Sends discovery datagrams to 127.0.0.1:broadcastPort every two seconds until stopped.</summary>
    public async Task BroadcastLoop(int broadcastPort, int wifiPort)
    {
        using UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        while (!stopping.IsCancellationRequested)
        {
            if (!IsClientConnected)
            {
                byte[] datagram = DiscoveryDatagram(wifiPort);
                await udp.SendAsync(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, broadcastPort));
            }
            try
            {
                await Task.Delay(2000, stopping.Token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    /// <summary>1 for a paid tablet, the name, the port it takes connections on.</summary>
    public byte[] DiscoveryDatagram(int wifiPort)
    {
        MemoryStream data = new MemoryStream();
        WriteInt(data, IsPaid ? 1 : 0);
        WriteString(data, Name);
        WriteInt(data, wifiPort);
        return data.ToArray();
    }

    private async Task AcceptLoop(TcpListener listener)
    {
        while (!stopping.IsCancellationRequested)
        {
            TcpClient accepted;
            try
            {
                accepted = await listener.AcceptTcpClientAsync(stopping.Token);
            }
            catch (Exception)
            {
                return;
            }
            accepted.NoDelay = true;
            client = accepted;
            stream = accepted.GetStream();
            sentConnectSequence = false;
            Thread reader = new Thread(() => ReceiveLoop(accepted)) { IsBackground = true };
            reader.Start();
            Send(HANDSHAKE, Array.Empty<byte>());
        }
    }

    /// <summary>Ends the connection from the tablet's side.</summary>
    public void Disconnect()
    {
        try
        {
            Send(DISCONNECT, Array.Empty<byte>());
        }
        catch (Exception)
        {
        }
        client?.Close();
    }

    public void Dispose()
    {
        stopping.Cancel();
        foreach (TcpListener listener in listeners)
        {
            listener.Stop();
        }
        client?.Close();
    }

    // ------------------ receive ---------------------//

    private void ReceiveLoop(TcpClient connection)
    {
        NetworkStream input = connection.GetStream();
        try
        {
            while (true)
            {
                int command = ReadInt(input);
                lock (Received)
                {
                    Received.Add(command);
                }
                if (command == HEARTBEAT_EVENT)
                {
                    HeartbeatsReceived++;
                }
                else
                {
                    Log("received " + command);
                }
                if (!Handle(command, input))
                {
                    break;
                }
                CommandReceived?.Invoke(command);
            }
        }
        catch (Exception e)
        {
            Log("connection ended: " + e.Message);
        }
        connection.Close();
    }

    /// <summary>Handles one command from the companion; false ends the connection.</summary>
    private bool Handle(int command, NetworkStream input)
    {
        switch (command)
        {
            case HEARTBEAT_EVENT:
            case STOP_REQUEST:
            case CANCEL_REQUEST:
                break;
            case DISCONNECT:
                return false;
            case REQUEST_TABLET_VERSION:
                SendVersion();
                if (!sentConnectSequence)
                {
                    sentConnectSequence = true;
                    SendConnectSequence();
                }
                break;
            case REQUEST_PC_VERSION:
                Log("companion version " + ReadInt(input));
                break;
            case REQUEST_ADDITIONAL_INFO:
                Send(ADDITIONAL_INFO, Payload(data => WriteInt(data, 0)));
                break;
            case REQUEST_MUSIC_LIBRARY:
                SendMusicLibrary();
                break;
            case REQUEST_SONG:
                SendSongFiles(ReadInt(input));
                break;
            case TRANSFER_SONG_FILES:
                ReceiveSongFiles(input);
                break;
            case SQL_COMMANDS:
                ReceiveSqlCommands(input);
                break;
            case DELETE_SONG_FILES:
                int count = ReadInt(input);
                for (int i = 0; i < count; i++)
                {
                    DeleteFile(ReadString(input));
                }
                break;
            case DELETE_ALL_SONG_FILES:
                foreach (string path in SongFiles(ReadInt(input)))
                {
                    DeleteFile(path);
                }
                break;
            case UPDATE_SONG:
                ReceiveSongUpdate(input);
                break;
            case STAMP_FILE:
                string stampName = ReadString(input);
                WriteFile(Path.Combine(folder, "stamps", Path.GetFileName(stampName)), ReadBytes(input, ReadInt(input)));
                break;
            case SEND_TRACKS_EVENT:
                ReceiveTracks(input);
                break;
            case START_BACKUP:
                bool includeAudio = ReadInt(input) == 1;
                bool includeSetLists = ReadInt(input) == 1;
                backupCancelled = false;
                new Thread(() => SendBackup(includeAudio, includeSetLists)) { IsBackground = true }.Start();
                break;
            case CANCEL_BACKUP:
                backupCancelled = true;
                break;
            case FILE_EXISTS_REQUEST:
                string existsPath = ReadString(input);
                Send(FILE_EXISTS, Payload(data =>
                {
                    WriteString(data, existsPath);
                    WriteInt(data, File.Exists(LocalPath(existsPath)) ? 1 : 0);
                }));
                break;
            case FILE_HASH_REQUEST:
                string hashPath = ReadString(input);
                int seed = ReadInt(input);
                Send(FILE_HASH, Payload(data =>
                {
                    WriteString(data, hashPath);
                    WriteInt(data, MobileSheetsPro.FileUtils.Hash(LocalPath(hashPath)));
                }));
                break;
            case FILE_PAGE_COUNT_REQUEST:
                string pagePath = ReadString(input);
                string password = ReadString(input);
                Send(FILE_PAGE_COUNT, Payload(data =>
                {
                    WriteString(data, pagePath);
                    WriteInt(data, PageCount(LocalPath(pagePath), password));
                }));
                break;
            case FILES_EXIST_REQUEST:
                int asked = ReadInt(input);
                List<bool> exist = new();
                for (int i = 0; i < asked; i++)
                {
                    exist.Add(File.Exists(LocalPath(ReadString(input))));
                }
                Send(FILES_EXIST, Payload(data =>
                {
                    WriteInt(data, exist.Count);
                    foreach (bool e in exist) WriteInt(data, e ? 1 : 0);
                }));
                break;
            case GET_FILE_COUNT:
                string counted = ReadString(input);
                Send(FILE_COUNT, Payload(data => WriteInt(data, SongFileUses(counted))));
                break;
            case STORAGE_LOCATION_REQUEST:
                Send(STORAGE_LOCATION, Payload(data => WriteString(data, FilesFolder)));
                break;
            default:
                Log("unknown command " + command);
                return false;
        }
        return true;
    }

    // ------------------ what the tablet sends ---------------------//

    private void SendVersion()
    {
        Send(TABLET_VERSION, Payload(data =>
        {
            WriteInt(data, Version);
            WriteString(data, Edition);
        }));
    }

    /// <summary>After the first version request: settings, the paid state, connected, then the library.</summary>
    private void SendConnectSequence()
    {
        Send(SETTINGS, Payload(WriteSettings));
        Send(IS_FULL_VERSION, Payload(data => WriteInt(data, IsPaid ? 1 : 0)));
        Send(CONNECTED, Array.Empty<byte>());
        string database = Path.Combine(folder, "library.db");
        if (File.Exists(database))
        {
            Send(DATABASE, File.ReadAllBytes(database));
        }
    }

    /// <summary>
    /// The settings in the order SocketConnector.GetSettings reads them, for this version: the
    /// tablet's storage folder and sort-ignore words, and otherwise the app's own defaults.
    /// </summary>
    private void WriteSettings(MemoryStream data)
    {
        WriteDouble(data, DisplayConfig.Density);
        WriteString(data, LibraryConfig.CustomGroupName ?? "");
        WriteString(data, LibraryConfig.SongTitleFormat ?? "");
        WriteString(data, LibraryConfig.SongCaptionFormat ?? "");
        WriteInt(data, SortIgnoreWords.Length);
        foreach (string word in SortIgnoreWords) WriteString(data, word);
        WriteString(data, FilesFolder);
        foreach (bool value in new[] { LibraryConfig.EnableSortIgnore, LibraryConfig.NormalizeCharacters, LibraryConfig.UseAggressiveCropping,
                     LibraryConfig.ShowSimpleSongTitles, LibraryConfig.ShowSongCount, StorageConfig.CreateSubdirectories, false, StorageConfig.ManageFiles,
                     TextConfig.WrapText, TextConfig.UseMultipleColumns, TextConfig.PlaceChordsAbove, TextConfig.UseFieldsForSongs,
                     TextConfig.ModulateCapoDown, TextConfig.UseOutputDirectives })
            WriteBool(data, value);
        WriteInt(data, TextConfig.KeyDetection);
        WriteBool(data, TextConfig.AutoSizeFont);
        foreach (int value in new[] { TextConfig.MaxAutoFontSize, TextConfig.Encoding, TextConfig.FontFamily, TextConfig.TitleSize, TextConfig.MetaSize,
                     TextConfig.LyricsSize, TextConfig.ChordsSize, TextConfig.TabSize, TextConfig.ChorusSize, TextConfig.ChordHighlight,
                     TextConfig.ChordColor, TextConfig.ChordStyle })
            WriteInt(data, value);
        foreach (bool value in new[] { TextConfig.ShowTitle, TextConfig.ShowMeta, TextConfig.ShowChords, TextConfig.ShowLyrics })
            WriteBool(data, value);
        WriteDouble(data, TextConfig.LineSpacing);
        WriteBool(data, MidiConfig.SupportMultipleMidiChannels);
        WriteInt(data, MidiConfig.MidiDeviceType);
        WriteInt(data, MidiConfig.MidiReceiveChannel);
        WriteBool(data, TextConfig.HideChordBrackets);
        WriteBool(data, TextConfig.Rtl);
        WriteInt(data, TextConfig.SourceChordLocale);
        WriteInt(data, TextConfig.DisplayChordLocale);
        WriteBool(data, LibraryConfig.AssociateAudioAutomatically);   // from 20708
        WriteBool(data, LibraryConfig.UseAudioForFields);
        WriteBool(data, LibraryConfig.ImportPdfBookmarks);
        WriteInt(data, MidiConfig.MidiSendChannel);                   // from 30208
        WriteBool(data, LibraryConfig.ExtractPdfMetadata);            // from 30900
        WriteInt(data, TextConfig.FixedPageWidth);
        WriteInt(data, TextConfig.FixedPageHeight);
        WriteBool(data, TextConfig.AllowLowercaseChords);
    }

    /// <summary>
    /// 17: the entries of music/, each title (file name), album (folder), artist (none) and path.
    /// Its length counts the header's 8 bytes, as the companion reads it.
    /// </summary>
    private void SendMusicLibrary()
    {
        string music = Path.Combine(folder, "music");
        string[] tracks = Directory.Exists(music) ? Directory.GetFiles(music, "*", SearchOption.AllDirectories) : Array.Empty<string>();
        Array.Sort(tracks, StringComparer.Ordinal);
        byte[] entries = Payload(data =>
        {
            WriteInt(data, tracks.Length);
            foreach (string track in tracks)
            {
                WriteString(data, Path.GetFileNameWithoutExtension(track));
                WriteString(data, Path.GetFileName(Path.GetDirectoryName(track)) ?? "");
                WriteString(data, "");
                WriteString(data, track);
            }
        });
        SendFrame(entries.Length + 8, MUSIC_LIBRARY, entries);
    }

    /// <summary>7: one frame 8 per file of the song in songs.txt, in order; a blank page's frame is empty.</summary>
    private void SendSongFiles(int songId)
    {
        List<string> files = SongFiles(songId);
        foreach (string path in files)
        {
            string local = LocalPath(path);
            Send(SONG_FILE, path.Length == 0 || !File.Exists(local) ? Array.Empty<byte>() : File.ReadAllBytes(local));
        }
    }

    /// <summary>
    /// 23: the backup, a stream in the .msb layout BackupExtractor reads: the index (version code,
    /// magic key, one entry per song of songs.txt with its files' paths and the offset of its first
    /// file entry, no relocated files), then per song each file as a long size and its bytes (a
    /// blank page is size 0). The stand-in keeps no song's tracks, so no song lists audio; the set
    /// lists ride in library.db.
    /// </summary>
    private void SendBackup(bool includeAudio, bool includeSetLists)
    {
        try
        {
            string index = Path.Combine(folder, "songs.txt");
            List<List<string>> songs = File.Exists(index)
                ? File.ReadAllLines(index).Select(line => line.Split('\t')).Where(parts => parts.Length > 1 && int.TryParse(parts[0], out _))
                    .Select(parts => parts.Skip(1).ToList()).ToList()
                : new List<List<string>>();
            List<byte[]> contents = songs.SelectMany(paths => paths)
                .Select(path => path.Length == 0 ? Array.Empty<byte>() : File.ReadAllBytes(LocalPath(path))).ToList();
            byte[] Index(long start) => Payload(data =>
            {
                WriteInt(data, MobileSheetsCompanion.Dialogs.BackupDialog.BACKUP_VERSION_6_CODE);
                WriteLong(data, MobileSheetsCompanion.Dialogs.BackupDialog.MAGIC_KEY);
                WriteInt(data, songs.Count);
                int file = 0;
                foreach (List<string> paths in songs)
                {
                    WriteString(data, Title(paths));
                    WriteInt(data, paths.Count);
                    foreach (string path in paths) WriteString(data, path);
                    WriteInt(data, 0);
                    WriteLong(data, start);
                    for (int i = 0; i < paths.Count; i++, file++) start += 8 + contents[file].Length;
                }
                WriteInt(data, 0);
            });
            byte[] header = Index(Index(0).Length);
            long total = header.Length + contents.Sum(bytes => 8L + bytes.Length);
            long sent = header.Length;
            SendBackupData(total, header);
            int next = 0;
            foreach (List<string> paths in songs)
            {
                foreach (string path in paths)
                {
                    if (backupCancelled) return;
                    byte[] bytes = contents[next++];
                    Send(BACKUP_TRANSFER, Payload(data =>
                    {
                        WriteInt(data, BACKUP_NEW_FILE);
                        WriteString(data, path);
                        WriteString(data, Title(paths));
                        WriteInt(data, bytes.Length);
                    }));
                    SendBackupData(total - sent, Payload(data => WriteLong(data, bytes.Length)));
                    sent += 8;
                    for (int offset = 0; offset < bytes.Length; offset += 65536)
                    {
                        if (backupCancelled) return;
                        int length = Math.Min(65536, bytes.Length - offset);
                        SendBackupData(total - sent - offset, bytes.AsSpan(offset, length).ToArray());
                    }
                    sent += bytes.Length;
                    double percent = (double)sent / total;
                    Send(BACKUP_TRANSFER, Payload(data =>
                    {
                        WriteInt(data, BACKUP_PERCENT);
                        WriteDouble(data, percent);
                    }));
                }
            }
            if (!backupCancelled)
            {
                Send(BACKUP_TRANSFER, Payload(data => WriteInt(data, BACKUP_DONE)));
            }
        }
        catch (Exception e)
        {
            Log("backup failed: " + e.Message);
            try
            {
                Send(BACKUP_FAILED, Array.Empty<byte>());
            }
            catch (Exception)
            {
            }
        }
    }

    private void SendBackupData(long bytesRemaining, byte[] bytes)
    {
        Send(BACKUP_TRANSFER, Payload(data =>
        {
            WriteInt(data, BACKUP_DATA);
            WriteInt(data, (int)(bytesRemaining / 1024));
            WriteInt(data, bytes.Length);
            data.Write(bytes);
        }));
    }

    // ------------------ what the companion sends ---------------------//

    private void ReceiveSongFiles(NetworkStream input)
    {
        int count = ReadInt(input);
        for (int i = 0; i < count; i++)
        {
            string path = ReadString(input);
            WriteFile(LocalPath(path), ReadBytes(input, ReadInt(input)));
        }
    }

    private void ReceiveSongUpdate(NetworkStream input)
    {
        string destination = ReadString(input);
        int count = ReadInt(input);
        for (int i = 0; i < count; i++)
        {
            ReadInt(input);
        }
        WriteFile(LocalPath(destination), ReadBytes(input, ReadInt(input)));
    }

    /// <summary>Stores the tracks under audio/ (or cache/) and answers with the paths they got (19).</summary>
    private void ReceiveTracks(NetworkStream input)
    {
        int songId = ReadInt(input);
        int count = ReadInt(input);
        bool toAudioFolder = ReadInt(input) == 1;
        List<string> paths = new();
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(input);
            byte[] bytes = ReadBytes(input, ReadInt(input));
            string path = Path.Combine(folder, toAudioFolder ? "audio" : "cache", name.Replace('\\', '/').TrimStart('/'));
            WriteFile(path, bytes);
            paths.Add(path);
        }
        Send(TRACK_PATHS, Payload(data =>
        {
            WriteInt(data, paths.Count);
            foreach (string path in paths) WriteString(data, path);
        }));
    }

    /// <summary>Appends each command as a line: type, table, values, id or where and its arguments.</summary>
    private void ReceiveSqlCommands(NetworkStream input)
    {
        int count = ReadInt(input);
        StringBuilder log = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            int type = ReadInt(input);
            StringBuilder line = new StringBuilder();
            line.Append(type == 0 ? "INSERT" : type == 1 ? "UPDATE" : "DELETE").Append('\t').Append(ReadString(input));
            if (type != 2)
            {
                int values = ReadInt(input);
                for (int v = 0; v < values; v++)
                {
                    line.Append('\t').Append(ReadString(input)).Append('=').Append(ReadValue(input));
                }
            }
            if (type == 0)
            {
                line.Append("\tid=").Append(ReadLong(input));
            }
            else if (ReadInt(input) == 1)
            {
                line.Append("\tWHERE ").Append(ReadString(input));
                int args = ReadInt(input);
                for (int a = 0; a < args; a++)
                {
                    line.Append('\t').Append(ReadString(input));
                }
            }
            log.AppendLine(line.ToString());
        }
        File.AppendAllText(Path.Combine(folder, "sql-commands.log"), log.ToString());
    }

    private static string ReadValue(NetworkStream input)
    {
        switch (ReadInt(input))
        {
            case 1: return ReadLong(input).ToString();
            case 2: return BitConverter.Int64BitsToDouble(ReadLong(input)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            case 3: return ReadString(input);
            case 4: return "<" + ReadBytes(input, ReadInt(input)).Length + " bytes>";
            default: return "NULL";
        }
    }

    // ------------------ the folder ---------------------//

    /// <summary>A song's title in the backup: its first file's name without extension.</summary>
    private static string Title(List<string> paths) =>
        Path.GetFileNameWithoutExtension(paths.FirstOrDefault(path => path.Length > 0) ?? "");

    /// <summary>The song's files from songs.txt: id, then the paths, tab-separated.</summary>
    public List<string> SongFiles(int songId)
    {
        string index = Path.Combine(folder, "songs.txt");
        if (File.Exists(index))
        {
            foreach (string line in File.ReadAllLines(index))
            {
                string[] parts = line.Split('\t');
                if (parts.Length > 1 && int.TryParse(parts[0], out int id) && id == songId)
                {
                    return parts.Skip(1).ToList();
                }
            }
        }
        return new List<string>();
    }

    /// <summary>How many song files in songs.txt use the path.</summary>
    public int SongFileUses(string path)
    {
        string index = Path.Combine(folder, "songs.txt");
        return File.Exists(index) ? File.ReadAllLines(index).Sum(line => line.Split('\t').Skip(1).Count(p => p == path)) : 0;
    }

    /// <summary>A path the companion names, in the folder: as it is when it lies inside, else under files/.</summary>
    public string LocalPath(string tabletPath)
    {
        if (tabletPath.Length == 0)
        {
            return "";
        }
        string full = Path.GetFullPath(tabletPath.StartsWith('/') ? tabletPath : Path.Combine(FilesFolder, tabletPath));
        return full.StartsWith(folder + Path.DirectorySeparatorChar) ? full : Path.Combine(FilesFolder, Path.GetFileName(tabletPath));
    }

    private void DeleteFile(string tabletPath)
    {
        string local = LocalPath(tabletPath);
        if (File.Exists(local))
        {
            File.Delete(local);
        }
    }

    private static void WriteFile(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, bytes);
    }

    private static int PageCount(string path, string password)
    {
        if (!File.Exists(path))
        {
            return 0;
        }
        if (!path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }
        try
        {
            using var document = PdfSharp.Pdf.IO.PdfReader.Open(path, password, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            return document.PageCount;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    // ------------------ wire ---------------------//

    private void Send(int command, byte[] payload) => SendFrame(payload.Length + 4, command, payload);

    /// <summary>A frame: its length, the command, the payload.</summary>
    private void SendFrame(int length, int command, byte[] payload)
    {
        NetworkStream output = stream ?? throw new IOException("not connected");
        byte[] header = new byte[8];
        BinaryPrimitives.WriteInt32BigEndian(header, length);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), command);
        lock (sendLock)
        {
            output.Write(header);
            output.Write(payload);
        }
    }

    private static byte[] Payload(Action<MemoryStream> write)
    {
        MemoryStream data = new MemoryStream();
        write(data);
        return data.ToArray();
    }

    private static void WriteInt(Stream data, int value)
    {
        Span<byte> bytes = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(bytes, value);
        data.Write(bytes);
    }

    private static void WriteLong(Stream data, long value)
    {
        Span<byte> bytes = stackalloc byte[8];
        BinaryPrimitives.WriteInt64BigEndian(bytes, value);
        data.Write(bytes);
    }

    private static void WriteDouble(Stream data, double value) => WriteLong(data, BitConverter.DoubleToInt64Bits(value));

    private static void WriteBool(Stream data, bool value) => data.WriteByte(value ? (byte)1 : (byte)0);

    private static void WriteString(Stream data, string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        Span<byte> length = stackalloc byte[2];
        BinaryPrimitives.WriteUInt16BigEndian(length, (ushort)bytes.Length);
        data.Write(length);
        data.Write(bytes);
    }

    private static byte[] ReadBytes(Stream input, int count)
    {
        byte[] bytes = new byte[count];
        input.ReadExactly(bytes);
        return bytes;
    }

    private static int ReadInt(Stream input) => BinaryPrimitives.ReadInt32BigEndian(ReadBytes(input, 4));

    private static long ReadLong(Stream input) => BinaryPrimitives.ReadInt64BigEndian(ReadBytes(input, 8));

    private static string ReadString(Stream input)
    {
        int length = BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(input, 2));
        return Encoding.UTF8.GetString(ReadBytes(input, length));
    }

    private static void Log(string message) => Console.WriteLine("tablet: " + message);
}
