/*
 * Works out where an incoming file should be stored on the tablet and settles any clash with a
 * file already there, returning the path to import, or an empty string when nothing should be
 * imported. ProcessFile handles ordinary files and ProcessMsfFile handles entries read from an
 * input stream. Both build a path from StorageConfig, ask transferManager whether it exists, and
 * block on Semaphore until the callback answers. They then look up the songs that use that path
 * and either reuse a remembered action (Mode or ActionMsf, when ProcessAllUserActions is set) or
 * ask the user on the UI thread. The result reaches the caller through ImportedFile, FileConflict
 * and FileIdentical.
 */
using Avalonia.Threading;
using MobileSheetsCompanion.Dialogs;
using MobileSheetsPro;
using static MobileSheetsPro.AbcReader;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using File = MobileSheetsPro.File;

namespace MobileSheetsCompanion
{
	public partial class FileImporter : TrackSendListener
	{
		/// <summary>
		/// Images are gathered in holder while consecutive images arrive; this flushes them once,
		/// and clearing LastWasImage first keeps a second call from passing them to HandleImages
		/// again.
		/// </summary>
		private async Task FinishPendingImages(ImportDataHolder holder)
		{
			if (holder.LastWasImage)
			{
				holder.LastWasImage = false;
				await HandleImages(holder.Images, false);
			}
		}

		public async Task<string> ProcessMsfFile(string songName, string fileName, bool isAudio, long offset, FileInputStream input)
		{
			FileConflict = false;
			FileIdentical = false;
			// The path is StorageDir plus the delimiter, then the prepared song name plus the
			// delimiter when subdirectories are enabled, and finally the bare file name;
			// currentDir keeps the folder part for rename results.
			StringBuilder pathBuffer = new StringBuilder(StorageConfig.StorageDir.Length + fileName.Length);
			pathBuffer.Append(StorageConfig.StorageDir);
			pathBuffer.Append(TabletConfig.PathDelimiter);
			if (StorageConfig.CreateSubdirectories)
			{
				pathBuffer.Append(FileUtils.PrepareFilename(songName));
				pathBuffer.Append(TabletConfig.PathDelimiter);
			}
			currentDir = pathBuffer.ToString();
			pathBuffer.Append(System.IO.Path.GetFileName(fileName));
			string newPath = pathBuffer.ToString();
			// The callback sets FileExistResult and releases Semaphore; the wait lasts at most
			// five seconds, after which FileExistResult is read as it stands.
			transferManager.CheckIfFileExists(newPath, delegate(bool result)
			{
				FileExistResult = result;
				Semaphore.Set();
			});
			Semaphore.WaitOne(5000);
			if (!FileExistResult)
			{
				return newPath;
			}
			List<Song> songsDup = (isAudio ? Database.Ldm.FindSongsUsingAudioFile(newPath) : Database.Ldm.FindSongsUsingFile(newPath));
			// If an existing song being updated already points at this path, the file is reused as
			// it is and no conflict is raised.
			if (!IsNewSong && songsDup.Contains(CurrentSong))
			{
				ImportedFile = newPath;
				return ImportedFile;
			}
			FileConflict = true;
			ImportedFile = "";
			// Actions 0 and 2 are the remembered choices that can be applied again without asking
			// when ProcessAllUserActions is set.
			bool audioActionPreset = ActionMsf == 2 || ActionMsf == 0;
			bool fileActionPreset = Mode == 2 || Mode == 0;
			if ((isAudio && audioActionPreset && ProcessAllUserActions) || (!isAudio && fileActionPreset && ProcessAllUserActions))
			{
				await HandleMsfUserAction(isAudio ? ActionMsf : Mode, fileName, new File(newPath), songsDup, isAudio, offset, input);
				return ImportedFile;
			}
			// The prompt is a dialog, so it runs on the Avalonia UI thread; it sets ImportedFile
			// before this method returns it.
			await Dispatcher.UIThread.InvokeAsync(async delegate
			{
				await PromptUserForMsfAction(fileName, new File(newPath), songsDup, isAudio, offset, input);
			});
			return ImportedFile;
		}

		public async Task<string> ProcessFile(string songNameArg, string filePath, bool isLast, bool msf, bool updateAudio)
		{
			string newPath;
			CurrentSongs.Clear();
			UpdatingSongs = false;
			FileConflict = false;
			FileIdentical = false;
			// Mode starts from ModeDefault on every call, so a choice made while handling one file
			// only carries into the next when the prompt or handler stores it again.
			Mode = ModeDefault;
			StringBuilder pathBuffer = new StringBuilder(StorageConfig.StorageDir.Length + filePath.Length);
			pathBuffer.Append(StorageConfig.StorageDir);
			pathBuffer.Append(TabletConfig.PathDelimiter);
			if (StorageConfig.CreateSubdirectories)
			{
				if (songNameArg.Length == 0)
				{
					songNameArg = CommonUtils.ExtractSongName(filePath, true);
				}
				pathBuffer.Append(FileUtils.PrepareFilename(songNameArg));
				pathBuffer.Append(TabletConfig.PathDelimiter);
			}
			currentDir = pathBuffer.ToString();
			File file = new File(filePath);
			string name = file.Name;
			pathBuffer.Append(name);
			newPath = pathBuffer.ToString();
			File fNew = new File(newPath);
			int fileHash = FileUtils.Hash(filePath);
			// Duplicates are found by file name plus content hash before any path check, so a
			// matching file is skipped even if it would land in another folder.
			if (AvoidDuplicates || UpdateOnMatch || msf && updateAudio)
			{
				if (msf)
				{
					Song song = Database.Ldm.FindSongForAudioFile(CommonUtils.GetFileName(filePath), fileHash);
					if (song != null)
					{
						// Mode 3 with an empty return means the file is not copied; for ordinary
						// files the matched song is also recorded in IgnoredSongs and
						// CurrentSongs.
						Mode = 3;
						return "";
					}
				}
				else
				{
					Song song2 = Database.Ldm.FindSongForFile(CommonUtils.GetFileName(filePath), fileHash);
					if (song2 != null)
					{
						List<Song> songs = new List<Song>
						{
							song2
						};
						IgnoredSongs.AddRange(songs);
						CurrentSongs.AddRange(songs);
						Mode = 3;
						return "";
					}
				}
			}
			transferManager.CheckIfFileExists(newPath, delegate(bool result)
			{
				FileExistResult = result;
				Semaphore.Set();
			});
			Semaphore.WaitOne(5000);
			if (_importListener.IsCanceled())
			{
				return "";
			}
			if (!FileExistResult)
			{
				return newPath;
			}
			List<Song> song3 = (msf ? Database.Ldm.FindSongsUsingAudioFile(newPath) : Database.Ldm.FindSongsUsingFile(newPath));
			// A target that exists, is used by songs and has the same content is either skipped
			// (same rules as above) or marked FileIdentical and reused.
			if (song3.Count > 0 && AreFilesIdentical(filePath, newPath))
			{
				if (_importListener.IsCanceled())
				{
					return "";
				}
				if (AvoidDuplicates || UpdateOnMatch || msf && updateAudio)
				{
					if (!msf)
					{
						IgnoredSongs.AddRange(song3);
						CurrentSongs.AddRange(song3);
					}
					Mode = 3;
					return "";
				}
				FileIdentical = true;
				return newPath;
			}
			// With updateAudio set, a differing audio file already used by songs is passed to
			// ImportMedia with those songs, and no new path is returned.
			if (song3.Count > 0 && msf && updateAudio)
			{
				await ImportMedia(filePath, newPath, song3);
				Mode = 3;
				return "";
			}
			FileConflict = true;
			ImportedFile = "";
			// Modes 0, 2 and 4 are applied straight away when all actions are processed, skipping
			// the remaining branches.
			if ((Mode == 2 || Mode == 0 || Mode == 4) && ProcessAllUserActions)
			{
				await HandleUpdateSelection(Mode, filePath, newPath, song3);
				return ImportedFile;
			}
			if (UpdateOnMatch && !msf && song3.Count > 0)
			{
				Mode = 3;
				ImportedFile = "";
				UpdatingSongs = true;
				// With UpdateOnMatch set, the songs using the clashing path are updated from the
				// new file instead of asking the user.
				await HandleUpdateSongs(filePath, newPath, song3);
			}
			else if (ProcessAllUserActions && Mode == 1)
			{
				await Dispatcher.UIThread.InvokeAsync(async delegate
				{
					RenameFileDialog renameFileDialog = new RenameFileDialog(StringLoader.Get("STR_RENAME_FILE"), filePath, transferManager);
					await renameFileDialog.ShowDialog(BottomView);
					if (renameFileDialog.Result == RenameFileDialog.RenameDialogResult.OK)
					{
						// The renamed file keeps the folder chosen above; only the file name comes
						// from the dialog. If the dialog is not confirmed, the user is asked for
						// an action instead.
						ImportedFile = currentDir + CommonUtils.GetFileName(renameFileDialog.NewPath);
					}
					else
					{
						await PromptUserForAction(filePath, newPath, song3);
					}
				});
			}
			else if (ProcessAllUserActions && song3.Count > 0)
			{
				await HandleUpdateSelection(Mode, filePath, newPath, song3);
			}
			else
			{
				await PromptUserForAction(filePath, newPath, song3);
			}
			return ImportedFile;
		}

		public async Task HandleMsfUserAction(int action, string fileName, File file, List<Song> songsDup, bool isAudio, long offset, FileInputStream input)
		{
			// The chosen action is stored so later MSF entries of the same kind can reuse it when
			// ProcessAllUserActions is set.
			if (isAudio)
			{
				ActionMsf = action;
			}
			else
			{
				Mode = action;
			}
			switch (action)
			{
			case 0:
			case 2:
				ImportedFile = file.Path;
				break;
			// Action 3 leaves ImportedFile empty because the data is handled by ImportMovedFile,
			// which receives the stream and offset.
			case 3:
				ImportedFile = "";
				await ImportMovedFile(file.Path, songsDup, offset, input);
				break;
			case 1:
				{
					RenameFileDialog renameFileDialog = new RenameFileDialog(StringLoader.Get("STR_RENAME_FILE"), file.Path, transferManager);
					await renameFileDialog.ShowDialog(BottomView);
					if (renameFileDialog.Result == RenameFileDialog.RenameDialogResult.OK)
					{
						ImportedFile = currentDir + CommonUtils.GetFileName(renameFileDialog.NewPath);
					}
					else
					{
						// Leaving the rename dialog without OK goes back to the action prompt
						// rather than ending the import.
						await PromptUserForMsfAction(fileName, file, songsDup, isAudio, offset, input);
					}
					break;
				}
			}
		}

		private async Task ImportFile(File f)
		{
			string name = f.Name;
			try
			{
				string path = f.Path;
				AbcScripter instance = AbcScripter.Instance;
				// When charset detection or the encoding lookup fails, UTF-8 is used; the
				// byte-order mark for UTF-8, UTF-16 LE or UTF-16 BE is passed to trimBytes before
				// decoding.
				string text = CommonUtils.DetectCharset(path);
				System.Text.Encoding encoding = null;
				if (text != null)
				{
					try
					{
						int encoding2 = TextDocument.GetEncoding(text);
						encoding = TextDocument.GetEncoding(encoding2);
					}
					catch (Exception)
					{
					}
				}
				if (encoding == null)
				{
					encoding = System.Text.Encoding.UTF8;
				}
				byte[] bytes = System.IO.File.ReadAllBytes(path);
				if (encoding == System.Text.Encoding.UTF8)
				{
					bytes = trimBytes(bytes, System.Text.Encoding.UTF8.GetPreamble());
				}
				else if (encoding == System.Text.Encoding.Unicode)
				{
					bytes = trimBytes(bytes, System.Text.Encoding.Unicode.GetPreamble());
				}
				else if (encoding == System.Text.Encoding.BigEndianUnicode)
				{
					bytes = trimBytes(bytes, System.Text.Encoding.BigEndianUnicode.GetPreamble());
				}
				string abcCachePath = StorageConfig.CacheDir + Abc2Song.FilePrefix + f.Name;
				File file = new File(abcCachePath);
				// Any earlier cache copy is deleted first, so OpenOrCreate starts from an empty
				// file.
				file.Delete();
				using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(new System.IO.FileStream(abcCachePath, System.IO.FileMode.OpenOrCreate)))
				{
					// Splitting on both '\n' and '\r' while dropping empty entries normalises line
					// endings and removes blank lines, so "a\r\n\r\nb" becomes the two lines "a"
					// and "b".
					string[] array = encoding.GetString(bytes, 0, bytes.Length).Split(new char[2] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < array.Length; i++)
					{
						streamWriter.WriteLine(array[i]);
					}
				}
				path = abcCachePath;
				string cacheDir = StorageConfig.CacheDir;
				NSize textScreenSize = CommonUtils.GetTextScreenSize();
				AbcReader.AbcFile abcFile = instance.LoadFile(cacheDir, path, name, textScreenSize.Width, textScreenSize.Height, (int)(30.0 * (double)DisplayConfig.Density), DisplayConfig.Density, true);
				if (abcFile != null)
				{
					var files = new System.Collections.Generic.List<MobileSheetsPro.File> { f };
					// On success the original file, not the cache copy, is imported with the page
					// count from the loaded ABC file.
					await ProcessFileImport(files, abcFile.NumPages, 11, null);
					instance.ClearFile(abcFile);
					return;
				}
				StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE", name));
				StatusBuffer.Append("\n");
			}
			catch (Exception)
			{
			}
			// Reached both when LoadFile returns null and when any step throws, so the file is
			// counted once in _failedFiles and ErrorCount.
			StatusBuffer.Append(StringLoader.Get("STR_ANDROID_IMPORT_ERROR_MESSAGE_WITH_REASON", name));
			StatusBuffer.Append("\n");
			_failedFiles.Add(name);
			ErrorCount++;
		}

		public async Task UpdateList(List<File> files, bool downloadedFile)
		{
			// Only a failed import reduces _filesToImport and removes downloaded copies, ignoring
			// delete errors; the list is cleared either way so it can be reused for the next
			// batch.
			if (!await ProcessFileImport(files, 1, 0, null))
			{
				_filesToImport--;
				if (downloadedFile)
				{
					foreach (File file in files)
					{
						try
						{
							file.Delete();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			files.Clear();
		}
	}
}
