/*
 * Loads saved preferences when the main control starts and writes them back on demand.
 * LoadPreferences captures the progress callbacks, reads the settings, optionally checks for
 * updates, and sets up the library grid. It then sets the loaded flag before either running the
 * wizard or resuming an existing connection. WritePreferences does nothing until that flag is set,
 * so calls made during startup never overwrite the file.
 */
namespace MobileSheetsCompanion
{
  using System;
  using System.Threading.Tasks;
  using Avalonia.Controls;
  using MobileSheetsPro;
  using static MobileSheetsPro.DatabaseManager;
  using static MobileSheetsPro.TaskProgress;
  using Utility;

  public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterManager.FilterListener, FileImporter.FileImportListener, SongFileRequester
  {
    private async void LoadPreferences()
    {
      if (!ParentWindow.TryGetTarget(out var window))
        return;
      try
      {
        // Progress-text and advance callbacks are captured before preferences are read and updates
        // are checked.
        _setProgressTextAction = SetProgressText;
        _advanceProgressAction = AdvanceProgress;

        ReadPreferences();

        if (_updatesEnabled) CheckForUpdates();


        if (ConnectionHandler == null)
        {
          // Without a connection handler, the backup database check runs before the grid is set
          // up.
          await CheckForBackupDatabase(window);
        }
        ViewUtils.SetupDataGrid(libraryList, false, true, true);
        ViewUtils.MainDataGrid = libraryList;
      }
      catch (Exception ex)
      {
        // Any startup failure is shown with the full exception text, and startup continues past
        // it.
        await CommonUtils.ShowDialog(window, "There was a problem initializing: " + ex);
      }

      // Set even after a failure, so later setting toggles can still save.
      _mPreferencesLoaded = true;
      if (ConnectionHandler == null)
        await LaunchWizard();
      else if (ConnectionHandler.IsConnected)
        await ConnectCallback();
    }

    public async Task WritePreferences()
    {
      if (!_mPreferencesLoaded) return;
      try
      {
        var preferences = new PreferenceDocument(Preferences.SETTINGS_FILE);
        // If the file cannot be opened, nothing is written and no error is shown.
        if (preferences.Open())
        {
          preferences.PutValue(Preferences.UPDATES_ENABLED, _updatesEnabled);
          preferences.PutValue(Preferences.SHOW_ADVANCED, CoreConfig.EnableAdvancedConnectionOptions);
          preferences.PutValue(Preferences.USE_QUICKIMPORT, CoreConfig.UseQuickImport);
          preferences.PutValue(Preferences.AUTO_CONNECT, Settings._autoConnect);
          preferences.PutValue(Preferences.VERSION, VERSION);
          preferences.PutValue(Preferences.SHOW_PREVIEW, DisplayConfig.ShowPreview);
          // All six values are written in one commit after being put.
          preferences.Commit();
        }
      }
      catch (Exception)
      {
        // The error dialog appears only if the parent window still exists.
        if (ParentWindow.TryGetTarget(out var window))
          await CommonUtils.ShowDialog(window, StringLoader.Get("S_CANT_SAVE_PREFERENCES"), StringLoader.Get("S_ERROR"));
      }
    }
  }
}
