using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Avalonia.Interactivity;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;

namespace MobileSheetsCompanion
{
    public partial class MainWindow
    {
        /// <summary>The list of tablets asking to connect, shown while auto-connect is off.</summary>
        private TabletConnection? clientManager;

        /// <summary>The tablet's music library; null until the tablet has sent it.</summary>
        public List<MusicLibraryEntry>? MusicEntries { get; set; }

        /// <summary>
        /// Creates the connection to the tablet and the list of tablets that ask to connect, once;
        /// a rebuilt view keeps the connection PrimaryWindow hands on.
        /// </summary>
        public void InitializeTabletConnection()
        {
            ConnectionHandler ??= new ConnectionHandler(this);
            clientManager ??= new TabletConnection(ConnectionHandler, this);
        }

        /// <summary>
        /// Starts looking for the tablet: over Wi-Fi the connector listens for its discovery
        /// datagrams, over USB it runs the debug bridge and connects on loopback.
        /// </summary>
        private async Task StartTabletSearch()
        {
            InitializeTabletConnection();
            await ConnectionHandler!.Connector.StartWifiBroadcast();
        }

        /// <summary>The first-run set-up of the connection: creates it and starts looking for the tablet.</summary>
        private Task LaunchWizard() => StartTabletSearch();

        /// <summary>The set-up from the menu: the connection looks for the tablet again.</summary>
        private async Task OpenWizard()
        {
            if (ConnectionHandler != null && !ConnectionHandler.IsConnected)
            {
                ConnectionHandler.Connector.CloseBroadcast();
            }
            await StartTabletSearch();
        }

        /// <summary>
        /// Opens the tablet's backup; the connection hands the backup's parts to the dialog while
        /// it is shown.
        /// </summary>
        async void onBackup(object sender, RoutedEventArgs e)
        {
            if (ConnectionHandler != null && ParentWindow.TryGetTarget(out var window))
            {
                var dialog = new BackupDialog(ConnectionHandler, window);
                ConnectionHandler.BackupDialog = dialog;
                await dialog.ShowDialog(window);
                ConnectionHandler.BackupDialog = null;
            }
        }

        /// <summary>Asks the tablet for its music library; it arrives in MusicEntries.</summary>
        public void InitializeMusicLibrary()
        {
            if (ConnectionHandler != null && ConnectionHandler.IsConnected)
            {
                _ = ConnectionHandler.RequestMusicLibrary();
            }
        }

        /// <summary>Shows what the connection is doing where the view says it is not connected.</summary>
        public void SetText(string text)
        {
            connectionStatus.Text = text;
        }

        /// <summary>Connects to the tablet that asked at the address.</summary>
        public Task ConnectToTablet(bool isPaid, string name, IPEndPoint ip)
        {
            InitializeTabletConnection();
            ConnectionHandler!.ConnectTo(ip, ip.Port);
            return Task.CompletedTask;
        }

        /// <summary>Connects to the tablet at the address the user entered (ManualConnectDialog).</summary>
        public void SetCloudAddress(string address)
        {
            if (!IPAddress.TryParse(address, out IPAddress? ip))
            {
                return;
            }
            Settings._manualTabletIP = new IPEndPoint(ip, Settings._sendPort);
            InitializeTabletConnection();
            ConnectionHandler!.ConnectTo(Settings._manualTabletIP, Settings._sendPort);
        }
    }
}
