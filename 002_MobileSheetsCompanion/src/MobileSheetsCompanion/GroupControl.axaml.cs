/*
 * Drives a group browser with three lists: groups, the songs of the selected group, and the
 * library songs. When a group is selected, PopulateSongs and AddSingleSong run the group's songs
 * through songFilterManager and order them by the group's sort mode. They store that order in
 * selectedGroup.SortedList and fill both the backing songList and the bound songList2.ItemsSource.
 * GetSongIndex later maps a displayed position back to an index in selectedGroup.Songs through
 * that stored order or the group's ShuffledList. SaveLastVisible must run before RestorePositions
 * so that the remembered selections exist to restore.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MobileSheetsCompanion.Editor;
using MobileSheetsPro;
using Colors = MobileSheetsPro.Colors;

namespace MobileSheetsCompanion
{
    public partial class GroupControl : UserControl, FilterManager.FilterListener
    {
        #region Group Settings
        /// <summary>
        /// Reads the selection from the grid in use before the filter managers rebuild their lists.
        /// It then looks for the rebuilt item whose Data is the same object and reselects it in
        /// that grid after a 50 ms delay.
        /// </summary>
        public void UpdateControls(bool refresh)
        {
			var grid = selectedGroup != null ? allSongsList : groupList2;
			// save it so we can re-select
			ListItemObject selectedObject = GetSelectedItem(grid) as ListItemObject;

            groupFilterManager?.UpdateControls(refresh);
            songFilterManager?.UpdateControls(refresh);

			if (refresh && selectedObject != null)
			{
				var list = selectedGroup != null ? displayedSongList : groupList;

				foreach (var item in list)
				{
					if (item.Data == selectedObject.Data)
					{
						CommonUtils.RunOnUiAfterDelay(50, () =>
						{
							grid.SelectedItem = item;
						});
						break;
					}
				}
			}
		}

		/// <summary>
		/// Prepends the song's formatted creation or modification date to the title, so calling it
		/// twice adds the date twice. Null Data leaves the title unchanged, and Data that is not a
		/// Song throws on the cast.
		/// </summary>
		protected void AssignTitle(ListItemObject obj, bool useCreationDate)
		{
			var data = obj.Data;
			if (data == null)
				return;

			var song = (Song)data;
			if (useCreationDate)
				obj.Title = song.GetFormattedDateCreated("") + obj.Title;
			else
				obj.Title = song.GetFormattedLastModified("") + obj.Title;
		}

		/// <summary>
		/// Shared path for the two date sorts: filter without sorting, optionally prefix dates,
		/// sort with the given comparison, then renumber relative indices. The order is saved to
		/// SortedList for GetSongIndex, and songList and songList2 each get their own collection of
		/// the same items.
		/// </summary>
		protected int PopulateSongsWithComparison(Comparison<ListItemObject> comparison, bool prependTime, bool useCreationDate)
		{
			var container = songFilterManager.FilterSongs(selectedGroup.Songs, false, false, false, false, true);

			if (prependTime)
			{
				foreach (var obj in container.Objects)
				{
					AssignTitle(obj, useCreationDate);
				}
			}

			container.Objects.TimSort(comparison);
			container.FixRelativeIndices();

			selectedGroup.SortedList = CommonUtils.GetSongList(container.Objects);

			var observableList = new ObservableCollection<ListItemObject>(container.Objects);
			songList.AddRange(container.Objects);
			songList2.ItemsSource = observableList;
			return container.Objects.Count;
		}

		/// <summary>
		/// Items without a Song count as 0, so in ascending order they come before every positive
		/// timestamp. Example: dates 300 and 100 ascending give 100 then 300, and descending only
		/// swaps the operands to give 300 then 100.
		/// </summary>
		protected Comparison<ListItemObject> CreateDateCreatedComparison(bool ascending)
		{
			return (i1, i2) =>
			{
				var h1 = (i1.Data as Song)?.DateCreated ?? 0;
				var h2 = (i2.Data as Song)?.DateCreated ?? 0;
				if (!ascending)
					return h2.CompareTo(h1);
				else
					return h1.CompareTo(h2);
			};
		}

		protected int PopulateByDateCreated()
		{
			bool ascending = selectedGroup.Ascending;

			var comparison = CreateDateCreatedComparison(ascending);
			return PopulateSongsWithComparison(comparison, true, true);
		}

		protected Comparison<ListItemObject> CreateLastModifiedComparison(bool ascending)
		{
			return (i1, i2) =>
			{
				var h1 = (i1.Data as Song)?.LastModified ?? 0;
				var h2 = (i2.Data as Song)?.LastModified ?? 0;
				if (!ascending)
					return h2.CompareTo(h1);
				else
					return h1.CompareTo(h2);
			};
		}

		protected int PopulateByDateModified()
		{
			bool ascending = selectedGroup.Ascending;

			var comparison = CreateLastModifiedComparison(ascending);
			return PopulateSongsWithComparison(comparison, true, false);
		}

		/// <summary>
		/// songList is cleared before the null check, so a call with no group leaves it empty and
		/// returns 0.
		/// </summary>
		protected virtual int PopulateSongs()
		{
			ClearItems(songList);

			if (selectedGroup == null)
				return 0;

			if (selectedGroup.SortBy == SongGroup.SORT_GROUP_DATE_CREATED)
			{
				return PopulateByDateCreated();
			}
			else if (selectedGroup.SortBy == SongGroup.SORT_GROUP_LAST_MODIFIED)
			{
				return PopulateByDateModified();
			}
			else if (selectedGroup.SortBy == SongGroup.SORT_GROUP_ALPHA || selectedGroup.SortBy == SongGroup.SORT_GROUP_NUMERICALLY)
			{
				// In this branch FilterSongs sorts by title itself, in the group's direction.
				var container = 
					songFilterManager.FilterSongs(selectedGroup.Songs, 
						false, 
						true,
						selectedGroup.Ascending,
						false,
						true);
				
				// For the numeric mode, a sortable value is generated on each song first, then the
				// title order is replaced by a sort on those values.
				if (selectedGroup.SortBy == SongGroup.SORT_GROUP_NUMERICALLY)
				{
					foreach (var obj in container.Objects)
					{
						if (obj.Data != null)
						{
							obj.Data.GenerateSortableValue();
						}
					}
					// sort by scores
					container.Objects.TimSort(new NumericComparison(0, true, selectedGroup.Ascending));
				}

				selectedGroup.SortedList = CommonUtils.GetSongList(container.Objects);

				songList2.ItemsSource = new ObservableCollection<ListItemObject>(container.Objects);
				songList.AddRange(container.Objects);
				return container.Objects.Count;
			}
			else
			{
				// Manual and shuffle modes keep the stored order and only reverse it for
				// descending.
				List<Song> songs = selectedGroup.Songs;

				// Shuffle is called only when ShuffledList is null, so the shuffled order persists
				// across repopulations.
				if (selectedGroup.SortBy == SongGroup.SORT_GROUP_SHUFFLE)
				{
					// shuffled list shouldn't change until the user shuffles manually
					songs = selectedGroup.ShuffledList;
					if (songs == null)
					{
						selectedGroup.Shuffle();
					}
					songs = selectedGroup.ShuffledList;
				}

				ListItemContainer container;

				// Stays 0 when there is no filter manager, so the return is 0 even though the
				// empty container is still bound.
				int songCount = 0;
				if (songFilterManager != null)
				{
					container = songFilterManager.FilterSongs(songs, false, false, false, false, true);
					songCount = container.Objects.Count;
				}
				else
				{
					container = new ListItemContainer();
				}

				var list = container.Objects;

				if (!selectedGroup.Ascending && list.Count > 1)
					list.Reverse();
				container.FixRelativeIndices();

				var observableList = new ObservableCollection<ListItemObject>(container.Objects);

				songList2.ItemsSource = observableList;
				songList.AddRange(container.Objects);
				return songCount;
			}
		}
        #endregion
        #region Existing Group Tapped
		/// <summary>
		/// Pressing Delete resets the view the same way a search change does.
		/// </summary>
		private void SearchBoxKeyDown(object? sender, KeyEventArgs args)
		{
			if (args.Key == Avalonia.Input.Key.Delete)
				SearchBoxValueChanged(null, null);
		}

		private void HandleMenuPageTapped(object? sender, TappedEventArgs e)
		{
		}

		/// <summary>
		/// Returns the first selected group entry, or null if no selected item carries a SongGroup.
		/// </summary>
		private SongGroup RetrieveFocusedGroup()
		{
			var selectedItems = groupList2.SelectedItems;
			foreach (object item in selectedItems)
			{
				var group = (item as ListItemObject)?.Data as SongGroup;
				if (group != null)
					return group;
			}

			return null;
		}

		private void SongContextMenuOpening(object? sender, CancelEventArgs e)
		{
			EditSongMenuItem.IsVisible = songList2.SelectedItems.Count == 1;
		}
		#endregion

		#region Data Grid Song Objects
		/// <summary>
		/// Matches by reference. With reverse set, the scan starts from the end to find the last
		/// copy of a song listed more than once. Enumerable.Reverse walks a reversed sequence and
		/// leaves songList unchanged.
		/// </summary>
		public ListItemObject FindObjectForSong(Song song, bool reverse = false)
		{
			var src = reverse ? Enumerable.Reverse(songList) : songList;
			foreach (var obj in src)
			{
				if (obj.Data == song)
					return obj;
			}

			return null;
        }

		/// <summary>
		/// Adds one song to the displayed group list without rebuilding it, placing it where the
		/// group's sort mode puts it.
		/// </summary>
		public void AddSingleSong(Song song)
        {
			var songListBoxItems = songList2.ItemsSource as ObservableCollection<ListItemObject>;
			var group = selectedGroup;
			if (songListBoxItems == null || group == null)
			{
				CommonUtils.ShowToast(Owner, TEXT_FAILED_SORT_BY_RELATIVE_KEY, 3000, HorizontalAlignment.Center);
				return;
			}

			// In manual order the song is appended and underlined, with RelativeIndex one past the
			// last item's, or 0 for an empty list.
			if (group.SortBy == SongGroup.SORT_GROUP_MANUAL)
            {
				var obj = songFilterManager.CreateObjectForSong(song, false);
				obj.Underline = true;
				obj.RelativeIndex = songListBoxItems.Count > 0 
					? songListBoxItems[songListBoxItems.Count - 1].RelativeIndex + 1 
					: 0;
				songListBoxItems.Add(obj);
				songList.Add(obj);
            }
			else
            {
				var numInstances = group.NumInstances(song, false);

				var sortByTitle = group.SortBy == SongGroup.SORT_GROUP_ALPHA || group.SortBy == SongGroup.SORT_GROUP_NUMERICALLY;
				// Re-filters and re-sorts the whole group, so the song is located in the full
				// sorted order that PopulateSongs would produce.
				var container = songFilterManager.FilterSongs(group.Songs,
                    false, sortByTitle,
					sortByTitle ? group.Ascending : false, false, true);

				if (group.SortBy == SongGroup.SORT_GROUP_NUMERICALLY)
				{
					// The same numeric sort as PopulateSongs, on scores made first.
					foreach (var obj in container.Objects)
						obj.Data?.GenerateSortableValue();
					container.Objects.TimSort(new NumericComparison(0, true, group.Ascending));
				}
				else if (!sortByTitle)
                {
                    var comparison = group.SortBy == SongGroup.SORT_GROUP_DATE_CREATED
                        ? CreateDateCreatedComparison(group.Ascending)
                        : CreateLastModifiedComparison(group.Ascending);

                    container.Objects.TimSort(comparison);
					container.FixRelativeIndices();
				}

				group.SortedList = CommonUtils.GetSongList(container.Objects);
				// IndexOf finds the first copy. When ascending, the index is moved to the last
				// copy. Example: 3 copies with the first at 4 give 4 + 2 = 6.
				var index = group.SortedList.IndexOf(song);
				if (group.Ascending)
					index += (numInstances - 1);

				if (group.SortBy == SongGroup.SORT_GROUP_DATE_CREATED || group.SortBy == SongGroup.SORT_GROUP_LAST_MODIFIED)
                {
					// The freshly filtered objects carry no date prefix, so the inserted item gets
					// one here to match the others.
					AssignTitle(container.Objects[index], group.SortBy == SongGroup.SORT_GROUP_DATE_CREATED);
				}

				songListBoxItems.Insert(index, container.Objects[index]);
				// Every item after the insertion point is renumbered so that its RelativeIndex
				// equals its position.
				for(int i = index + 1; i < songListBoxItems.Count; i++)
                {
					songListBoxItems[i].RelativeIndex = i;
				}
				
				// songList gets the item appended at its end, not at the display index.
				songList.Add(container.Objects[index]);
			}
        }

		public bool IsSorted
        {
            // Only a selected group in a non-manual mode counts as sorted.
            get => selectedGroup != null && selectedGroup.SortBy != SongGroup.SORT_GROUP_MANUAL;
        }

		/// <summary>
		/// Converts a displayed position into an index in selectedGroup.Songs. A negative position
		/// is returned unchanged, and an out-of-range position returns -1.
		/// </summary>
		public int GetSongIndex(int pos)
		{
			if (pos < 0)
				return pos;

			if (selectedGroup.SortBy != SongGroup.SORT_GROUP_ALPHA
				&& selectedGroup.SortBy != SongGroup.SORT_GROUP_LAST_MODIFIED
				&& selectedGroup.SortBy != SongGroup.SORT_GROUP_DATE_CREATED && selectedGroup.SortBy != SongGroup.SORT_GROUP_NUMERICALLY)
			{
				if (selectedGroup.SortBy == SongGroup.SORT_GROUP_SHUFFLE)
				{
					// pos + 1 > count is the same as pos >= count.
					if ((pos + 1) > selectedGroup.ShuffledList.Count() || selectedGroup.Songs.Count - pos - 1 < 0)
						return -1;

					// Descending reads the shuffled list from the end. Example: with 5 songs, pos
					// 0 uses ShuffledList[4]. IndexOf then returns the first copy of that song in
					// Songs.
					if (selectedGroup.Ascending)
						return selectedGroup.Songs.IndexOf(selectedGroup.ShuffledList[pos]);
					else
						return selectedGroup.Songs.IndexOf(selectedGroup.ShuffledList[(selectedGroup.Songs.Count - pos - 1)]);
				}
				else
				{
					// Manual mode is the identity when ascending and a mirror when descending.
					// Example: with 5 songs, pos 0 maps to 4.
					if (selectedGroup.Ascending)
						return pos;
					else
						return selectedGroup.Songs.Count - pos - 1;
				}
			}
			else
			{
				// Sorted modes look the position up in SortedList, which PopulateSongs or
				// AddSingleSong must have filled.
				var index = -1;
				if((pos+1) > selectedGroup.SortedList.Count)
					return -1;
				index = selectedGroup.Songs.IndexOf(selectedGroup.SortedList[pos]);
				return index >= 0 ? index : -1;
			}
		}

		/// <summary>
		/// Edits the song behind pressedItem, passing the displayed collection and OnSongUpdated to
		/// the editor.
		/// </summary>
		private void OnEditSongClicked(object? sender, RoutedEventArgs e)
		{
			var song = pressedItem?.Data as Song;
			if (song != null)
			{
				var editor = new SongEditorDialog(0, song, false, songList2.ItemsSource, MainWindow, OnSongUpdated);
				editor.Show(Owner);
			}
		}
		#endregion

		#region Library Song List Custom Code
		/// <summary>
		/// Clearing the library selection is deferred by 50 ms instead of being done inside the
		/// selection event.
		/// </summary>
		private void SongDataGridSelectionChanged(object? sender, SelectionChangedEventArgs? e)
		{
			CommonUtils.RunOnUiAfterDelay(50, ClearLibrarySongSelection);
		}
		private void MiddleDataGridSelectionChanged(object? sender, SelectionChangedEventArgs? e)
		{
			CommonUtils.RunOnUiAfterDelay(50, GroupListBox_DoubleTapped);
		}
		/// <summary>
		/// Any search change returns the flipper to its first page and drops the selected group.
		/// </summary>
		private void SearchBoxValueChanged(object? sender, RoutedEventArgs e)
		{
			flipper.SelectedIndex = 0;
			selectedGroup = null;
		}
        #endregion

        #region Add Songs to Playlist Enabled/Disabled CheckBox
        /// <summary>
        /// Toggles multi-select, recolours the toggle and refilters the library list. The new
        /// setting is written only if the preference document opens, but the in-memory toggle holds
        /// either way.
        /// </summary>
        private void AddSongsToPlaylistClick(object? sender, RoutedEventArgs e)
        {
			LibraryConfig.GroupMultiSelect = !LibraryConfig.GroupMultiSelect;
			if (LibraryConfig.GroupMultiSelect)
            {
				toggleMultiSelect.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
			}
            else
				toggleMultiSelect.Foreground = Colors.BrushFromInt(Colors.BLUE500);

			FilterList(songFilterManager);
			var prefs = new Utility.PreferenceDocument(CONFIG_GROUP_FILE);
			if(prefs.Open(true))
            {
				prefs.PutValue(CONFIG_GROUP_MULTI_SELECT, LibraryConfig.GroupMultiSelect);
				prefs.Commit();
            }
		}
        #endregion

		public void RefreshLibrarySongList()
        {
			FilterList(songFilterManager);
        }

		/// <summary>
		/// Resolved through a weak reference and null once the target is gone.
		/// </summary>
		public MainWindow MainWindow
        {
			get
            {
				if (parentWindow.TryGetTarget(out var result))
					return result;

				return null;
            }
        }
		/// <summary>
		/// Follows MainWindow's own weak reference. Null if either link is missing.
		/// </summary>
		public PrimaryWindow? Owner
        {
			get
            {
				var mw = MainWindow;
				return mw?.ParentWindow.TryGetTarget(out var result) == true ? result : null;
            }
        }

		private void OnLoadingRow(object? sender, DataGridRowEventArgs e)
		{
			DataGridRow row = e.Row;
			// The empty path binds each row's Background to the row's whole data item.
			row.Bind(TemplatedControl.BackgroundProperty, new Binding("", BindingMode.OneWay));
		}

		#region Positions
		/// <summary>
		/// Records the selected item of each of the three grids for RestorePositions.
		/// </summary>
		public void SaveLastVisible()
		{
			middleBoxItem = GetSelectedItem(groupList2) as ListItemObject;
			groupBoxItem = GetSelectedItem(songList2) as ListItemObject;
			libBoxItem = GetSelectedItem(allSongsList) as ListItemObject;
		}
		public void RestorePositions()
		{
			MoveItems(groupList2, groupList, middleBoxItem, false);
			MoveItems(songList2, songList, groupBoxItem, false);
			
			// The flag is cleared before refreshing. The songs list is refreshed only when a group
			// is selected, and the library selection is restored after the rebuild so it targets
			// the new items.
			if(NeedsRefresh)
			{
				NeedsRefresh = false;
				RefreshList(true, true);
				if (selectedGroup != null)
					RefreshList(true, false);
				RefreshLibrarySongList();

				MoveItems(allSongsList, displayedSongList, libBoxItem, false);
			}
			else
			{
				MoveItems(allSongsList, displayedSongList, libBoxItem, false);
			}

			// Recolours the toggle only when multi-select changed since the last restore. The tint
			// brush is replaced only if the current brush is not already that colour.
			if (_lastMultiSelect != LibraryConfig.GroupMultiSelect)
			{
				_lastMultiSelect = LibraryConfig.GroupMultiSelect;
				if(LibraryConfig.GroupMultiSelect)
				{
					if((toggleMultiSelect.Foreground as SolidColorBrush) == null || 
						Colors.IntFromColor(
							(toggleMultiSelect.Foreground as SolidColorBrush).Color) != Colors.TintColor)
						toggleMultiSelect.Foreground = new SolidColorBrush(Colors.ColorFromInt(Colors.TintColor));
				}
				else
					toggleMultiSelect.Foreground = Colors.BrushFromInt(Colors.BLUE500);
			}
		}
		#endregion
    }
}
