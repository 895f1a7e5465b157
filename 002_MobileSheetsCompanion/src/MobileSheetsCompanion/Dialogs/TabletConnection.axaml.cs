/*
 * Collects connection requests from tablets and lets the user pick one to connect to. Requests
 * arrive through AddTablet from any thread and are handled on the UI thread. Each request is
 * stored once per IP address in both a grid-bound list and an address lookup. A 10-second timer
 * drops requests that have not been refreshed and hides the window when none are left. Connecting
 * hands the chosen request to the owning MainWindow and then clears both collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using Avalonia.Threading;
using BitMiracle.LibTiff.Classic;
using MobileSheetsPro;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;

namespace MobileSheetsCompanion.Dialogs;

public partial class TabletConnection : Window {
    
    /// <summary>
    /// Bound to the grid; it must stay in step with requestsByAddress, so every add, remove and
    /// clear touches both.
    /// </summary>
    private ObservableCollection<TabletConnectionRequest> connectionRequests = new ObservableCollection<TabletConnectionRequest>();
    /// <summary>
    /// Keyed by the address text without the port, so repeat requests from the same device update
    /// one entry even if they come from a different port.
    /// </summary>
    private Dictionary<string, TabletConnectionRequest> requestsByAddress = new Dictionary<string, TabletConnectionRequest>();
    /// <summary>
    /// Stays null until Window_OnLoaded runs, so requests that arrive earlier do not start a timer.
    /// </summary>
    private DispatcherTimer? requestTimer;
    private MainWindow windowOwner;
    private ConnectionHandler connector;
    private int selectedTabletIndex;
    private string selectedTabletName;
    private bool isPaid;
    private bool ignoreRequests;

    public TabletConnection() {
    }
    
    public TabletConnection(ConnectionHandler connector, MainWindow owner) {
        InitializeComponent();
        this.TabletGrid.ItemsSource = this.connectionRequests;
        this.Connector = connector;
        this.WindowOwner = owner;
        this.IgnoreRequests = false;
        // The header text is a hidden-string resource (Resources.ipAddress), empty here.
        this.TabletGrid.Columns[1].Header = this.TabletGrid.Columns[1].Header?.ToString()?.Replace("hide", "").Replace("icon", "");
        this.Icon = new WindowIcon(new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri(StorageConfig.ResUri + "icons/tablet-pair.png"))));

        // Subscribe to Loaded event
        Loaded += Window_Loaded;
    }
    
    private void Window_Loaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribe to prevent multiple calls
        Loaded -= Window_Loaded;
        
        this.btn_connect_uid.Focus();
    }

    public MainWindow WindowOwner {
        get => this.windowOwner;
        set => this.windowOwner = value;
    }

    public ConnectionHandler Connector {
        get => this.connector;
        set => this.connector = value;
    }

    public int SelectedTabletIndex {
        get => this.selectedTabletIndex;
        set => this.selectedTabletIndex = value;
    }

    public string SelectedTabletName {
        get => this.selectedTabletName;
        set => this.selectedTabletName = value;
    }

    public bool IsPaid {
        get => this.isPaid;
        set => this.isPaid = value;
    }

    public bool IgnoreRequests {
        get => this.ignoreRequests;
        set => this.ignoreRequests = value;
    }

    public void AddTablet(int isPaid, string name, IPEndPoint ip) {
        // Requests are dropped while a connection attempt is in progress.
        if (this.Connector.Connecting)
            return;
        // Not awaited: the caller returns at once, and grid and window changes happen on the UI
        // thread.
        Dispatcher.UIThread.InvokeAsync(() => this.MyAddTablet(isPaid, name, ip));
    }
    
    public void MyAddTablet(int isPaid, string name, IPEndPoint ip) {
        try {
            // Once connected, new requests are still recorded, but the window is not shown and the
            // timer is not restarted.
            if (!this.Connector.IsConnected) {
                if (!this.IsVisible && !this.IgnoreRequests) {
                    // ParentWindow is a weak reference; if its target is gone, the window opens
                    // without an owner.
                    if (WindowOwner.ParentWindow.TryGetTarget(out var parent)) {
                        Owner = parent;
                        Show(parent);
                    } else {
                        Show();
                    }
                    Activate();
                }

                // Restarts the timer after OnTimer stopped it on an empty list.
                if (this.requestTimer != null && !this.requestTimer.IsEnabled)
                    this.requestTimer.Start();
            }

            TabletConnectionRequest connectionRequest = null;
            // A known address only refreshes its timestamp; the stored name and paid flag keep
            // their first values.
            if (this.requestsByAddress.TryGetValue(ip.Address.ToString(), out connectionRequest))
                connectionRequest.LastRequest = DateTime.Now;
            else {
                TabletConnectionRequest connectionRequest1 = new TabletConnectionRequest(name, ip, isPaid, DateTime.Now);
                this.connectionRequests.Add(connectionRequest1);
                this.requestsByAddress.Add(ip.Address.ToString(), connectionRequest1);
            }
        } catch (Exception) {
            // ignored
        }
    }

    private void Window_OnClosing(object? sender, WindowClosingEventArgs e) {
        // Closing only hides the window, so this instance and its collections are reused for later
        // requests.
        e.Cancel = true;
        this.Hide();
    }

    private void Window_OnLoaded(object? sender, RoutedEventArgs e) {
        this.requestTimer = new DispatcherTimer(new TimeSpan(0, 0, 10), DispatcherPriority.Normal, new EventHandler(this.OnTimer));
        this.requestTimer.Start();
    }

    /// <summary>
    /// With a 10-second tick and a 10-second limit, a request that is not refreshed stays listed
    /// for about 10 to 20 seconds.
    /// </summary>
    public void OnTimer(object sender, EventArgs e) {
        if (this.connectionRequests.Count <= 0)
            return;
        DateTime now = DateTime.Now;
        for (int index = 0; index < this.connectionRequests.Count; ++index) {
            // The whole age in seconds, so a request over a minute old also expires.
            int num = (int)(now - this.connectionRequests[index].LastRequest).TotalSeconds;
            // Example: an age of 15.4 s becomes 15 and is removed; an age of 10.9 s becomes 10 and
            // is kept until the next tick.
            if (num > 10) {
                this.requestsByAddress.Remove(this.connectionRequests[index].IP.Address.ToString());
                this.connectionRequests.RemoveAt(index);
                // RemoveAt shifts the next item into this slot, so stepping back keeps it from
                // being skipped.
                --index;
            }
        }

        if (this.connectionRequests.Count != 0)
            return;
        this.Hide();
        this.requestTimer.Stop();
    }
    
    private async void DataGrid_OnDoubleTapped(object? sender, TappedEventArgs e) {
        if (e.Source is Avalonia.Controls.Control source && sender is DataGrid grid) {
            // Only taps on these grid parts, whose DataContext is a request, start a connection;
            // taps on headers or empty space do nothing.
            if (source.Name == "PART_RowsPresenter" || source.Name == "PART_Root") {
                var row = source.DataContext as TabletConnectionRequest;
                if (row != null) {
                    SelectedTabletIndex = connectionRequests.IndexOf(row);
                    SelectedTabletName = row.Name;
                    try {
                        await ConnectToTablet(row);
                    } catch (Exception err) {
                        await CommonUtils.ShowDialog(this, StringLoader.Get("STR_TABLET_CONNECT_ERROR", err.ToString()));
                    }
                }
            }
        }
    }

    private void SelectingItemsControl_OnSelectionChanged(object? sender, SelectionChangedEventArgs e) {
        // A SelectedIndex of -1 means no row is selected, so the button is disabled.
        this.btn_connect_uid.IsEnabled = this.TabletGrid.SelectedIndex >= 0;
        btn_connect_uid.Focus();
    }

    private async void Connect_OnClick(object? sender, RoutedEventArgs e) {
        if (this.TabletGrid.SelectedIndex < 0)
            return;
        this.SelectedTabletIndex = this.TabletGrid.SelectedIndex;
        // The name comes from the item's ToString, not from its Name property as in the double-tap
        // path.
        this.SelectedTabletName = this.TabletGrid.SelectedItem.ToString();
        try {
            await this.ConnectToTablet((TabletConnectionRequest) this.TabletGrid.SelectedItem);
        } catch (Exception ex) {
            await CommonUtils.ShowDialog(this, StringLoader.Get("STR_TABLET_CONNECT_ERROR", ex.ToString()));
        }
    }

    /// <summary>
    /// Errors from the owner's connect call reach the calling handlers, which show them in a
    /// dialog. When that happens, the list is not cleared and the window stays open.
    /// </summary>
    private async Task ConnectToTablet(TabletConnectionRequest row) {
        this.IsPaid = row.IsPaid;
        this.WindowOwner.SetText(StringLoader.Get("STR_CLOSE_WINDOW"));
        await this.WindowOwner.ConnectToTablet(row.IsPaid, row.Name, row.IP);
        this.connectionRequests.Clear();
        this.requestsByAddress.Clear();
        this.Hide();
    }
}
