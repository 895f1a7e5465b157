/*
 * Sends file-related commands to a connected tablet over the socket stream: deleting song files,
 * exchanging version numbers, replacing a song's file and sending a stamp file, plus a loop that
 * watches a USB link. Each command waits on transferSemaphore, writes a command code and its
 * payload with WriteInt, WriteString and WriteBytes, flushes, and releases through SafeSemRelease,
 * which keeps one command's writes in sequence with another's. Most of them reset
 * fileTransferIndex to 0 in a finally block. Write failures go to ReportConnectionLost, while
 * failures reading a local file show a message and return before anything is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using MobileSheetsPro;
using static MobileSheetsCompanion.Commands;
using MsBox.Avalonia.Enums;

namespace MobileSheetsCompanion
{
	public partial class SocketConnector
	{
		public async Task DeleteSongFiles(List<string> files)
		{
			if (files == null || files.Count == 0)
			{
				return;
			}

			transferSemaphore.WaitOne();
			Log(global::j.a(117784));
			try
			{
				try
				{
					// Wire layout is the command code, the file count, then one string per path;
					// for example, two paths send the code, 2, path1, path2.
					WriteInt(DELETE_SONG_FILES);
					WriteInt(files.Count);
					foreach (string file in files)
					{
						WriteString(file);
					}

					Flush();
				}
				catch (FileNotFoundException ex)
				{
					await MessageAndLog(StringLoader.Get(global::j.a(117819)), StringLoader.Get(global::j.a(117797)));
					Log(ex.ToString());
				}
				catch (ObjectDisposedException ex)
				{
					await ReportConnectionLost(ex.ToString());
					// A disposed stream means the connection is gone, so the active-command flag
					// is cleared and the method returns right after reporting the loss.
					commandExecutionActive = false;
					return;
				}
				catch (Exception ex)
				{
					await MessageAndLog(StringLoader.Get(global::j.a(117956)), StringLoader.Get(global::j.a(117797)));
					Log(ex.ToString());
				}
			}
			finally
			{
				fileTransferIndex = 0;
			}

			SafeSemRelease();
		}

		public async Task SendPcVersion()
		{
			transferSemaphore.WaitOne();
			Log(global::j.a(117911) + 40105.ToString());
			try
			{
				try
				{
					if (enableLogging)
					{
						Log(global::j.a(118251) + 40105.ToString());
					}

					WriteInt(REQUEST_PC_VERSION);
					// The constant 40105 is the payload written after the request code, and it
					// matches the value put into both log lines.
					WriteInt(40105);
					Flush();
					SafeSemRelease();
				}
				catch (Exception ex)
				{
					await ReportConnectionLost(ex.ToString());
				}
			}
			finally
			{
				fileTransferIndex = 0;
			}
		}

		public async Task<bool> SendRequestForVersion(bool reportConnectionLoss)
		{
			// When losses are reported and a request has already gone out, nothing is sent and the
			// call counts as answered.
			if (reportConnectionLoss && versionRequested)
			{
				return true;
			}

			Log(global::j.a(118176));
			transferSemaphore.WaitOne();
			try
			{
				SendInt(REQUEST_TABLET_VERSION);
				// Set only after SendInt returns without throwing, so a failed send leaves the
				// flag unchanged.
				versionRequested = true;
				SafeSemRelease();
				Log(global::j.a(118340));
				return true;
			}
			catch (Exception ex)
			{
				// With reportConnectionLoss false, as in MonitorConnection, the semaphore is
				// released here and false tells the caller the send failed; otherwise
				// ReportConnectionLost handles the failure.
				if (reportConnectionLoss)
				{
					await ReportConnectionLost(ex.ToString());
				}
				else
				{
					SafeSemRelease();
				}

				return false;
			}
		}

		/// <summary>
		/// Sends a version request every 500 ms without reporting loss; the first failed send shows
		/// UsbConnectionLostPrompt on the UI thread, and the loop ends after that prompt whatever
		/// its answer.
		/// </summary>
		private async void MonitorConnection()
		{
			try
			{
				await PrepareUsbMonitor();
				while (isConnected && !stopUsbMonitor)
				{
					bool answered = await SendRequestForVersion(false);
					if (answered)
					{
						Thread.Sleep(500);
						continue;
					}

					UsbConnectionLostPrompt prompt = new UsbConnectionLostPrompt();
					prompt.Connector = this;
					prompt.Result = ButtonResult.None;
					await Dispatcher.UIThread.InvokeAsync(new Action(prompt.Show));
					// Ok means reconnect: drop the current connection, run LaunchAdb, then connect
					// again to the loopback address on USB_PORT; any other answer only
					// disconnects.
					if (prompt.Result == ButtonResult.Ok)
					{
						pendingConnection = null;
						await Disconnect();
						connectionHandler.OnConnectionLost();
						await LaunchAdb();
						requestAdditionalInfo = false;
						ConnectTo(new IPEndPoint(IPAddress.Loopback, USB_PORT), USB_PORT);
					}
					else
					{
						pendingConnection = null;
						await Disconnect();
						connectionHandler.OnConnectionLost();
					}

					break;
				}
			}
			catch (Exception)
			{
			}
		}

		public async Task UpdateSongFile(string filePath, string destinationName, List<Song> songs)
		{
			transferSemaphore.WaitOne();
			Log(global::j.a(118287) + filePath + global::j.a(118273));
			TaskProgress progress = new TaskProgress(StringLoader.Get(global::j.a(118320)), 3, connectionHandler.Owner, true);
			try
			{
				try
				{
					byte[] data;
					try
					{
						// The whole file is read into memory before any command bytes are written,
						// so a missing or unreadable file ends the call with a message and the
						// tablet receives nothing.
						FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
						data = new byte[stream.Length];
						stream.Read(data, 0, (int)stream.Length);
						stream.Close();
					}
					catch (Exception)
					{
						await MessageAndLog(StringLoader.Get(global::j.a(118475), new object[1] { filePath }), StringLoader.Get(global::j.a(118513)));
						SafeSemRelease();
						progress.IsFinished = true;
						commandExecutionActive = false;
						return;
					}

					// Header is the command code, the destination name, the song count and each
					// song Id, flushed before the file bytes; for example, one song with Id 7
					// sends the code, the name, 1, 7.
					WriteInt(UPDATE_SONG);
					WriteString(destinationName);
					WriteInt(songs.Count);
					foreach (Song song in songs)
					{
						WriteInt(song.Id);
					}

					Flush();
					progress.DisplayedText = StringLoader.Get(global::j.a(118413), new object[1] { filePath });
					progress.UpdateOwner();
					WriteBytes(data, true);
					progress.Progress++;
					progress.UpdateOwner();
					Flush();
					progress.IsFinished = true;
				}
				catch (Exception ex)
				{
					Log(ex.ToString());
					await ReportConnectionLost(ex.ToString());
					progress.IsFinished = true;
					commandExecutionActive = false;
					return;
				}
			}
			finally
			{
				fileTransferIndex = 0;
			}

			SafeSemRelease();
			commandExecutionActive = false;
		}

		public async Task SendStampFile(string filePath)
		{
			// One step is counted after the file is opened and its size shown, the other after its
			// bytes are written.
			int steps = 2;
			TaskProgress progress = new TaskProgress(StringLoader.Get(global::j.a(118739)), steps, connectionHandler.Owner, true);
			transferSemaphore.WaitOne();
			// Marks a command as running; the read-failure, write-failure and normal exits below
			// each clear it again.
			commandExecutionActive = true;
			try
			{
				try
				{
					string fileName = Path.GetFileName(filePath);
					byte[] data;
					try
					{
						FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
						data = new byte[stream.Length];
						progress.DisplayedText = StringLoader.Get(global::j.a(118720), new object[2] { stream.Length, fileName });
						progress.Progress++;
						progress.UpdateOwner();
						stream.Read(data, 0, (int)stream.Length);
						stream.Close();
					}
					catch (Exception)
					{
						await MessageAndLog(StringLoader.Get(global::j.a(118762), new object[1] { filePath }), StringLoader.Get(global::j.a(118672)));
						SafeSemRelease();
						progress.IsFinished = true;
						commandExecutionActive = false;
						return;
					}

					WriteInt(STAMP_FILE);
					if (enableLogging)
					{
						Log(global::j.a(118708) + filePath);
					}

					progress.DisplayedText = StringLoader.Get(global::j.a(118697), new object[1] { filePath });
					progress.UpdateOwner();
					WriteString(fileName);
					// If data is null, a zero is written in place of the byte payload, so the
					// tablet still reads a value after the file name.
					if (data != null)
					{
						WriteBytes(data, true);
					}
					else
					{
						WriteInt(0);
					}

					progress.Progress++;
					progress.UpdateOwner();
					Flush();
				}
				catch (Exception ex)
				{
					Log(ex.ToString());
					await ReportConnectionLost(ex.ToString());
					progress.IsFinished = true;
					commandExecutionActive = false;
					return;
				}
			}
			finally
			{
				fileTransferIndex = 0;
			}

			SafeSemRelease();
			commandExecutionActive = false;
		}
	}
}
