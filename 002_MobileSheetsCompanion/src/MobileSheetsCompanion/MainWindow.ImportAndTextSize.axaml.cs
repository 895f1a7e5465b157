/*
 * Handles MainWindow's import, library text-size and settings menu actions. Import handlers open
 * the parent window's file picker, turn the picked items into local paths and pass them to Import.
 * The text-size handler works out a font size from the clicked menu item or a custom-size dialog,
 * applies it to the library list and every tab's lists, saves it to preferences, then refreshes
 * the menu check marks through UpdateLibraryTextChecks. The other handlers toggle preference flags
 * and write them, show the connect or restore dialogs, or open the selected song. If ParentWindow
 * yields no window, the handlers that need it do nothing.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Data;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Interactivity;
using Avalonia.Media;

using Avalonia.Platform.Storage;

using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.FilterManager;
using static MobileSheetsPro.TaskProgress;



using Utility;

namespace MobileSheetsCompanion;

/// <summary>
/// Contains the Main Screen of MobileSheets. This screen is the main view user
/// interact with when using app.
/// </summary>
public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterListener, FileImporter.FileImportListener, SongFileRequester
{
    /// <summary>
    /// Allows several files at once, with the supported-types filter listed ahead of the catch-all
    /// filter.
    /// </summary>
    async void Import_OnPointerPressed(object? sender, RoutedEventArgs e)
    {
        PrimaryWindow primaryWin;

        if (ParentWindow.TryGetTarget(out primaryWin))
        {
            var storage = primaryWin.StorageProvider;
            var options = new FilePickerOpenOptions()
            {
                AllowMultiple = true,
                FileTypeFilter =
                [ 
                FileUtils.AllSupportedTypesWithMsf,
                FilePickerFileTypes.All,
                ],
            };

            options.Title = StringLoader.Get("Import Listed Files");

            var files = await storage.OpenFilePickerAsync(options);
			// A cancelled picker returns an empty list, so Import is not called.
			if (files.Count > 0)
            {
                List<string> _filenames = new List<string>();
                foreach (var file in files)
                {
                    // Import takes file system paths, so each picked storage item is converted to
                    // its local path first.
                    _filenames.Add(MobileSheetsPro.CommonUtils.LocalPath(file));
                }
				await Import(_filenames);
            }
		}
    }

    /// <summary>
    /// Allows exactly one file and offers the MSS type ahead of the catch-all filter.
    /// </summary>
    async void ImportMss_OnPointerPressed(object? sender, RoutedEventArgs e)
    {
        PrimaryWindow primaryWin;

        if (ParentWindow.TryGetTarget(out primaryWin))
        {
            var storage = primaryWin.StorageProvider;
            var options = new FilePickerOpenOptions()
            {
                AllowMultiple = false,
                FileTypeFilter =
                [ 
                FileUtils.MssType,
                FilePickerFileTypes.All,
                ],
            };

            options.Title = StringLoader.Get("Import Master Setlist Backup");

            var files = await storage.OpenFilePickerAsync(options);
			// Operation was not canceled.
			if (files.Count > 0)
            {
				string file = MobileSheetsPro.CommonUtils.LocalPath(files[0]);
				// The single path is wrapped in a one-element list so it goes through the same
				// Import path as the multi-file handler.
				await Import(new List<string>(1){file});
            }
		}
    }
    
    
    
    /// <summary>
    /// The clicked menu item is matched by reference to choose the size. Auto and the 14 item both
    /// show size 14, but Auto is stored as -1 further down so the two stay distinct.
    /// </summary>
    private async void LibraryText_OnClick(object? sender, RoutedEventArgs e)
    {
		if (sender == this.LibraryTextAutoItem)
		{
            libraryList.FontSize = 14;
        }
        else if (sender == this.LibraryText10Item)
        {
            libraryList.FontSize = 10;
        }
        else if (sender == this.LibraryText11Item)
        {
            libraryList.FontSize = 11;
        }
        else if (sender == this.LibraryText12Item)
        {
            libraryList.FontSize = 12;
        }
        else if (sender == this.LibraryText13Item)
        {
            libraryList.FontSize = 13;
        }
        else if (sender == this.LibraryText14Item)
        {
            libraryList.FontSize = 14;
        }
        else if (sender == this.LibraryText15Item)
        {
            libraryList.FontSize = 15;
        }
        else if (sender == this.LibraryText16Item)
        {
            libraryList.FontSize = 16;
        }
        else if (sender == this.LibraryTextCustomItem)
        {
			// The dialog opens with the current custom size, and that value is also what gets
			// saved below.
			InputNumberDlg dialog = new InputNumberDlg(StringLoader.Get("Library Text Size"), LibraryConfig.CustomListTextSize, 6, 50, true, 1,
				"Content");
			
            PrimaryWindow primaryWin;
			if (ParentWindow.TryGetTarget(out primaryWin))
			{
			    bool result = await dialog.ShowDialog<Boolean>(primaryWin);
                if(result)
				{
                    LibraryConfig.CustomListTextSize = dialog.SelectedValue;
                    libraryList.FontSize = dialog.SelectedValue;
				}
				else //cancelled
				{
					// A cancelled dialog returns before anything is stored, so the font size,
					// preferences and check marks stay as they were.
					return;
				}
				dialog = null;
				primaryWin = null;
			}
            else
            {
                // With no window the dialog cannot be shown, so the handler leaves every setting
                // unchanged.
                return;
            }
        }

        //store last setting
        if (sender == this.LibraryTextAutoItem)
        {
            LibraryConfig.GridTextSize = -1; //store -1 as auto
        }
        else
		{
            // FontSize is truncated to an int. If the custom dialog returns 13, GridTextSize
            // becomes 13 and the 13 item is checked instead of Custom. If it returns 20, no preset
            // matches and Custom is checked.
            LibraryConfig.GridTextSize = (int)libraryList.FontSize;
		}

      
        if (TabListManager != null)
        {
	        // Auto (-1) maps to 14 here, matching the size applied to libraryList above.
	        double selectedSize = LibraryConfig.GridTextSize == -1 ? 14 : LibraryConfig.GridTextSize;
            
	        TabInfo[] tabInfoList = TabListManager.Tabs;
            foreach(var info in tabInfoList)
            {
                // Tabs without a Tab object are skipped.
                if (info.Tab != null)
                {
                    info.Tab.groupList2.FontSize = selectedSize;
                    info.Tab.songList2.FontSize = selectedSize;
                    info.Tab.allSongsList.FontSize = selectedSize;
                }
            }	
        }
        
        // If Open fails, nothing is saved, but the in-memory config and the displayed sizes have
        // already changed.
        var dataUtils = new PreferenceDocument(PreferenceKey.PREFERENCES);
        if (dataUtils.Open(true))
        {
            // Both values are written, so the custom size is kept even when a preset size is
            // chosen.
            dataUtils.PutValue(PreferenceKey.LIBRARY_LIST_VIEW_TEXT_SIZE, LibraryConfig.CustomListTextSize);
			dataUtils.PutValue(PreferenceKey.LIBRARY_GRID_TEXT_SIZE, LibraryConfig.GridTextSize);
            dataUtils.Commit();
		}
		
        // Runs last because the check marks are derived from the GridTextSize value set above.
        UpdateLibraryTextChecks();
	}

    /// <summary>Checks the text-size item of the stored size (LibraryConfig.GridTextSize, -1 for Auto).</summary>
    private void UpdateLibraryTextChecks()
    {
        PrimarySettings.LtAutoChecked = LibraryConfig.GridTextSize == -1;
        PrimarySettings.Lt10Checked = LibraryConfig.GridTextSize == 10;
        PrimarySettings.Lt11Checked = LibraryConfig.GridTextSize == 11;
        PrimarySettings.Lt12Checked = LibraryConfig.GridTextSize == 12;
        PrimarySettings.Lt13Checked = LibraryConfig.GridTextSize == 13;
        PrimarySettings.Lt14Checked = LibraryConfig.GridTextSize == 14;
        PrimarySettings.Lt15Checked = LibraryConfig.GridTextSize == 15;
        PrimarySettings.Lt16Checked = LibraryConfig.GridTextSize == 16;
        // Custom is checked only when GridTextSize matches none of the preset items.
        PrimarySettings.LtCustomChecked = !PrimarySettings.LtAutoChecked && 
			!PrimarySettings.Lt10Checked && 
            !PrimarySettings.Lt11Checked &&
            !PrimarySettings.Lt12Checked &&
            !PrimarySettings.Lt13Checked &&
            !PrimarySettings.Lt14Checked &&
            !PrimarySettings.Lt15Checked &&
            !PrimarySettings.Lt16Checked;
        
		// Notifications are raised only after every flag has been set, so bound menu items never
		// see two checks at once.
		PrimarySettings.onPropertyChanged("LtAutoChecked");
        PrimarySettings.onPropertyChanged("Lt10Checked");
        PrimarySettings.onPropertyChanged("Lt11Checked");
        PrimarySettings.onPropertyChanged("Lt12Checked");
        PrimarySettings.onPropertyChanged("Lt13Checked");
        PrimarySettings.onPropertyChanged("Lt14Checked");
        PrimarySettings.onPropertyChanged("Lt15Checked");
        PrimarySettings.onPropertyChanged("Lt16Checked");
        PrimarySettings.onPropertyChanged("LtCustomChecked");
	}
    
    /// <summary>
    /// Shows the manual tablet IP dialog, prefilled with the current manual address, and passes any
    /// entered text to SetCloudAddress.
    /// </summary>
    private async void Services_OnPointerPressed(object? sender, RoutedEventArgs e)
    {
	    PrimaryWindow primaryWin;

	    if (ParentWindow.TryGetTarget(out primaryWin))
	    {
		    var addr = Settings._manualTabletIP.Address.GetAddressBytes();
		    var dialog = new ManualConnectDialog(new Action<string>(SetCloudAddress),
			    Settings._manualTabletIP.Address.ToString(), false, "Enter Tablet IP:");

		    // The client is told to ignore requests and is closed before the dialog opens. An
		    // exception from Close is swallowed so the dialog still appears.
		    clientManager.IgnoreRequests = true;
		    try
		    {
			    clientManager.Close();
		    }
		    catch (Exception ex)
		    {
			    //no big deal.
		    }

		    await dialog.ShowDialog<Boolean>(primaryWin);
		    dialog = null;
		    addr = null;
	    }
    }

    private async void Updates_OnPointerPressed(object? sender, RoutedEventArgs e)
    {
		// The flag is flipped and written to preferences before the change notification updates
		// the menu check.
		_updatesEnabled = !_updatesEnabled;
		PrimarySettings.AutoUpdatesChecked = _updatesEnabled;
		await WritePreferences();
		PrimarySettings.onPropertyChanged("AutoUpdatesChecked");
	}

    private async void OpenSelectedSong_OnClick(object? sender, RoutedEventArgs e)
    {
        // Only a selected ListItemObject wrapping a Song is opened. The event is marked handled
        // even when nothing is selected.
        Song? song = (libraryList.SelectedItem as ListItemObject)?.Data as Song;
        if (song != null)
        {
            await OpenSong(song, 0);
        }
        e.Handled = true;
    }
    
    
    private async void ImportListedMenuItem_OnPointerPressed(object? sender, RoutedEventArgs e)
    {
        // The new setting is the inverse of the currently shown check, and the check is then set
        // to match the config.
        CoreConfig.UseQuickImport = !PrimarySettings.QuickImportChecked;
        PrimarySettings.QuickImportChecked = CoreConfig.UseQuickImport;
        await WritePreferences();
        PrimarySettings.onPropertyChanged("QuickImportChecked");
	}

	async void onRestoreCloudClick(object? sender, RoutedEventArgs e)
	{
        PrimaryWindow primaryWin;

        if (ParentWindow.TryGetTarget(out primaryWin))
        {
	        // Unpaid configurations get a message instead of the restore dialog.
	        if (!CoreConfig.IsPaid)
	        {
		        await CommonUtils.ShowDialog(primaryWin, "This feature is only available for MobileSheets Pro. Backing up your Royal Treatment to the cloud has different rules, so this isn't supported. Sorry!", "Restore From Cloud");
	        }
	        else
	        {
		        RestoreDialog dialog = new RestoreDialog(_cloudBackupManager);
		        await dialog.ShowDialog(primaryWin);
		        dialog = null;
	        }
		}
	}
}
