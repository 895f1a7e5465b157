/*
 * Runs the connection's startup steps and keeps it alive. It finds or reaches the tablet, over a
 * UDP broadcast on Wi-Fi or over a forwarded adb port on loopback. It then reads the tablet's
 * version, an identity string, database notices and a long run of settings off the shared stream,
 * in the exact order the sender writes them. The heartbeat loop and other transfers share
 * transferSemaphore, so each heartbeat send holds it and gives it back. A failure at any stage
 * ends in HandleDisconnect or Disconnect.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using MobileSheetsPro;
using static MobileSheetsCompanion.Commands;

namespace MobileSheetsCompanion
{
	public partial class SocketConnector
	{
		private async void HandlePduKeepAliveRequest()
		{
			// Reversing the BitConverter bytes means that, on a little-endian host, the event code
			// goes out most significant byte first.
			byte[] array = BitConverter.GetBytes(HEARTBEAT_EVENT);
			Array.Reverse(array);
			// Counts send failures in a row. A send that succeeds resets it to 0.
			int num = 0;
			// Sends one heartbeat every 3 seconds for as long as isConnected stays true. The loop
			// blocks its thread with Thread.Sleep rather than awaiting.
			while (this.isConnected)
			{
				try
				{
					// Takes the transfer lock so that a heartbeat never interleaves its bytes with
					// another message on mainSocket.
					this.transferSemaphore.WaitOne();
				}
				catch (SemaphoreFullException)
				{
					this.Log(j.a(119001));
					await this.HandleDisconnect();
				}
				try
				{
					if (this.mainSocket != null)
					{
						this.mainSocket.Send(array, array.Length, SocketFlags.None);
						num = 0;
					}
					else
					{
						// The lock must be released before disconnecting, or any other sender
						// waiting on it would stay blocked.
						this.SafeSemRelease();
						await this.HandleDisconnect();
						return;
					}
				}
				catch (Exception)
				{
					num++;
					// Up to two failed sends are tolerated. The third in a row (num reaching 3)
					// logs, releases the lock and disconnects.
					if (num >= 3)
					{
						this.Log(j.a(118936));
						this.SafeSemRelease();
						await this.HandleDisconnect();
						return;
					}
				}
				try
				{
					this.SafeSemRelease();
				}
				catch (SemaphoreFullException)
				{
					this.Log(j.a(119001));
					await this.HandleDisconnect();
				}
				Thread.Sleep(3000);
			}
		}
		public async Task StartWifiBroadcast()
		{
			// In Wi-Fi mode the tablet is found by UDP broadcast on a background thread. Any other
			// mode goes over USB through adb.
			if (Settings._syncMode == Settings.ConnectionType.Wifi)
			{
				try
				{
					UdpClient udpClient = new UdpClient(this._broadcastPort);
					udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
					udpClient.Ttl = (short)RESTORE_FAILED;
					BroadcastInfo broadcastInfo = new BroadcastInfo();
					broadcastInfo.Socket = udpClient;
					// Each broadcast socket is kept in _broadcastInfos, and OnBroadcast receives
					// the same BroadcastInfo as its thread argument.
					this._broadcastInfos.Add(broadcastInfo);
					Thread thread = new Thread(new ParameterizedThreadStart(this.OnBroadcast));
					thread.Start(broadcastInfo);
					this.Log(j.a(119050) + this._broadcastPort.ToString());
				}
				catch (SocketException ex)
				{
					// One specific socket error code gets its own message pair. Every other socket
					// error gets a general one.
					if (ex.ErrorCode == 10048)
					{
						await this.MessageAndLog(MobileSheetsPro.StringLoader.Get(j.a(119398)), MobileSheetsPro.StringLoader.Get(j.a(119311)));
					}
					else
					{
						await this.MessageAndLog(MobileSheetsPro.StringLoader.Get(j.a(119346)), MobileSheetsPro.StringLoader.Get(j.a(119516)));
					}
				}
			}
			else
			{
				await this.LaunchAdb();
				// The failure flag is cleared before the forwarding attempt, so a failure left
				// over from an earlier try does not carry into this one.
				this._adbFailed = false;
				if (await this.ForwardAdbPort())
				{
					// Once the adb port forward succeeds, the tablet is reached on loopback at
					// USB_PORT.
					this.ConnectTo(new IPEndPoint(IPAddress.Loopback, USB_PORT), USB_PORT);
				}
			}
		}
		private async Task GetStartupInfo()
		{
			SocketConnector._ver = this.ReadInt();
			int num2 = SocketConnector._ver;
			// The version is packed as major*10000 + minor*100 + patch. For example, 30208 gives
			// 3, then 208 - 3*10000 leaves 208, 208/100 gives minor 2, and patch 8.
			int num3 = SocketConnector._ver / 10000;
			num2 -= num3 * 10000;
			int num4 = num2 / 100;
			num2 -= num4 * 100;
			int num5 = num2;
			this.Log(j.a(120583) + num3.ToString() + j.a(120621) + num4.ToString() + j.a(120621) + num5.ToString());
			this._versionReceived = true;
			string text = this.ReadString();
			// A null string, or any string outside the six accepted values, shows a message and
			// disconnects. The check does not return, so the flag below is still set.
			if (text == null || (!text.Equals(j.a(120619)) && !text.Equals(j.a(120781)) && !text.Equals(j.a(120814)) && !text.Equals(j.a(120716)) && !text.Equals(j.a(120744)) && !text.Equals(j.a(118859))))
			{
				await this.MessageAndLog(MobileSheetsPro.StringLoader.Get(j.a(118893)), MobileSheetsPro.StringLoader.Get(j.a(118845)));
				await this.Disconnect();
			}
			// Only the last accepted value turns on _skipVersionChecks, which GetSettings uses to
			// read the version-gated fields whatever the version.
			this._skipVersionChecks = text != null && text.Equals(j.a(118859));
		}
		private async Task GetDatabaseInfo()
		{
			int num = this.ReadInt();
			// The stream holds a count, then that many strings. A count of zero or less reads
			// nothing more and shows no message.
			if (num > 0)
			{
				StringBuilder stringBuilder = new StringBuilder(200);
				stringBuilder.Append(MobileSheetsPro.StringLoader.Get(j.a(120454)) + j.a(120491));
				for (int i = 0; i < num; i++)
				{
					string text = this.ReadString();
					stringBuilder.AppendLine(text);
				}
				stringBuilder.Append(j.a(120488) + MobileSheetsPro.StringLoader.Get(j.a(120484)));
				await this.MessageAndLog(stringBuilder.ToString(), MobileSheetsPro.StringLoader.Get(j.a(120647)));
			}
		}
		private async Task GetSettings()
		{
			// Tablets older than MinSettingsVersion do not send this block, so the connection ends
			// before anything is read.
			if (SocketConnector._ver < SocketConnector.MinSettingsVersion)
			{
				await this.MessageAndLog(MobileSheetsPro.StringLoader.Get(j.a(120267)), MobileSheetsPro.StringLoader.Get(j.a(120305)));
				await this.Disconnect();
				return;
			}
			try
			{
				// Every read below has to match the sender's field order exactly. One read that is
				// missing or extra would shift all the later values.
				MobileSheetsPro.DisplayConfig.Density = (float)this.ReadDouble();
				MobileSheetsPro.LibraryConfig.CustomGroupName = this.ReadString();
				MobileSheetsPro.LibraryConfig.SongTitleFormat = this.ReadString();
				MobileSheetsPro.LibraryConfig.SongCaptionFormat = this.ReadString();
				int count = this.ReadInt();
				for (int i = 0; i < count; i++)
				{
					MobileSheetsPro.LibraryConfig.SortIgnoreWords.Add(this.ReadString());
				}
				MobileSheetsPro.StorageConfig.StorageDir = this.ReadString();
				// A trailing path delimiter is trimmed by one character. For example, "dir/"
				// becomes "dir" when the delimiter is "/".
				if (MobileSheetsPro.StorageConfig.StorageDir.Length > 0)
				{
					if (MobileSheetsPro.StorageConfig.StorageDir.EndsWith(MobileSheetsPro.TabletConfig.PathDelimiter))
					{
						MobileSheetsPro.StorageConfig.StorageDir = MobileSheetsPro.StorageConfig.StorageDir.Remove(MobileSheetsPro.StorageConfig.StorageDir.Length - 1, 1);
					}
					this.Log(j.a(120209) + MobileSheetsPro.StorageConfig.StorageDir);
				}
				else
				{
					this.Log(j.a(120412));
				}
				MobileSheetsPro.LibraryConfig.EnableSortIgnore = this.ReadBool();
				MobileSheetsPro.LibraryConfig.NormalizeCharacters = this.ReadBool();
				MobileSheetsPro.LibraryConfig.UseAggressiveCropping = this.ReadBool();
				MobileSheetsPro.LibraryConfig.ShowSimpleSongTitles = this.ReadBool();
				MobileSheetsPro.LibraryConfig.ShowSongCount = this.ReadBool();
				MobileSheetsPro.StorageConfig.CreateSubdirectories = this.ReadBool();
				// This value is read and thrown away, but the read is still needed to keep the
				// stream aligned.
				this.ReadBool();
				MobileSheetsPro.StorageConfig.ManageFiles = this.ReadBool();
				MobileSheetsPro.TextConfig.WrapText = this.ReadBool();
				MobileSheetsPro.TextConfig.UseMultipleColumns = this.ReadBool();
				MobileSheetsPro.TextConfig.PlaceChordsAbove = this.ReadBool();
				MobileSheetsPro.TextConfig.UseFieldsForSongs = this.ReadBool();
				MobileSheetsPro.TextConfig.ModulateCapoDown = this.ReadBool();
				MobileSheetsPro.TextConfig.UseOutputDirectives = this.ReadBool();
				MobileSheetsPro.TextConfig.KeyDetection = this.ReadInt();
				MobileSheetsPro.TextConfig.AutoSizeFont = this.ReadBool();
				MobileSheetsPro.TextConfig.MaxAutoFontSize = this.ReadInt();
				MobileSheetsPro.TextConfig.Encoding = this.ReadInt();
				MobileSheetsPro.TextConfig.FontFamily = this.ReadInt();
				MobileSheetsPro.TextConfig.TitleSize = this.ReadInt();
				MobileSheetsPro.TextConfig.MetaSize = this.ReadInt();
				MobileSheetsPro.TextConfig.LyricsSize = this.ReadInt();
				MobileSheetsPro.TextConfig.ChordsSize = this.ReadInt();
				MobileSheetsPro.TextConfig.TabSize = this.ReadInt();
				MobileSheetsPro.TextConfig.ChorusSize = this.ReadInt();
				MobileSheetsPro.TextConfig.ChordHighlight = this.ReadInt();
				MobileSheetsPro.TextConfig.ChordColor = this.ReadInt();
				MobileSheetsPro.TextConfig.ChordStyle = this.ReadInt();
				MobileSheetsPro.TextConfig.ShowTitle = this.ReadBool();
				MobileSheetsPro.TextConfig.ShowMeta = this.ReadBool();
				MobileSheetsPro.TextConfig.ShowChords = this.ReadBool();
				MobileSheetsPro.TextConfig.ShowLyrics = this.ReadBool();
				MobileSheetsPro.TextConfig.LineSpacing = (float)this.ReadDouble();
				MobileSheetsPro.MidiConfig.SupportMultipleMidiChannels = this.ReadBool();
				MobileSheetsPro.MidiConfig.MidiDeviceType = this.ReadInt();
				MobileSheetsPro.MidiConfig.MidiReceiveChannel = this.ReadInt();
				MobileSheetsPro.TextConfig.HideChordBrackets = this.ReadBool();
				MobileSheetsPro.TextConfig.Rtl = this.ReadBool();
				MobileSheetsPro.TextConfig.SourceChordLocale = this.ReadInt();
				MobileSheetsPro.TextConfig.DisplayChordLocale = this.ReadInt();
				// The 20708 and 30208 fields are also read when _skipVersionChecks is set. The
				// 30900 block depends on the version alone.
				if (SocketConnector._ver >= 20708 || this._skipVersionChecks)
				{
					MobileSheetsPro.LibraryConfig.AssociateAudioAutomatically = this.ReadBool();
					MobileSheetsPro.LibraryConfig.UseAudioForFields = this.ReadBool();
					MobileSheetsPro.LibraryConfig.ImportPdfBookmarks = this.ReadBool();
				}
				if (SocketConnector._ver >= 30208 || this._skipVersionChecks)
				{
					MobileSheetsPro.MidiConfig.MidiSendChannel = this.ReadInt();
				}
				if (SocketConnector._ver >= 30900)
				{
					MobileSheetsPro.LibraryConfig.ExtractPdfMetadata = this.ReadBool();
					MobileSheetsPro.TextConfig.FixedPageWidth = this.ReadInt();
					MobileSheetsPro.TextConfig.FixedPageHeight = this.ReadInt();
					MobileSheetsPro.TextConfig.AllowLowercaseChords = this.ReadBool();
				}
			}
			catch (Exception)
			{
				await this.MessageAndLog(MobileSheetsPro.StringLoader.Get(j.a(120339)), MobileSheetsPro.StringLoader.Get(j.a(120373)));
				// After a failed parse, whatever bytes are still available are drained, so that
				// stale settings data is not read as the next message.
				while (this.networkStream.DataAvailable && this.networkStream.ReadByte() >= 0)
				{
				}
			}
			// If the storage directory is still empty, whether it was sent empty or parsing failed
			// before it was set, it is requested from the tablet separately.
			if (MobileSheetsPro.StorageConfig.StorageDir.Length == 0)
			{
				this.SendStorageRequest();
			}
		}
	}
}
