/*
 * Turns MidiCommand objects into short display text built from localized strings, which the
 * constructor loads once and keeps in fields. Format and FormatTypeAndValue build on three
 * helpers. GetTypeString gives the label or the command name, GetValueString gives parameters that
 * depend on the type, and GetFlagsString gives channel and send/load tags. The channel part is
 * added only when MidiConfig.SupportMultipleMidiChannels is set. Format can also add input and
 * output port lines. BytesToHex and ParseHexBinary convert between byte arrays and space-separated
 * hex text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace MobileSheetsPro
{
	public class MidiFormatter 
	{
        /// <summary>
        /// Command names indexed by MidiCommand.Type; GetTypeString reads from it when a command
        /// has no label.
        /// </summary>
        public List<string> _commandArray = null;
        public string _patchStr = null;
        public string _numberStr = null;
        public string _valueStr = null;
        public string _sendStr = null;
        public string _loadStr = null;
        public string _channelStr = null;
        public string _buttonStr = null;
        private string _siStr;
        /// <summary>
        /// Set once in the constructor; it decides whether GetFlagsString adds the [send]/[load]
        /// tags.
        /// </summary>
        private bool _showSendRecv;
        private string _recvPrefix;
        private string _sendPrefix;

        public MidiFormatter(bool showSendRecv) 
		{
            // Every display string is looked up here once, so later calls to Format do no resource
            // lookups.
            _commandArray = StringLoader.GetList("midi_command_array");
            _patchStr = StringLoader.Get("str_patch");
            _numberStr = StringLoader.Get("str_number");
            _valueStr = StringLoader.Get("SETTINGS_MIDI_COMMAND_VALUE");
            _sendStr = StringLoader.Get("str_title_send");
            _loadStr = StringLoader.Get("str_load");
            _channelStr = StringLoader.Get("str_ch");
            _siStr = StringLoader.Get("str_si");
            _buttonStr = StringLoader.Get("str_genos_button");
            _showSendRecv = showSendRecv;
            _recvPrefix = StringLoader.Get("str_recv_colon_prefix");
            _sendPrefix = StringLoader.Get("str_send_colon_prefix");
        }

		/// <summary>
		/// Returns the first line of info
		/// as well as the second line of info
		/// </summary>
		/// <returns>The first line and the second line, if applicable</returns>
		public string Format(MidiCommand cmd)
		{
			StringBuilder sb = new ();
			// Batch commands show no value, only the type and flags. GetFlagsString output starts
			// with a space, so a batch command on channel 0 reads like "Name -  (1 ch)".
			if (cmd.Type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND)
			{
				string flagInfo = GetFlagsString(cmd);
				if (flagInfo.Length > 0)
				{
					sb.Append(GetTypeString(cmd)).Append(" - ").Append(flagInfo);
				}
				else
				{
					sb.Append(GetTypeString(cmd));
				}
			}
			else
			{
                string typeString = GetTypeString(cmd);
                string valueString = GetValueString(cmd);
                string flagInfo = GetFlagsString(cmd);
                if (valueString.Length > 0)
				{
					sb.Append(typeString).Append(" - ").Append(valueString);
				}
				else
				{
					sb.Append(typeString);
				}
				// Flags follow the value directly with no separator, because the flags string
				// starts with its own space.
				sb.Append(flagInfo);
			}
			// Each port goes on its own line after the main text, with received first and sent
			// second.
			if (cmd.InputPort.Length > 0 || cmd.OutputPort.Length > 0)
			{
				if (cmd.InputPort.Length > 0)
				{
					sb.Append(CommonUtils.LineFeedEscapeCode);
					sb.Append('[').Append(_recvPrefix).Append(' ').Append(cmd.InputPort).Append(']');
				}
				if (cmd.OutputPort.Length > 0)
				{
					sb.Append(CommonUtils.LineFeedEscapeCode);
					sb.Append('[').Append(_sendPrefix).Append(' ').Append(cmd.OutputPort).Append(']');
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Formats the type, value, and channel only.
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public string FormatTypeAndValue(MidiCommand cmd)
        {
            if (cmd.Type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND)
            {
                if (MidiConfig.SupportMultipleMidiChannels)
                {
                    // Channels are stored zero-based and shown one-based: Channel 0 appears as
                    // "1".
                    return GetTypeString(cmd ) + "\n" + _channelStr + ": " + (cmd.Channel + 1);
                }
                else
                {
                    return GetTypeString(cmd);
                }
            }
            else
            {
                string result = GetTypeString(cmd);
                string value = GetValueString(cmd);
				if (value.Length > 0)
				{
					result += " - " + value;
				}
                if (MidiConfig.SupportMultipleMidiChannels)
                {
					result += "\n" + _channelStr + ": " + (cmd.Channel + 1);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the type only without parentheses, period, or value
        /// </summary> 
        /// <returns></returns>
        public string GetTypeString(MidiCommand cmd)
        {
            // A non-empty label takes the place of the built-in command name.
            if (cmd.Label.Length > 0)
                return cmd.Label;
            else
                return _commandArray[cmd.Type];
        }

		// Returns the value only
		public string GetValueString(MidiCommand cmd)
		{
            int type = cmd.Type;
            if (type == MidiCommand.COMMAND_TYPE_PATCH_SELECT)
            {
                // Each of MSB, LSB and value shows as "-" when it is not sent, so MSB 0 and value
                // 5 with LSB off gives " (0,-,5)".
                return " (" + (cmd.SendMsb ? cmd.MSB.ToString() : "-") + "," + (cmd.SendLsb ? cmd.LSB.ToString() : "-") + "," + (cmd.SendValue ? cmd.Value.ToString() : "-") + ")";
            }
            else if (type == MidiCommand.COMMAND_TYPE_CONTROL_CHANGE)
            {
                return cmd.MSB.ToString() + ", " + _numberStr + ": " + cmd.Value.ToString() + ", " + _valueStr + ")";
            }
            else if (type == MidiCommand.COMMAND_TYPE_PROGRAM_CHANGE || type == MidiCommand.COMMAND_TYPE_NOTE_ON || type == MidiCommand.COMMAND_TYPE_NOTE_OFF)
            {
                return cmd.Value.ToString() + ", " + _valueStr + ")";
            }
            else if (type == MidiCommand.COMMAND_TYPE_PAUSE)
            {
                // The custom field holds milliseconds: 1500 becomes 1.5 followed by the unit
                // string.
                return ((float)cmd.CustomField / 1000f) + " " + _siStr;
            }
            else if (type == MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE)
            {
                byte[] bytes = cmd.SysBytes;
                if (bytes == null)
                {
                    return "";
                }
                // Genos-specific responses are decoded only when MidiConfig.AllowGenos is set;
                // otherwise every SysEx message is shown as hex.
                if (MidiConfig.AllowGenos && MidiCommand.BeginsWith(bytes, MidiCommand.GenosRegistrationResponse))
                {
                    // Return the portion of byte string after the registration response...
                    int len = bytes.Length;
                    StringBuilder sb = new StringBuilder(len);
                    // Remove beginning.
                    for (int i = MidiCommand.GenosRegistrationResponse.Length + 3; i < len - 2; ++i)
                    {
                        sb.Append((char)bytes[i]);
                    }
                    return sb.ToString();
                }
                else if (MidiConfig.AllowGenos && (MidiCommand.BeginsWith(bytes, MidiCommand.GenosButtonResponse) || MidiCommand.BeginsWith(bytes, MidiCommand.GenosSendButtonMessageStart)))
                {
                    // Return the button number
                    return string.Format(_buttonStr, CommonUtils.SafeParseInt((bytes[bytes.Length - 2]).ToString(), -1) + 1);
                }
                else
                {
                    try
                    {
                        return BytesToHex(bytes);
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }
            }
            else if (type == MidiCommand.COMMAND_TYPE_TIMING_CLOCK_ON)
            {
                return cmd.CustomField.ToString();
            }
            return "";
        }

		/// <summary>
		/// BitConverter gives "F0-7E-01", which becomes "F0 7E 01"; null returns an empty string.
		/// </summary>
		public static string BytesToHex(byte[] bytes)
		{
			if (bytes == null)
            {
				return "";
			}
			string result = "";
			try
			{
				result = BitConverter.ToString(bytes).Replace("-", " ");
			}
			catch (Exception)
			{
			}
			return result;
		}

		protected string GetFlagsString(MidiCommand cmd)
		{
			StringBuilder sb = new ();

            if (MidiConfig.SupportMultipleMidiChannels)
            {
                sb.Append(" (");
                sb.Append(cmd.Channel + 1);
                sb.Append(" ");
                sb.Append(_channelStr);
                sb.Append(")");
            }

			// With both flags set a single combined tag like " [Send/Load]" is added; with
			// neither, nothing is added.
			if (_showSendRecv)
			{
				if (cmd.SendOnLoad && cmd.LoadOnRecv)
				{
					sb.Append(" [");
					sb.Append(_sendStr);
					sb.Append("/");
					sb.Append(_loadStr);
					sb.Append("]");
				}
				else if (cmd.SendOnLoad)
				{
					sb.Append(" [");
					sb.Append(_sendStr);
					sb.Append("]");
				}
				else if (cmd.LoadOnRecv)
				{
					sb.Append(" [");
					sb.Append(_loadStr);
					sb.Append("]");
				}
			}
			return sb.ToString();
		}

		protected static string hexArray = "0123456789ABCDEF";	

		public static byte[] ParseHexBinary(string val) 
		{
			// Splits on spaces and then cuts each token into two-character pieces, so "F0 7E01"
			// becomes F0, 7E, 01; an odd-length token leaves a final one-character piece, so "ABC"
			// gives AB and C.
			string[] inData = val.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
			var individualBytes = new List<string>();
			foreach (var entry in inData)
			{
				var remainingGroup = entry;
				while (remainingGroup.Length > 2)
				{
					individualBytes.Add(remainingGroup[..2]);
					remainingGroup = remainingGroup[2..];
				}
				individualBytes.Add(remainingGroup);
			}

			// The array is sized to the number of pieces; a piece that fails to parse is skipped
			// without moving the index, so valid bytes move forward and the unused slots at the
			// end stay zero, for example "ZZ 01" gives {0x01, 0x00}.
			var result = new byte[individualBytes.Count];
			var index = 0;
			foreach (var individualByte in individualBytes)
			{
				try
				{
					var parsedValue = byte.Parse(individualByte, NumberStyles.AllowHexSpecifier);
					result[index++] = parsedValue;
				}
				catch (Exception)
				{
				}
			}

			return result;
		}
	}
}
