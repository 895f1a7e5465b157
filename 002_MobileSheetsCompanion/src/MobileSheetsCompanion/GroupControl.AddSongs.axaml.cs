/*
 * Adds songs to the selected group and handles the group list's button, key and pointer events.
 * Bulk add walks the displayed song rows, skips songs already in the group when duplicates are
 * off, and adds the rest in one call. It then saves the group through Ldm, refreshes both lists
 * and awaits SendCachedCommands; the multi-drag path on pointer release follows the same save,
 * refresh and send order. Single adds pass ListItemObject rows to the Song overloads and record
 * the result in IsColored. Delete and rename hand the group to LibraryUtils, and delete raises
 * _isDeletingGroup until a delayed reset.
 */
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Material.Icons.Avalonia;
using Path = Avalonia.Controls.Shapes.Path;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.FilterManager;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileSheetsCompanion
{
	public partial class GroupControl : UserControl, FilterListener
	{
		// Adds all listed songs to the group, ignoring duplicates
		async Task AddAllSongsToGroup()
		{
			var allowsDuplicates = selectedGroup.AllowsDuplicateSongs;
			SparseBooleanArray existingSongIds = null;

			// The id set is only built when duplicates are off; otherwise existingSongIds stays
			// null, and the short-circuit in the check below keeps it from being read.
			if (!allowsDuplicates)
			{
				existingSongIds = new SparseBooleanArray();
				foreach (var song in selectedGroup.Songs)
				{
					existingSongIds.Put(song.Id, true);
				}
			}

			var songsToAdd = new List<Song>();
			foreach (var row in displayedSongList) // Use populated songs instead of LibrarySongs
			{
				if (row.Data is not Song song)
					continue;

				// Only process if duplicates are allowed or song not already in group
				if (allowsDuplicates || !existingSongIds.Get(song.Id))
				{
					songsToAdd.Add(song);
					// Update the set to prevent duplicates within the source list
					if (!allowsDuplicates)
					{
						// For example, with duplicates off, a group already holding id 7 and rows
						// with ids 5, 5, 7 queue a single song 5.
						existingSongIds.Put(song.Id, true);
					}
				}
			}

			// The toast reports how many songs were queued here, which can be zero when every
			// displayed song is already in the group.
			var count = songsToAdd.Count;

			selectedGroup.AddAll(songsToAdd); // Bulk add
			MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(selectedGroup);

			RefreshList(true, false);
			RefreshLibrarySongList();

			CommonUtils.ShowToast(Owner, StringLoader.Get(j.a(69577), count, selectedGroup.ToString()), 3000, HorizontalAlignment.Center);

			await SendCachedCommands();
		}

		#region Insert the song at the given position and update its added-to status
		/// <summary>
		/// Returns false without touching IsColored when no group is selected or the row is null.
		/// For a colored row whose data is not a Song, IsColored is set to false; otherwise
		/// IsColored takes the result of the Song overload at the given position.
		/// </summary>
		public async Task<bool> InsertSongInGroup(ListItemObject song, int position)
		{
			if (selectedGroup == null || song == null)
				return false;

			var s = song.Data as Song;
			// Try to override the added-to (circle check mark) status
			if (song is ColoredListItemObject scanSong)
			{
				var isColored = s != null;

				if (isColored)
				{
					isColored = await InsertSongInGroup(s, position, true, false);
				}

				scanSong.IsColored = isColored;
				return scanSong.IsColored;
			}
			else
			{
				// Normal insert
				return s != null && await InsertSongInGroup(s, position, true, false);
			}
		}
		#endregion

		async void TroubleshootClicked(object sender, RoutedEventArgs e)
		{
			if (selectedGroup == null)
				return;

			// The message shows the number of displayed rows and the group name; the negative
			// button is given no handler.
			var messageBox = MessageBoxEx.Create("", StringLoader.Get(j.a(67811), displayedSongList.Count, selectedGroup.ToString()));
			messageBox.SetPositiveButton(StringLoader.Get(j.a(67719)), OpenAddSongsDocumentation);
			messageBox.SetNegativeButton(StringLoader.Get(j.a(67712)), null);
			await messageBox.ShowDialog((Window)Owner);
		}

		/// <summary>The documentation on adding songs is nowhere in the code, so the box's button only closes it.</summary>
		Task OpenAddSongsDocumentation()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Runs 200 ms after a delete click, so _isDeletingGroup stays raised while the delete is
		/// awaited and briefly afterwards.
		/// </summary>
		void ResetDeletingGroup()
		{
			_isDeletingGroup = false;
		}

		async void OnRenameGroupClicked(object sender, RoutedEventArgs e)
		{
			if (sender is Control c && c.DataContext is ListItemObject listItem && listItem.Data is SongGroup group)
				await RenameGroup(group);
		}

		async void OnClickAddAllSongs(object sender, RoutedEventArgs e)
		{
			await TryAddAllSongs();
		}

		async void DeleteClicked(object sender, RoutedEventArgs e)
		{
			if (sender is Control c)
			{
				// The flag is raised before the row is checked, so a click on a row that holds no
				// group still sets it and resets it 200 ms later.
				_isDeletingGroup = true;

				if (c.DataContext is ListItemObject listItem && listItem.Data is SongGroup)
				{
					var group = listItem.Data as SongGroup;
					await LibraryUtils.DeleteSelectedGroup(group, groupDataManager.GroupLabel, () => OnDeleteGroupClicked(group), MobileSheetsCommonApp.Instance.Ldm, Owner);
				}

				CommonUtils.RunOnUiAfterDelay(200, ResetDeletingGroup);
			}
		}

		#region Delete key event
		public async void HandleKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Avalonia.Input.Key.Delete)
			{
				// Only the single selected row in songList2 is removed; the checked songs in
				// _selectedSongs are not used here.
				if (songList2.SelectedItem is ListItemObject activeItem)
				{
					await RemoveSongFromGroup(activeItem); // Remove
				}
			}
		}
		#endregion

		#region Multi drag
		public async void HandlePointerReleased(object sender, PointerReleasedEventArgs e)
		{
			// A release that ends a drag only clears the drag flag, so it is not also treated as a
			// multi-drag drop.
			if (dropHandler.IsDragging)
			{
				dropHandler.IsDragging = false;
				return;
			}

			// Releases on paths, buttons or a presenter that wraps a MaterialIcon are left to
			// those controls.
			if (e.Source is not Path and not Button &&
				!(e.Source is ContentPresenter cp1 && cp1.Content is ContentPresenter cp2 && cp2.Content is MaterialIcon))
			{
				if (LibraryConfig.GroupMultiSelect && _selectedSongs.Count > 0)
				{
					// multi drag attempt
					var src = e.Source as Control;
					ListItemObject item = src?.DataContext as ListItemObject;
					var idx = songList.IndexOf(item);

					ListItemObject cloned = GetSelectedItem(songList2) as ListItemObject;
					Song clonedSong = null;
					foreach (ListItemObject v in _selectedSongs)
					{
						var song = v.Data as Song;
						if (song == null || selectedGroup == null)
							continue;

						clonedSong = song;
						if (!selectedGroup.AllowsDuplicateSongs)
						{
							if (selectedGroup.GetSongs() == null)
								selectedGroup.CreateSortedList(MobileSheetsCommonApp.Instance.TitleFormatter);
							var songIndex = selectedGroup.GetSongs().IndexOf(song);
							var SongObjects = songList2.ItemsSource as ObservableCollection<ListItemObject>;
							// With duplicates off, a song whose index in the group's sorted song
							// list falls within songList2's rows is skipped.
							if (songIndex >= 0 && songIndex < SongObjects.Count)
								continue;
						}

						var lastModified = song.LastModified;
						song.LastModified = TimeUtils.GetCurrentTimeAsMillis();

						// A positional insert is only used when the group is in manual order and
						// the target row exists; otherwise the song is appended.
						if (idx >= 0 && idx < selectedGroup.Songs.Count && selectedGroup.SortBy == SongGroup.SORT_GROUP_MANUAL)
						{
							int insertIndex = idx;
							if (!selectedGroup.Ascending)
							{
								// In descending order the row position is mirrored: with 10 songs
								// and idx 3, the song is inserted at 7.
								insertIndex = (selectedGroup.Songs.Count - idx);
							}
							selectedGroup.AddSong(song, insertIndex);
							MobileSheetsCommonApp.Instance.Ldm.UpdateGroupSongs(selectedGroup);
						}
						else
						{
							MobileSheetsCommonApp.Instance.Ldm.AddSongToGroup(selectedGroup, song);
						}

						// Advancing idx keeps the checked songs at consecutive positions. A
						// negative idx stays negative, so every song takes the append path.
						if (idx >= 0)
							idx++;
					}

					RecalculateDuration();
					RefreshList(false, false);

					// RefreshList rebuilds the rows, so the rows for the earlier selection and the
					// last song handled are looked up again. Selection is applied after 40 ms, and
					// the last song's row wins when both are found.
					cloned = FindObjectForSong(cloned?.Data as Song, true);
					var foundSelected = FindObjectForSong(clonedSong, false);
					if (cloned != null || foundSelected != null)
					{
						CommonUtils.RunOnUiAfterDelay(40, () =>
						{
							if (cloned != null)
							{
								songList2.SelectedItem = cloned;
								SongSelected?.Invoke(cloned);
							}

							if (foundSelected != null)
							{
								SongFromLibrarySelected?.Invoke(foundSelected);
								songList2.SelectedItem = foundSelected;
							}
						});
					}

					await SendCachedCommands();

					// The checks are cleared only after the commands are sent, leaving
					// _selectedSongs empty for the next multi-drag.
					foreach (ListItemObject toUnCheck in _selectedSongs)
					{
						toUnCheck.Selected = false;
					}

					_selectedSongs.Clear();
				}
			}
		}
		#endregion

		/// <summary>
		/// Works like the positional insert above, except that the Song overload always passes
		/// position -1.
		/// </summary>
		public async Task<bool> AddSongToGroup(ListItemObject song)
		{
			if (selectedGroup == null || song == null)
				return false;

			var s = song.Data as Song;
			// Try to override the added-to (circle check mark) status
			if (song is ColoredListItemObject scanSong)
			{
				var isColored = s != null;

				if (isColored)
				{
					isColored = await AddSongToGroup(s);
				}

				scanSong.IsColored = isColored;
				return scanSong.IsColored;
			}
			else
			{
				// Normal insert
				return s != null && await AddSongToGroup(s);
			}
		}

		async Task<bool> AddSongToGroup(Song song)
		{
			return await InsertSongInGroup(song, -1, true, false);
		}

		async Task RenameGroup(SongGroup group)
		{
			await LibraryUtils.RenameSelectedGroup(MobileSheetsCommonApp.Instance.Ldm, group, groupDataManager.GroupLabel, () => OnGroupChanged(group), Owner);
		}
	}
}
