/*
 * Backs part of the main library view: shared brushes and a section-header template for list rows,
 * click handlers that export the selected songs as sets into a picked folder or open a
 * set-generation dialog, the row-height preference, and a file-swap action. Handlers that show a
 * dialog first resolve the owning window through ParentWindow and do nothing if it cannot be
 * obtained. The row-height handler applies the chosen height to the library list and to each open
 * tab's lists, persists it, then calls UpdateRowHeightChecks so the menu check marks follow the
 * stored value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform.Storage;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.DatabaseManager;
using static MobileSheetsPro.TaskProgress;
using System;
using System.Collections.Generic;
using System.Threading;
using Utility;
using static MobileSheetsCompanion.FileImporter;

namespace MobileSheetsCompanion {
	public partial class MainWindow : UserControl, TaskManager, ProgressListener, FilterManager.FilterListener, FileImportListener, SongFileRequester {

		#region Layout

		/// <summary>
		/// Colours are ARGB values packed into a uint; the two translucent brushes use an alpha
		/// byte of 0x44 over an opaque colour.
		/// </summary>
		private static readonly IBrush TranslucentBlueGreyBrush = new ImmutableSolidColorBrush( 0x44AEC2CEu );
		private static readonly IBrush GreyBrush = new ImmutableSolidColorBrush( 0xFF9E9E9Eu );
		private static readonly IBrush WhiteBrush = new ImmutableSolidColorBrush( 0xFFFFFFFFu );
		private static readonly IBrush OffWhiteBrush = new ImmutableSolidColorBrush( 0xFFFFFCFCu );
		private static readonly IBrush DarkGreyBrush = new ImmutableSolidColorBrush( 0xFF333333u );
		private static readonly IBrush BlackBrush = new ImmutableSolidColorBrush( 0xFF000000u );
		private static readonly IBrush TranslucentSlateBrush = new ImmutableSolidColorBrush( 0x4450595Eu );
		private static readonly IBrush CharcoalBrush = new ImmutableSolidColorBrush( 0xFF3E3E3Eu );
		private static readonly IBrush NearBlackBrush = new ImmutableSolidColorBrush( 0xFF1F1F1Fu );
		private static readonly IBrush DarkSlateBrush = new ImmutableSolidColorBrush( 0xFF222424u );

		/// <summary>
		/// Builds each section-header row as a grey, full-width grid holding one semibold text
		/// block; both template arguments are ignored because everything item-specific arrives
		/// through bindings.
		/// </summary>
		private static FuncDataTemplate<ListItemSection> CreateSectionTemplate( ) {
			return new FuncDataTemplate<ListItemSection>( ( _, _ ) => {
				Grid grid = new( ) {
					Background = new ImmutableSolidColorBrush( 0xFFAAAAAAu ),
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch
				};

				TextBlock text = new( ) {
					Foreground = new ImmutableSolidColorBrush( 0xFF000000u ),
					Padding = new Thickness( 5, 1, 5, 1 ),
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch,
					FontWeight = FontWeight.SemiBold
				};
				// These bindings name no source, so they resolve against the row's DataContext,
				// the section item, which lets each section set its own size, title, alignment and
				// text direction.
				text.Bind( TextBlock.FontSizeProperty, new Binding( "FontSize" ) );
				text.Bind( TextBlock.TextProperty, new Binding( "Title" ) );
				text.Bind( TextBlock.TextAlignmentProperty, new Binding( "TextAlignment" ) );
				text.Bind( Visual.FlowDirectionProperty, new Binding( "FlowDirection" ) );

				grid.Children.Add( text );
				return grid;
			} );
		}

		#endregion

		#region Test Functions

		/// <summary>
		/// Asks for a target folder, remembers it as the next picker start, turns prompts off and
		/// collects the selected songs.
		/// </summary>
		private async void SetList_Click( object? pSender, RoutedEventArgs pArgs ) {
			if ( ParentWindow.TryGetTarget( out PrimaryWindow? window ) ) {
				IReadOnlyList<IStorageFolder>? fs = await window.StorageProvider.OpenFolderPickerAsync( new FolderPickerOpenOptions { AllowMultiple = false, SuggestedStartLocation = this.lastFolder } );
				if ( fs is { Count: > 0 } ) {
					IStorageFolder folder = fs[ 0 ];
					this.lastFolder = folder;
					this.displayPrompts = false;
					List<Song> songs = [];
					// The cast assumes every selected entry is a ListItemObject; entries whose
					// Data is not a Song are skipped.
					foreach ( object? i in this.libraryList.SelectedItems ) {
						if ( ( ( ListItemObject )i )?.Data is Song s ) {
							songs.Add( s );
						}
					}

					// The dialog receives a callback that runs MakeSets for the chosen folder, and
					// the worker thread is started before the modal dialog is awaited, so the task
					// runs while the dialog is open.
					ProgressDialog progress = new ProgressDialog( StringLoader.Get( "I_339_0650" ), StringLoader.Get( "I_339_0651" ), true, a => this.MakeSets( a, folder ) );
					Thread? thread = new( ( ) => this.RunSetTask( ) );
					thread.Start( );
					await progress.ShowDialog( window );
				}
			}
		}

		/// <summary>
		/// Opens the set-generation dialog over the library's Ldm and waits for it to close.
		/// </summary>
		private async void GenerateSets( object? pSender, RoutedEventArgs pArgs ) {
			if ( ParentWindow.TryGetTarget( out PrimaryWindow? window ) ) {
				GenerateSongListDialog dialog = new( this.libraryManager.Ldm );
				await dialog.ShowDialog( window );
			}
		}
		#endregion

		#region Preferences
		/// <summary>
		/// Each fixed menu item maps to that height in pixels, and Auto is stored as NaN; a sender
		/// matching none of the items leaves the height unchanged but still saves and refreshes it.
		/// </summary>
		private async void OnRowHeightRclicked(object? sender, RoutedEventArgs e) {
			if ( sender == this.RH_Auto ) {
				this.libraryList.RowHeight = Double.NaN;
			} else if ( sender == this.RH_14 ) {
				this.libraryList.RowHeight = 14;
			} else if ( sender == this.RH_16 ) {
				this.libraryList.RowHeight = 16;
			} else if ( sender == this.RH_18 ) {
				this.libraryList.RowHeight = 18;
			} else if ( sender == this.RH_20 ) {
				this.libraryList.RowHeight = 20;
			} else if ( sender == this.RH_22 ) {
				this.libraryList.RowHeight = 22;
			} else if ( sender == this.RH_24 ) {
				this.libraryList.RowHeight = 24;
			} else if ( sender == this.RH_Custom ) {
				// The custom dialog starts at the last custom height and accepts values from 10 to
				// 50.
				InputNumberDlg dlg = new( StringLoader.Get( Prompts.custom_rowheight ), LibraryConfig.CustomRowHeight, 10, 50, true, 1, Prompts.custom_rowheight_prompt );
				// Returning here or on cancel leaves the height, the preferences and the check
				// marks exactly as they were.
				if ( !this.ParentWindow.TryGetTarget( out PrimaryWindow? window ) ) {
					return;
				}

				bool result = await dlg.ShowDialog<bool>( window );
				if ( !result ) {
					return;
				}

				// The custom value is stored separately so the dialog reopens with it even after a
				// fixed height is chosen later.
				LibraryConfig.CustomRowHeight = dlg.SelectedValue;
				this.libraryList.RowHeight = dlg.SelectedValue;
			}

			LibraryConfig.GridRowHeight = this.libraryList.RowHeight;
			if ( this.TabListManager != null ) {
				TabInfo[ ] tabs = this.TabListManager.Tabs;
				for ( int i = 0 ; i < tabs.Length ; i++ ) {
					TabInfo ti = tabs[ i ];
					// Tabs whose Tab has not been created are skipped and do not receive the new
					// height here.
					if ( ti.Tab != null ) {
						ti.Tab.groupList2.RowHeight = LibraryConfig.GridRowHeight;
						ti.Tab.songList2.RowHeight = LibraryConfig.GridRowHeight;
						ti.Tab.allSongsList.RowHeight = LibraryConfig.GridRowHeight;
					}
				}
			}
			
			PreferenceDocument mSavedPreferences = new( PreferenceKey.PREFERENCES );

			// Values are written only when the document opens; otherwise the new height still
			// applies in memory but is not persisted.
			if ( mSavedPreferences.Open( true ) ) {
				mSavedPreferences.PutValue( Setting.custom_rowheight, LibraryConfig.CustomRowHeight );
				// NaN is saved as -1, so Auto is written as -1 and a height of 18 as 18.
				mSavedPreferences.PutValue( Setting.grid_rowheight, double.IsNaN(LibraryConfig.GridRowHeight) ? -1 : LibraryConfig.GridRowHeight );
				mSavedPreferences.Commit( );
			}

			this.UpdateRowHeightChecks( );
		}

		/// <summary>Checks the row-height item of the stored height (LibraryConfig.GridRowHeight, NaN for Auto).</summary>
		private void UpdateRowHeightChecks( ) {
			this.PrimarySettings.RhAutoChecked = double.IsNaN( LibraryConfig.GridRowHeight);
			this.PrimarySettings.Rh14Checked = LibraryConfig.GridRowHeight == 14;
			this.PrimarySettings.Rh16Checked = LibraryConfig.GridRowHeight == 16;
			this.PrimarySettings.Rh18Checked = LibraryConfig.GridRowHeight == 18;
			this.PrimarySettings.Rh20Checked = LibraryConfig.GridRowHeight == 20;
			this.PrimarySettings.Rh22Checked = LibraryConfig.GridRowHeight == 22;
			this.PrimarySettings.Rh24Checked = LibraryConfig.GridRowHeight == 24;
			// Custom is checked only when no fixed item matches: a stored 19 checks Custom, while
			// a custom value of 16 checks the 16 item instead.
			this.PrimarySettings.RhCustomChecked = this.PrimarySettings.RhAutoChecked == false &&
										 this.PrimarySettings.Rh14Checked == false &&
			                             this.PrimarySettings.Rh16Checked == false &&
			                             this.PrimarySettings.Rh18Checked == false &&
			                             this.PrimarySettings.Rh20Checked == false &&
			                             this.PrimarySettings.Rh22Checked == false &&
			                             this.PrimarySettings.Rh24Checked == false;
			
			// Raising a change for every flag lets the bound menu items redraw both the newly
			// checked item and the one that was cleared.
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.RhAutoChecked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh14Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh16Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh18Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh20Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh22Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.Rh24Checked));
			this.PrimarySettings.onPropertyChanged(nameof(this.PrimarySettings.RhCustomChecked));
		}
		#endregion

		/// <summary>
		/// Starts a file swap only when the single selected row holds a Song; no selection or any
		/// other data does nothing.
		/// </summary>
		public async void OnSwapClick( object? pSender, RoutedEventArgs pArgs ) {
			if ( ParentWindow.TryGetTarget( out PrimaryWindow? window ) ) {
				switch ( this.libraryList.SelectedItem as ListItemObject ) {
					case { Data: Song s }: {
						SwapFileManager swapper = new( window, this.ConnectionHandler, this.libraryManager.Ldm );
						await swapper.StartSwap( s );
						break;
					}
				}
			}
		}
	}
}
