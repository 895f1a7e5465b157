/*
 * Handles the main control's library-menu actions. These add the selected songs to a collection or
 * setlist chosen in a list dialog, open the column and tab-order dialogs, launch the wizard, and
 * toggle two connection options. Handlers that show a dialog return silently when the weak
 * ParentWindow reference no longer resolves. Each group addition goes through the library data
 * manager and refreshes the open tab only when that tab shows the changed group. Cached commands
 * are then sent. Each setting toggle updates the bound settings object, copies the value into
 * config, persists it through WritePreferences, and then raises the property change.
 */
#region

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using DialogHostAvalonia;
using Material.Icons;
using Material.Icons.Avalonia;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.TaskProgress;
using Utility;
using static MobileSheetsCompanion.FileImporter;
using DragEventArgs = Avalonia.Input.DragEventArgs;
using Window = Avalonia.Controls.Window;


#endregion

namespace MobileSheetsCompanion
{
  public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterManager.FilterListener, FileImportListener, SongFileRequester
  {
    public async void OnAddToCollection(object sender, RoutedEventArgs e)
    {
      if (!ParentWindow.TryGetTarget(out var window))
        return;
      var dialog = new ListDialog();
      dialog.SetItems(libraryManager.Ldm.Collections);
      var result = await dialog.ShowDialog<bool>(window);
      if (!result)
        return;
      // SelectedIndex indexes the same Collections list that was passed to SetItems.
      var group = libraryManager.Ldm.Collections[dialog.SelectedIndex];

      foreach (var sel in libraryList.SelectedItems)
      {
        var listItem = sel as ListItemObject;
        // Any selected item that is not a song ends the whole handler. Songs already added stay in
        // the group, and the cached commands below are not sent.
        if (!(listItem?.Data is Song song))
          return;
        // A false result stops at the first song that cannot be added, after naming the
        // collection. Earlier songs remain in the group.
        if (!libraryManager.Ldm.AddSongToGroup(group, song))
        {
          await CommonUtils.ShowDialog(window, StringLoader.Get("S_CANT_ADD_TO_COLLECTION", group.Name));
          return;
        }
        else
        {
          // Tab index 1 is checked for collections, and it is reloaded only when it currently
          // shows the group that just changed.
          var tabInfo = TabListManager.GetTab(1);
          if (tabInfo.Tab != null && tabInfo.Tab.SelectedGroup == group)
            tabInfo.Tab.RefreshList();
        }
      }

      // Runs once after every selected song has been added, not once per song, with this control
      // passed to the TaskProgress.
      await ConnectionHandler.SendCachedCommands(new TaskProgress(StringLoader.Get("S_SENDING_MAGIC_COMMANDS"), 1, this, true));
    }

    public async void OnAddToSetlist(object sender, RoutedEventArgs e)
    {
      if (!ParentWindow.TryGetTarget(out var window))
        return;
      var dialog = new ListDialog();
      dialog.SetItems(libraryManager.Ldm.Setlists);
      var result = await dialog.ShowDialog<bool>(window);
      if (!result)
        return;
      var list = libraryManager.Ldm.Setlists[dialog.SelectedIndex];
      foreach (var sel in libraryList.SelectedItems)
      {
        if (!(sel is ListItemObject listItem) || !(listItem.Data is Song song))
          return;
        if (!libraryManager.Ldm.AddSongToGroup(list, song))
        {
          await CommonUtils.ShowDialog(window, StringLoader.Get("S_CANT_ADD_TO_SETLIST", list.Name));
          return;
        }
        else
        {
          // Setlists use tab index 0, in the same way the collection handler checks tab 1.
          var tabInfo = TabListManager.GetTab(0);
          if (tabInfo.Tab != null && tabInfo.Tab.SelectedGroup == list)
            tabInfo.Tab.RefreshList();
        }
      }

      await ConnectionHandler.SendCachedCommands(new TaskProgress(StringLoader.Get("S_SENDING_MAGIC_COMMANDS"), 1, this, true));
    }

    public async void OnOpenOrderBatchImportDialog(object sender, RoutedEventArgs e)
    {
      await ShowBatchImport(null);
    }

    public async void OnOpenTabConfigDialog(object sender, RoutedEventArgs e)
    {
      if (!ParentWindow.TryGetTarget(out var window))
        return;
      var dialog = new ColumnConfigDialog();
      var result = await dialog.ShowDialog<bool>(window);
      // Only a confirmed dialog rebuilds the list, so the new column configuration takes effect.
      if (result)
        RefreshList();
    }

    public async void OnOpenTabOrderDialog(object sender, RoutedEventArgs e)
    {
      if (!ParentWindow.TryGetTarget(out var window))
        return;
      var dialog = new TabOrderDialog(TabListManager);
      var result = await dialog.ShowDialog<bool>(window);
      if (!result)
        return;
      if (TabListManager != null && TabListManager.DisplayList.Count > 0)
      {
        // Tab control indexes are one ahead of DisplayList. For example, SelectedIndex 3 maps to
        // DisplayList[2]. SelectedIndex 0 gives -1, which falls back to element 0 and skips
        // reselection.
        var selIndex = tabControl.SelectedIndex - 1;
        var selTab = TabListManager.DisplayList[selIndex < 0 || selIndex >= TabListManager.DisplayList.Count ? 0 : selIndex];

        // Rebuilding the tabs in the new order can move the selected tab, so the tab object
        // captured above is used to find its new position.
        TabListManager.PopulateTabControl();

        // re-select the previous tab
        if (selIndex >= 0)
        {
          var newIndex = TabListManager.DisplayList.IndexOf(selTab);
          if (newIndex >= 0)
            tabControl.SelectedIndex = newIndex + 1;
        }
      }
    }

    public async void OnLaunchWizard(object sender, RoutedEventArgs e)
    {
      await OpenWizard();
      // The list is refreshed after the wizard finishes, whatever its outcome.
      RefreshList();
    }

    public async void OnVerifyConnectionSettings(object sender, RoutedEventArgs e)
    {
      // WritePreferences saves CoreConfig.EnableAdvancedConnectionOptions, so the flipped flag is
      // copied there before writing.
      PrimarySettings.EnableAdvancedChecked = !PrimarySettings.EnableAdvancedChecked;
      CoreConfig.EnableAdvancedConnectionOptions = PrimarySettings.EnableAdvancedChecked;
      await WritePreferences();
      // Raised by hand after saving so bound controls show the new value.
      PrimarySettings.onPropertyChanged("EnableAdvancedChecked");
    }

    public async void OnTryAutoConnect(object sender, RoutedEventArgs e)
    {
      PrimarySettings.AutoConnectChecked = !PrimarySettings.AutoConnectChecked;
      // WritePreferences saves Settings._autoConnect, so it is updated before the write.
      Settings._autoConnect = PrimarySettings.AutoConnectChecked;
      await WritePreferences();
      PrimarySettings.onPropertyChanged("AutoConnectChecked");
    }
  }
}
