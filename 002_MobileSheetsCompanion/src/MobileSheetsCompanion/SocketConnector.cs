/*
 * Runs the companion's socket session with the tablet: connecting with retries, cancelling backups
 * and requests, disconnecting, dropping queued requests for a song, and asking for a file count.
 * Socket writes are wrapped in transferSemaphore, taken before sending and released through
 * SafeSemRelease afterwards. The file count request stores a TaskCompletionSource, and the caller
 * awaits it after the semaphore is released.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MobileSheetsPro;

namespace MobileSheetsCompanion {
	public partial class SocketConnector {
		public async Task CancelBackup() {
			backupCancelled = true;
			transferSemaphore.WaitOne();
			try {
				SendInt(Commands.CANCEL_BACKUP);
				SafeSemRelease();
			} catch (Exception e) {
				await ReportConnectionLost(e.ToString()).ConfigureAwait(true);
			}
			// Backup progress is reset after the try block, so it is cleared even when sending the
			// cancel fails.
			backupIndex = -1;
			backupCount = 0;
		}

		public async Task CancelRequest() {
			Log("Cancelling the current request");
			waitingForResponse = false;
			if (currentRequest != null) {
				cancelPending = true;
				currentRequest = null;
				// While data is arriving, the cancel is only flagged through cancelAfterReceive
				// instead of being sent now.
				if (!receivingData) {
					await SendCancelCommand().ConfigureAwait(true);
				} else {
					cancelAfterReceive = true;
				}
			}
		}

		public async void ConnectToServer(object serverInfo) {
			CancelConnectionAttempt = false;
			connectingToServer = false;

			// serverInfo must be an object array with an IPEndPoint at index 0 and an int port at
			// index 1; only the endpoint's address is used, with the separate port.
			object[] temp = (object[])serverInfo;
			IPEndPoint ep = (IPEndPoint)temp[0];
			int port = (int)temp[1];

			try {
				mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				mainSocket.ExclusiveAddressUse = false;
				mainSocket.NoDelay = true;
				mainSocket.Ttl = 255;
			} catch (Exception exc) {
				await MessageAndLog(StringLoader.Get("S8821"), StringLoader.Get("MSG_ERROR")).ConfigureAwait(true);
				return;
			}
			// make 6 attempts to connect, with 1/2 second inbetween
			for (int x = 0; x < 6; ++x) {
				try {
					mainSocket.Connect(ep.Address, port);
					// The secondary socket is the same object as the main socket, not a second
					// connection.
					secondarySocket = mainSocket;
					listenThread = new Thread(ReceiveMessages);
					listenThread.Start();
					break;
				} catch (Exception exc) {
					if (x > 3 && Connecting) {
						if (Settings._syncMode == Settings.ConnectionType.Wifi) {
							string isWindowsTablet = TabletConfig.IsWindowsTablet ? StringLoader.Get("S9106") : "";
							await MessageAndLog(StringLoader.Get("S9347", isWindowsTablet)
								, StringLoader.Get("S9127")).ConfigureAwait(true);
						} else {
							await MessageAndLog(StringLoader.Get("S9186"), StringLoader.Get("S8903")).ConfigureAwait(true);
						}
						await Disconnect().ConfigureAwait(true);
						return;
					} else if (!Connecting) {
						return;
					}
					connectionHandler.Owner.SetProgressText(StringLoader.Get("S8806", x + 1));
					Thread.Sleep(500);
				}
			}

			isConnected = true;
			// In USB mode a monitoring thread is started instead of sending the version request.
			if (Settings._syncMode == Settings.ConnectionType.USB) {
				usbReconnectThread = new Thread(MonitorConnection);
				usbReconnectThread.Start();
			} else {
				await SendRequestForVersion(true).ConfigureAwait(true);
			}
		}

		public async Task Disconnect() {
			if (isConnected) {
				if (currentRequest != null) {
					await CancelRequest().ConfigureAwait(true);
				}
				try {
					transferSemaphore.WaitOne(2000);
				} catch (Exception) {
				}
				try {
					SendInt(Commands.DISCONNECT);
				} catch (Exception) {
				}
				try {
					// A SemaphoreFullException from the release is swallowed so the disconnect
					// still completes.
					SafeSemRelease();
				} catch (SemaphoreFullException) {
				}
			}
			try {
				if (transmitThread != null && transmitThread.IsAlive) {
					transmitThread.Interrupt();
				}
			} catch { }
			// HandleDisconnect runs whether or not a connection was open.
			await HandleDisconnect().ConfigureAwait(true);
		}

		public async Task RemoveRequestsForSong(Song song) {
			if (currentRequest != null && currentRequest.song == song) {
				await CancelRequest().ConfigureAwait(true);
				if (!isConnected) {
					return;
				}
				int waited = 0;
				// Polls every 100 ms; after more than 100 polls (about 10 seconds) with no data
				// arriving, it reports a timeout and disconnects.
				while (cancelPending) {
					Thread.Sleep(100);
					if (!isConnected) {
						return;
					}
					waited++;
					if (waited > 100 && !receivingData) {
						await MessageAndLog(StringLoader.Get("S_CANCEL_TIMEOUT"), StringLoader.Get("S_CANCEL_TIMEOUT_TITLE")).ConfigureAwait(true);
						await Disconnect().ConfigureAwait(true);
						return;
					}
				}
				currentRequest = null;
			}

			transferSemaphore.WaitOne();
			List<ConnectionRequest> requests = new List<ConnectionRequest>();
			// The queue is drained into a list, filtered, and refilled, which keeps the remaining
			// requests in their original order.
			while (requestQueue.Count > 0) {
				requests.Add(requestQueue.Dequeue());
			}
			for (int i = 0; i < requests.Count; i++) {
				if (requests[i].song == song) {
					requests.RemoveAt(i);
					// Stepping back after RemoveAt keeps the next element from being skipped.
					i--;
				}
			}
			foreach (ConnectionRequest request in requests) {
				requestQueue.Enqueue(request);
			}
			SafeSemRelease();
		}

		public async Task<int> GetFileCount(string path) {
			transferSemaphore.WaitOne();
			Log("Requesting the file count for " + path);
			try {
				WriteInt(Commands.GET_FILE_COUNT);
				WriteString(path);
				fileCountSource = new TaskCompletionSource<int>();
				Flush();
			} catch (Exception) {
				Log("Failed to request the file count");
				SafeSemRelease();
				return 2;
			}
			// The semaphore is released before awaiting the result, so it is not held while
			// waiting.
			SafeSemRelease();
			return await fileCountSource.Task.ConfigureAwait(true);
		}
	}
}
