/*
 * Holds one button placed on a song page: its position, zoom, size and action code, plus either a
 * list of MIDI commands or integer and file parameters. Clone copies a button onto another song,
 * copying each MIDI command when the action is MIDI. Matches compares two buttons on their shared
 * fields, then adds checks chosen by the action code. Pressed state, typeface, width and height
 * are carried on the object but are never cloned or compared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SkiaSharp;

namespace MobileSheetsPro
{
	public class SmartButton
	{
		public const int CURRENT_VERSION = 1;

		/// <summary>
		/// Action codes stored in Action. Matches checks extra parameters only for MIDI (0), jump
		/// to song (7), load file (9), open/load audio track (13) and open URL (14).
		/// </summary>
		public const int BUTTON_ACTION_MIDI = 0;
		public const int BUTTON_START_STOP_AUDIO = 1;
		public const int BUTTON_START_STOP_METRONOME = 2;
		public const int BUTTON_GO_TO_START_OF_SONG = 3;
		public const int BUTTON_GO_TO_END_OF_SONG = 4;
		public const int BUTTON_GO_TO_PREVIOUS_SONG = 5;
		public const int BUTTON_GO_TO_NEXT_SONG = 6;
		public const int BUTTON_JUMP_TO_SONG = 7;
		public const int BUTTON_RESET_NEXT_LINK_POINT = 8;
		public const int BUTTON_LOAD_FILE = 9;
		public const int BUTTON_SHOW_NOTES = 10;
		public const int BUTTON_PAUSE_RESUME_AUDIO = 11;
		public const int BUTTON_SHOW_HIDE_AUDIO_PLAYER = 12;
		public const int BUTTON_OPEN_LOAD_AUDIO_TRACK = 13;
		public const int BUTTON_OPEN_URL = 14;
		public const int BUTTON_HALF_PAGE_FORWARD = 15;
		public const int BUTTON_HALF_PAGE_BACKWARD = 16;
		public const int BUTTON_START_STOP_SCROLLING = 17;

		/// <summary>
		/// Size codes run from -2 to 4, and a new button defaults to medium (1).
		/// </summary>
		public const int BUTTON_SIZE_SMALLEST = -2;
		public const int BUTTON_SIZE_SMALLER = -1;
		public const int BUTTON_SIZE_SMALL = 0;
		public const int BUTTON_SIZE_MEDIUM = 1;
		public const int BUTTON_SIZE_LARGE = 2;
		public const int BUTTON_SIZE_LARGER = 3;
		public const int BUTTON_SIZE_LARGEST = 4;

		int _id = -1;
		string _label;
		int _page;
		int _action;
		int _value;
		int _value2;
		List<MidiCommand> _midiCmds;
		Song _owner;
		double _x;
		double _y;
		/// <summary>
		/// Zoom starts at 1, so a button built with the empty constructor is unscaled until set.
		/// </summary>
		double _zoomX = 1, _zoomY = 1;
		bool _isPressed = false;
		String _file = "";
		int _size = 1;
		int _version = CURRENT_VERSION;

		public SmartButton()
		{
		}

		public SmartButton(int id, string label, double x, double y, int page, double zoomX, double zoomY, int action, int value, int value2, 
			string file, int size, Song owner, int version)
		{
			Id = id;
			Label = label;
			X = x;
			Y = y;
			Page = page;
			ZoomX = zoomX;
			ZoomY = zoomY;
			Owner = owner;
			Action = action;
			Value = value;
			Value2 = value2;
			File = file;
			Size = size;
			// Replaces a null file argument with an empty string, so File is never left null by
			// this constructor.
			if(file == null) {
				File = "";
			}
			Version = version;
		}

		public SmartButton(int id, string label, double x, double y, int page, double zoomX, double zoomY, List<MidiCommand> midiCmds, 
			int size, Song owner, int version)
		{
			// A button built here has MIDI action 0, while Value, Value2 and File keep their
			// defaults of 0, 0 and "".
			Action = BUTTON_ACTION_MIDI;

			Label = label;
			Id = id;
			X = x;
			Y = y;
			Page = page;
			ZoomX = zoomX;
			ZoomY = zoomY;
			Owner = owner;
			MidiCmds = midiCmds;
			Size = size;
			Version = version;
		}

		public SmartButton Clone(Song newOwner)
		{
			// A MIDI action with a null list takes the second branch and keeps MidiCmds null. A
			// non-MIDI button drops any list it holds.
			if (MidiCmds != null && Action == 0) {
				var cmds = new List<MidiCommand>(MidiCmds.Count);
				foreach (var cmd in MidiCmds) {
					// Each command is cloned, so editing the copy's commands leaves this button's
					// commands unchanged.
					cmds.Add(cmd.Clone());
				}

				return new SmartButton(Id, Label, X, Y, Page, ZoomX, ZoomY, cmds, Size, newOwner, Version);
			} else {
				return new SmartButton(Id, Label, X, Y, Page, ZoomX, ZoomY, Action, Value, Value2, File, Size, newOwner, Version);
			}
		}

		public bool Matches(SmartButton other)
		{
			// Id and Page are not compared, and the coordinates and zoom values must be exactly
			// equal doubles.
			if(!(Label.Equals(other.Label) && X == other.X && Y == other.Y && ZoomX == other.ZoomX && ZoomY == other.ZoomY && 
				Action == other.Action && Size == other.Size)) {
				return false;
			}

			switch(Action) {
				case BUTTON_ACTION_MIDI: {
					int count = MidiCmds.Count;
					if(count != other.MidiCmds.Count) {
						return false;
					}

					// Commands are compared pairwise by index, so the same commands in a different
					// order do not match.
					for (int i = 0; i < count; i++) {
						if (!MidiCommand.AreEqual(MidiCmds[i], other.MidiCmds[i])) {
							return false;
						}
					}
				}
				break;
				case BUTTON_JUMP_TO_SONG:
					return Value == other.Value && Value2 == other.Value2;
				case BUTTON_LOAD_FILE:
				case BUTTON_OPEN_URL:
					// Both files are passed through CommonUtils.GetFileName before being compared,
					// rather than compared as stored.
					return CommonUtils.GetFileName(File).Equals(CommonUtils.GetFileName(other.File));
				case BUTTON_OPEN_LOAD_AUDIO_TRACK:
					return CommonUtils.GetFileName(File).Equals(CommonUtils.GetFileName(other.File)) && Value == other.Value;
			}

			// Every other action matches on the shared fields alone.
			return true;
		}

		public int Id { get => _id; set => _id = value; }
		public string Label { get => _label; set => _label = value; }
		public int Page { get => _page; set => _page = value; }
		public int Action { get => _action; set => _action = value; }
		public int Value { get => _value; set => _value = value; }
		public int Value2 { get => _value2; set => _value2 = value; }
		public List<MidiCommand> MidiCmds { get => _midiCmds; set => _midiCmds = value; }
		public Song Owner { get => _owner; set => _owner = value; }
		public double X { get => _x; set => _x = value; }
		public double Y { get => _y; set => _y = value; }
		public double ZoomX { get => _zoomX; set => _zoomX = value; }
		public double ZoomY { get => _zoomY; set => _zoomY = value; }
		public bool IsPressed { get => _isPressed; set => _isPressed = value; }
		public string File { get => _file; set => _file = value; }
		public int Size { get => _size; set => _size = value; }
		public int Version { get => _version; set => _version = value; }

		/// <summary>
		/// Typeface, Width and Height are set by no constructor and keep their defaults of null, 0
		/// and 0 until assigned.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SKTypeface _typeface;
		public SKTypeface Typeface { get => _typeface; set => _typeface = value; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double _width = 0;
		public double Width { get => _width; set => _width = value; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double _height = 0;
		public double Height { get => _height; set => _height = value; }
	}
}
