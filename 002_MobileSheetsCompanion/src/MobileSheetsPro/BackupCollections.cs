/*
 * Defines data classes for page links owned by a Song, metronome settings, MIDI command
 * definitions and music library entries, each with copy and comparison helpers. MidiCommand also
 * recognizes incoming MIDI. Callers feed each message, numeric or SysEx bytes, into an IsMatch
 * overload, which advances per-instance state in m_stage, m_index and m_completed so that
 * multi-message sequences and batches of sub-commands can be recognized one message at a time.
 * After a true result, IsCompleted tells whether the whole command has matched. ResetStage and
 * ResetIndex rewind that state, and Clone starts a copy with fresh matching state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace MobileSheetsPro
{
  /// <summary>
  /// Joins a point on StartPage to a point on EndPage, each with its own X and Y zoom, and belongs
  /// to a Song through Owner. Pages start at -1 and zooms at 1 until they are assigned.
  /// </summary>
  public class Link
  {
    /// <summary>
    /// Equals the default of m_version, so a Link built with the parameterless constructor carries
    /// this version.
    /// </summary>
    public const int CURRENT_VERSION = 1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_id = -1;
    public int Id
    {
      get { return m_id; }
      set { m_id = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_startPage = -1;
    public int StartPage
    {
      get { return m_startPage; }
      set { m_startPage = value; } 
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_endPage = -1;
    public int EndPage
    {
      get { return m_endPage; }
      set { m_endPage = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Song m_owner = null;
    public Song Owner
    {
      get { return m_owner; }
      set { m_owner = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_startX = 0;
    public double StartX
    {
      get { return m_startX; }
      set { m_startX = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_startY = 0;
    public double StartY
    {
      get { return m_startY; }
      set { m_startY = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_endX = 0;
    public double EndX
    {
      get { return m_endX; }
      set { m_endX = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_endY = 0;
    public double EndY
    {
      get { return m_endY; }
      set { m_endY = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_startZoomX = 1;
    public double StartZoomX
    {
      get { return m_startZoomX; }
      set { m_startZoomX = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_startZoomY = 1;
    public double StartZoomY
    {
      get { return m_startZoomY; }
      set { m_startZoomY = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_endZoomX = 1;
    public double EndZoomX
    {
      get { return m_endZoomX; }
      set { m_endZoomX = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double m_endZoomY = 1;
    public double EndZoomY
    {
      get { return m_endZoomY; }
      set { m_endZoomY = value; }
    }

    /// <summary>
    /// Read from DisplayConfig when each instance is created, so changing that default later does
    /// not affect existing links.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_radius = DisplayConfig.LinkRadiusDefault;
    public int Radius
    {
      get { return m_radius; }
      set { m_radius = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_version = 1;
    public int Version
    {
      get { return m_version; }
      set { m_version = value; }
    }

    public Link() { }

    public Link(int id, double startX, double startY, double endX, double endY, int startPage, int endPage, double startZoomX, double startZoomY,
                double endZoomX, double endZoomY, Song owner, int radius, int version)
    {
      Id = id;
      StartX = startX;
      StartY = startY;
      EndX = endX;
      EndY = endY;
      StartPage = startPage;
      EndPage = endPage;
      Owner = owner;
      StartZoomX = startZoomX;
      StartZoomY = startZoomY;
      EndZoomX = endZoomX;
      EndZoomY = endZoomY;
      Radius = radius;
      Version = version;
    }

    /// <summary>
    /// Copies every value, including Id, but attaches newOwner, so the copy can live in another
    /// song and still keep the same identifier.
    /// </summary>
    public Link Clone(Song newOwner)
    {
      return new Link(Id, StartX, StartY, EndX, EndY, StartPage, EndPage, StartZoomX, StartZoomY, EndZoomX, EndZoomY, newOwner, Radius, Version);
    }

    /// <summary>
    /// Doubles are compared through CommonUtils.AreEqual with an argument of 6 rather than with ==,
    /// while pages, Radius and Version must match exactly. Id and Owner are not compared, so a
    /// clone made for another song still matches its source.
    /// </summary>
    public bool Matches(Link otherLink)
    {
      return CommonUtils.AreEqual(StartX, otherLink.StartX, 6) &&
             CommonUtils.AreEqual(StartY, otherLink.StartY, 6) &&
             CommonUtils.AreEqual(EndX, otherLink.EndX, 6) &&
             CommonUtils.AreEqual(EndY, otherLink.EndY, 6) &&
             StartPage == otherLink.StartPage &&
             EndPage == otherLink.EndPage &&
             CommonUtils.AreEqual(StartZoomX, otherLink.StartZoomX, 6) && 
             CommonUtils.AreEqual(StartZoomY, otherLink.StartZoomY, 6) &&
             CommonUtils.AreEqual(EndZoomX, otherLink.EndZoomX, 6) &&
             CommonUtils.AreEqual(EndZoomY, otherLink.EndZoomY, 6) &&
             Radius == otherLink.Radius &&
             Version == otherLink.Version;
    }
  }

  /// <summary>
  /// Holds two groups of settings. The first runs from _sig1 to _accentFirst, plus the tempos, and
  /// is what Equals compares. The display group (AutoStart, CountIn, MeasureCount, AutoTurn) is
  /// what CopyDisplaySettings transfers.
  /// </summary>
  public class MetronomeSettings
  {
    protected long _id = -1;
    protected int _sig1 = 2;
    protected int _sig2 = 0;
    protected int _subDiv = 0;
    protected int _soundFx = 0;
    protected bool _accentFirst = false;

    protected bool _autoStart = false;
    protected bool _countIn = false;
    protected int _measureCount = 1;
    protected List<int> _tempos = new List<int>();
    protected bool _autoTurn = false;

    /// <summary>
    /// Only this constructor seeds Tempos. The id constructor leaves the list empty, so an object
    /// built by id has zero tempos until they are filled in.
    /// </summary>
    public MetronomeSettings()
    {
      _tempos.Add(10); //Allocation for metronome to set initial tempo
    }

    public MetronomeSettings(long id)
    {
      _id = id;
    }

    /// <summary>
    /// Built through the id constructor, so the seeded tempo is not added. The tempo list is then
    /// copied into a new list, so edits to the clone's tempos never reach the source. A null list
    /// stays null.
    /// </summary>
    public MetronomeSettings Clone()
    {
      MetronomeSettings clone = new MetronomeSettings(_id);

      clone._sig1 = _sig1;
      clone._sig2 = _sig2;
      clone._subDiv = _subDiv;
      clone._soundFx = _soundFx;
      clone._accentFirst = _accentFirst;

      // display settings
      clone._autoStart = _autoStart;
      clone._countIn = _countIn;
      clone._measureCount = _measureCount;
      clone._tempos = _tempos != null ? new List<int>(_tempos) : null;
      clone._autoTurn = _autoTurn;

      return clone;
    }

    /// <summary>
    /// Overwrites only the four display fields. Id, the beat fields and Tempos keep their current
    /// values.
    /// </summary>
    public void CopyDisplaySettings(MetronomeSettings settings)
    {
      _autoStart = settings.AutoStart;
      _countIn = settings.CountIn;
      _measureCount = settings.MeasureCount;
      _autoTurn = settings.AutoTurn;
    }

    /// <summary>
    /// Id and the display settings are ignored, so two objects that differ only in AutoStart
    /// compare equal. This is an overload taking MetronomeSettings, not an override of
    /// object.Equals, so code that calls object.Equals or GetHashCode does not use it.
    /// </summary>
    public bool Equals(MetronomeSettings settings)
    {
      if (settings == null)
        return false;

      return (_sig1 == settings.Sig1) 
          && (_sig2 == settings.Sig2)
          && (_subDiv == settings.SubDiv)
          && (_soundFx == settings.SoundFx)
          && (_accentFirst == settings.AccentFirst)
          && CommonUtils.AreEqual(_tempos, settings.Tempos);
    }

    public long Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    public int Sig1
    {
      get
      {
        return _sig1;
      }
      set
      {
        _sig1 = value;
      }
    }

    public int Sig2
    {
      get
      {
        return _sig2;
      }
      set
      {
        _sig2 = value;
      }
    }

    public int SubDiv
    {
      get
      {
        return _subDiv;
      }
      set
      {
        _subDiv = value;
      }
    }

    public int SoundFx
    {
      get
      {
        return _soundFx;
      }
      set
      {
        _soundFx = value;
      }
    }

    public bool AccentFirst
    {
      get
      {
        return _accentFirst;
      }
      set
      {
        _accentFirst = value;
      }
    }

    // display settings

    public bool AutoStart
    {
      get
      {
        return _autoStart;
      }
      set
      {
        _autoStart = value;
      }
    }

    public bool CountIn
    {
      get
      {
        return _countIn;
      }
      set
      {
        _countIn = value;
      }
    }

    public int MeasureCount
    {
      get
      {
        return _measureCount;
      }
      set
      {
        _measureCount = value;
      }
    }

    /// <summary>
    /// The setter stores the caller's list itself, so later changes the caller makes to that list
    /// show up here.
    /// </summary>
    public List<int> Tempos
    {
      get
      {
        return _tempos;
      }
      set
      {
        _tempos = value;
      }
    }

    public bool AutoTurn
    {
      get
      {
        return _autoTurn;
      }
      set
      {
        _autoTurn = value;
      }
    }
  }

  /// <summary>
  /// One MIDI command. m_type selects which fields matter: MSB, LSB and Value for patch select,
  /// controller and value for control change, Value alone for single-value types, m_sysBytes for
  /// SysEx, m_customField for KORG, and Commands for a batch. The same instance also keeps the
  /// progress of matching incoming messages against itself.
  /// </summary>
  public class MidiCommand
  {
    /// <summary>
    /// These codes are stored in m_type. The numeric IsMatch also receives the incoming message's
    /// kind as one of these codes in its type argument.
    /// </summary>
    public const int COMMAND_TYPE_PATCH_SELECT = 0;
    public const int COMMAND_TYPE_CONTROL_CHANGE = 1;
    public const int COMMAND_TYPE_PROGRAM_CHANGE = 2;
    public const int COMMAND_TYPE_SYSTEM_EXCLUSIVE = 3;
    public const int COMMAND_TYPE_KORG = 4;
    public const int COMMAND_TYPE_NOTE_OFF = 5;
    public const int COMMAND_TYPE_NOTE_ON = 6;
    public const int COMMAND_TYPE_BATCH_COMMAND = 7;
    public const int COMMAND_TYPE_PAUSE = 8;
    public const int COMMAND_TYPE_SONG_SELECT = 9;
    public const int COMMAND_TYPE_MIDI_START = 10;
    public const int COMMAND_TYPE_MIDI_CONTINUE = 11;
    public const int COMMAND_TYPE_MIDI_STOP = 12;
    public const int COMMAND_TYPE_TIMING_CLOCK_ON = 13;
    public const int COMMAND_TYPE_TIMING_CLOCK_OFF = 14;

    /// <summary>
    /// Stage 0. Multi-message types count m_stage upward from here, one step per matched message.
    /// </summary>
    private const int stage_waiting = 0;
    /// <summary>
    /// The controller number on which a patch select expects its LSB part.
    /// </summary>
    private const int CC_BANK_SELECT_LSB = 32;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_label = "";
    public string Label
    {
      get { return m_label; }
      set { m_label = value; }
    }

    private int m_id = -1;

    private int m_type = 0;

    private int m_cable = 0;

    private int m_channel = 0;

    private int m_msb = 0;

    private int m_lsb = 0;

    private int m_val = 0;

    /// <summary>
    /// The SysEx payload. It stays null for commands built with the general or batch constructors
    /// unless SysBytes or Set supplies one.
    /// </summary>
    private byte[] m_sysBytes = null;

    private bool m_sendOnLoad = true;

    private bool m_loadOnRecv = false;

    /// <summary>
    /// A KORG command matches its hundreds and its remainder as two separate values; for example,
    /// 1234 is matched as 12 and 34. PAUSE commands compare this field in AreEqual.
    /// </summary>
    private int m_customField = 0;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool m_sendMsb = true;
    public bool SendMsb
    {
      get { return m_sendMsb; }
      set { m_sendMsb = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool m_sendLsb = true;
    public bool SendLsb
    {
      get { return m_sendLsb; }
      set { m_sendLsb = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool m_sendValue = true;
    public bool SendValue
    {
      get { return m_sendValue; }
      set { m_sendValue = value; }
    }

    /// <summary>
    /// The sub-commands of a batch. The batch constructor and the Type setter make sure a batch has
    /// a non-null list; other types leave it null unless it is assigned.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private List<MidiCommand> m_commands = null;
    public List<MidiCommand> Commands
    {
      get { return m_commands; }
      set { m_commands = value; }
    }

    /// <summary>
    /// An empty port, on this command or on the incoming message, turns off the port check in both
    /// IsMatch overloads.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_inputPort = "";
    public string InputPort
    {
      get { return m_inputPort; }
      set { m_inputPort = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_outputPort = "";
    public string OutputPort
    {
      get { return m_outputPort; }
      set { m_outputPort = value; }
    }

    // Genos
    public static byte[] GenosRequestRegistration = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x26, 0x03, 0x01, 0x00, 0xF7 };
    /// <summary>
    /// GenosRegistrationResponse is the prefix that SysExIsEqual tests with BeginsWith on both the
    /// stored and the incoming bytes.
    /// </summary>
    public static byte[] GenosSendRegistrationStart = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x26, 0x03, 0x00 };
    public static byte[] GenosRegistrationResponse = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x26, 0x03 };
    public static byte[] GenosRequestButton = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x25, 0x00, 0x00, 0x01, 0xF7 };
    public static byte[] GenosButtonResponse = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x25, 0x00, 0x01, 0x01, 0x00, 0x01 };
    public static byte[] GenosSendButtonMessage = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x25, 0x11, 0x00, 0x02, 0x00, 0x01, 0xF7 };
    public static byte[] GenosSendButtonMessageStart = { 0xF0, 0x43, 0x73, 0x01, 0x52, 0x25, 0x11, 0x00, 0x02, 0x00 };
    // Genos

    public MidiCommand(string label, int id, int commandType, int cable, int channel, int msb, int lsb, int value, int custom,
                              bool sendOnLoad, bool loadOnRecv, bool sendMsb, bool sendLsb, bool sendValue, string inputPort, string outputPort)
    {
      // Stores every value as given without computing a SysEx hash; SysExIsEqual computes that
      // hash lazily on its first comparison.
      Label = label;
      m_id = id;
      m_type = commandType;
      m_cable = cable;
      m_channel = channel;
      m_msb = msb;
      m_lsb = lsb;
      m_val = value;
      m_customField = custom;
      m_sendOnLoad = sendOnLoad;
      m_loadOnRecv = loadOnRecv;
      SendMsb = sendMsb;
      SendLsb = sendLsb;
      SendValue = sendValue;
      InputPort = inputPort;
      OutputPort = outputPort;
    }
    
    /// <summary>
    /// The hash is computed up front only when the command loads on receive. Otherwise it stays 0
    /// and is calculated on the first SysExIsEqual call.
    /// </summary>
    public MidiCommand(string label, int id, int cable, int channel, byte[] sysBytes, bool sendOnLoad, bool loadOnRecv, string inputPort, string outputPort)
    {
      Label = label;
      m_id = id;
      m_type = COMMAND_TYPE_SYSTEM_EXCLUSIVE;
      m_cable = cable;
      m_channel = channel;
      m_sysBytes = sysBytes;
      m_sendOnLoad = sendOnLoad;
      m_loadOnRecv = loadOnRecv;
      InputPort = inputPort;
      OutputPort = outputPort;

      if (m_sysBytes != null && m_loadOnRecv)
      {
        m_sysexHash = CommonUtils.HashCode(m_sysBytes);
      }
    }

    /// <summary>
    /// The cmds list is stored as given, not copied, and null becomes an empty list. When
    /// loadOnRecv is set, each SysEx sub-command gets its hash computed now rather than during
    /// matching.
    /// </summary>
    public MidiCommand(string label, int id, int cable, int channel, List<MidiCommand> cmds, bool sendOnLoad, bool loadOnRecv, string inputPort, string outputPort)
    {
      Label = label;
      m_id = id;
      m_cable = cable;
      m_channel = channel;
      Commands = cmds;
      if (Commands == null)
        Commands = new List<MidiCommand>();
      m_type = COMMAND_TYPE_BATCH_COMMAND;
      m_sendOnLoad = sendOnLoad;
      m_loadOnRecv = loadOnRecv;
      InputPort = inputPort;
      OutputPort = outputPort;

      if (m_loadOnRecv)
      {
        foreach (MidiCommand batchSubCmd in Commands)
        {
          if (batchSubCmd.IsSysEx)
            batchSubCmd.CalculateSysexHash();
        }
      }
    }

    /// <summary>
    /// Returns true when the incoming message is consumed by this command, either as one step of a
    /// sequence or as its end. Only IsCompleted tells the caller whether the whole command has
    /// matched.
    /// </summary>
    public bool IsMatch(int type, int channel, int msb, int value, string inputPort)
    {
      // The channel filter applies only to incoming types below BATCH_COMMAND. A
      // MidiConfig.MidiReceiveChannel of 16 or more turns it off, and any other value must equal
      // the message's channel.
      if ((type < MidiCommand.COMMAND_TYPE_BATCH_COMMAND) && (MidiConfig.MidiReceiveChannel < 16) &&
          (MidiConfig.MidiReceiveChannel != channel))
      {
        return false;
      }

      if ((inputPort.Length > 0) && (InputPort.Length > 0) && (!InputPort.Equals(inputPort)))
      {
        return false;
      }

      // A batch never compares fields itself. It hands the message to the sub-command it is
      // currently waiting on.
      if (m_type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND) // batch command
      {
        return IsBatchCommandMatch(type, channel, msb, value, inputPort);
      }
      else if ((m_type == MidiCommand.COMMAND_TYPE_PATCH_SELECT || (m_type == MidiCommand.COMMAND_TYPE_KORG)) || (m_type == type))
      {
        // PATCH_SELECT and KORG accept messages whose type differs from m_type, because they are
        // built from control change and program change messages. Every other type needs the
        // incoming type to equal m_type.
        switch (m_type)
        {
          case MidiCommand.COMMAND_TYPE_PATCH_SELECT:

            // Trace with all three Send flags set. A control change whose msb equals MSB moves to
            // stage 1 and returns true. A control change on controller 32 with value LSB moves to
            // stage 2. A program change whose value equals Value then completes the command.
            if (type == MidiCommand.COMMAND_TYPE_CONTROL_CHANGE)
            {
              // With neither MSB nor LSB sent, the patch select consists of only the program
              // change, so any control change breaks it.
              if (!SendMsb && !SendLsb)
              {
                ResetStage();
                return false;
              }

              // At stage 0 the first expected control change is the MSB part when SendMsb is set,
              // and otherwise the LSB part on controller 32.
              if (m_stage == stage_waiting)
              {
                if (SendMsb)
                {
                  if (msb == MSB)
                  {
                    m_stage++;
                    // When MSB is the only part sent, the command completes on this single
                    // message.
                    if (!SendLsb && !SendValue)
                    {
                      m_stage = stage_waiting;
                      m_completed = true;
                    }
                    return true;
                  }
                }
                else
                {
                  if ((msb == MidiCommand.CC_BANK_SELECT_LSB) && (value == LSB))
                  {
                    m_stage++;
                    if (!SendValue)
                    {
                      m_stage = stage_waiting;
                      m_completed = true;
                    }
                    return true;
                  }
                }

              }
              else if (m_stage == stage_waiting + 1)
              {
                // At stage 1 the first control change has already matched. Another control change
                // fits only if an LSB part is also expected.
                if (!SendLsb)
                {
                  ResetStage();
                  return false;
                }

                if ((msb == MidiCommand.CC_BANK_SELECT_LSB) && (value == LSB))
                {
                  m_stage++;
                  if (!SendValue)
                  {
                    m_stage = stage_waiting;
                    m_completed = true;
                  }
                  return true;
                }
              }

              // A control change that does not fit the expected step resets to stage 0. It is not
              // retried as a first step.
              ResetStage(); 
              return false;
            }

            else if (type == MidiCommand.COMMAND_TYPE_PROGRAM_CHANGE)
            {
              // A program change that arrives early aborts the sequence. That happens at stage 0
              // while an MSB or LSB part is still owed, or at stage 1 while both were expected.
              // For example, with SendMsb and SendLsb set, a program change after only the MSB
              // message is rejected.
              if ((m_stage == stage_waiting && (SendMsb || SendLsb)) || ((m_stage == stage_waiting + 1) && SendMsb && SendLsb))
              {
                ResetStage();
                return false;
              }

              if (value == Value)
              {
                m_stage = stage_waiting;
                m_completed = true;
                return true;
              }

              ResetStage();
              return false;
            }

            // Any other message kind, such as a note, abandons a partly matched patch select.
            ResetStage();
            break;

          case MidiCommand.COMMAND_TYPE_KORG:
            if (type == MidiCommand.COMMAND_TYPE_CONTROL_CHANGE)
            {
              // The four control changes must arrive in this order, one stage each. With
              // m_customField 1234, stage 2 needs value 12 on controller 6 and stage 3 needs value
              // 34 on controller 38. Reaching stage 4 completes the command and rewinds it to
              // stage 0.
              if ((m_stage == stage_waiting && (msb == 99 && value == 2)) ||
                  (m_stage == stage_waiting + 1 && (msb == 98 && value == 64)) ||
                  (m_stage == stage_waiting + 2 && (msb == 6 && value == (m_customField / 100))) ||
                  (m_stage == stage_waiting + 3 && (msb == 38 && value == (m_customField % 100))))
              {
                m_stage++;
                if (m_stage == stage_waiting + 4)
                {
                  m_stage = stage_waiting;
                  m_completed = true;
                }

                return true;
              }
            }

            ResetStage();
            break;

          // Controller number and value must both match. A mismatch leaves m_stage and m_completed
          // as they were and falls through to false.
          case MidiCommand.COMMAND_TYPE_CONTROL_CHANGE:
            if ((MSB == msb) && (Value == value))
            {
              m_stage = stage_waiting;
              m_completed = true;
              return true;
            }
            break;

          // These types compare only the incoming value against Value.
          case MidiCommand.COMMAND_TYPE_PROGRAM_CHANGE:
          case MidiCommand.COMMAND_TYPE_NOTE_OFF:
          case MidiCommand.COMMAND_TYPE_NOTE_ON:
          case MidiCommand.COMMAND_TYPE_SONG_SELECT:
            //look at Value
            if (Value == value)
            {
              m_stage = stage_waiting;
              m_completed = true;
              return true;
            }
            break;

          // These types match on the message type alone, since they carry no value to check.
          case MidiCommand.COMMAND_TYPE_MIDI_START:
          case MidiCommand.COMMAND_TYPE_MIDI_CONTINUE:
          case MidiCommand.COMMAND_TYPE_MIDI_STOP:
            m_stage = stage_waiting;
            m_completed = true;
            return true;

          // Types such as PAUSE, the timing clock types and SysEx reach here when their type
          // equals the incoming one, and they never match numerically.
          default:
            ResetStage();
            return false;
        }
      }

      return false;
    }

    /// <summary>
    /// Walks the sub-commands in order using m_index. For a batch of [CC, PC], a matching CC
    /// completes the first sub-command and moves to index 1 but returns false. The matching PC then
    /// brings the index to 2, which equals Count, so the batch rewinds to 0, completes and returns
    /// true. Unlike a single command, a batch returns true only on its final message.
    /// </summary>
    public bool IsBatchCommandMatch(int type, int channel, int msb, int value, string portName)
    {
      if (Commands.Count == 0)
        return false;

      // Each sub-command applies its own channel and port filters through IsMatch.
      MidiCommand cmd = Commands[m_index];

      if (cmd.IsMatch(type, channel, msb, value, portName))
      {
        // A sub-command that consumed the message but is still mid-sequence, such as a patch
        // select at stage 1, keeps the batch on the same index.
        if (cmd.IsCompleted)
        {
          cmd.ResetStage();
          m_index++;

          if (m_index == Commands.Count)
          {
            m_index = 0;
            m_completed = true;
            return true;
          }
        }
      }
      else
      {
        // Any message the current sub-command rejects sends the batch back to its first
        // sub-command. The rejected message is not tried against that first sub-command.
        m_index = 0;
        m_completed = false;
      }

      return false;
    }

    /// <summary>
    /// Caches for the Genos comparison. They record whether m_sysBytes starts with the registration
    /// response prefix, which is checked once, and hold the characters taken from m_sysBytes, built
    /// on first use. Set clears both caches.
    /// </summary>
    private bool m_checkedIfGenosResponse = false;
    private bool m_isGenosRegResponse = false;
    private string m_genosAscii = null;
    /// <summary>
    /// The caller supplies the hash of bytes, so SysExIsEqual can reject most mismatches without
    /// comparing the arrays.
    /// </summary>
    public bool IsMatch(byte[] bytes, int hash, string inputPort)
    {
      // Only SysEx and batch commands take part in byte matching. A SysEx command with null
      // m_sysBytes is rejected here.
      if ((m_type != MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE) && (m_type != MidiCommand.COMMAND_TYPE_BATCH_COMMAND) ||
          ((m_type == MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE) && (m_sysBytes == null)))
      {
        return false;
      }

      if ((inputPort.Length > 0) && (InputPort.Length > 0) && (!InputPort.Equals(inputPort)))
      {
        return false;
      }

      if (m_type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND) // batch command
      {
        return IsBatchCommandMatch(bytes, hash, inputPort);
      }
      else if (SysExIsEqual(bytes, hash))
      {
        // A SysEx command is a single message, so one equal payload completes it.
        m_stage = stage_waiting;
        m_completed = true;
        return true;
      }

      return false;
    }

    /// <summary>
    /// The port is checked here once, and the sub-commands receive an empty port, so their own
    /// InputPort values are ignored. A sub-command that is not SysEx always returns false in the
    /// byte overload, so reaching it resets the batch to index 0.
    /// </summary>
    public bool IsBatchCommandMatch(byte[] bytes, int hash, string portName)
    {
      if (Commands.Count == 0)
        return false;

      if ((portName.Length > 0) && (InputPort.Length > 0) && (!InputPort.Equals(portName)))
        return false;

      MidiCommand cmd = Commands[m_index];

      if (cmd.IsMatch(bytes, hash, ""))
      {
        if (cmd.IsCompleted)
        {
          cmd.ResetStage();
          m_index++;

          if (m_index == Commands.Count)
          {
            m_index = 0;
            m_completed = true;
            return true;
          }
        }
      }
      else
      {
        m_index = 0;
        m_completed = false;
      }

      return false;
    }

    /// <summary>
    /// Unlike ResetStage, this also rewinds a batch to its first sub-command.
    /// </summary>
    public void ResetIndex()
    {
      m_index = 0;
      ResetStage();
    }

    /// <summary>
    /// Leaves m_index unchanged, so a batch keeps its position among its sub-commands.
    /// </summary>
    public void ResetStage()
    {
      m_stage = stage_waiting;
      m_completed = false;
    }

    /// <summary>
    /// Set to true by a full match. It stays true until ResetStage or ResetIndex clears it, or
    /// until a batch sees a mismatch.
    /// </summary>
    public bool IsCompleted
    {
      get
      {
        return m_completed;
      }
    }

    /// <summary>
    /// Copies the configuration and deep-copies the SysEx bytes, reusing their hash, along with
    /// each non-null sub-command. The matching state (m_index, m_stage, m_completed) and the Genos
    /// caches start fresh on the copy.
    /// </summary>
    public MidiCommand Clone()
    {
      MidiCommand clone = new MidiCommand(Label, m_id, m_type, m_cable, m_channel, m_msb, m_lsb, m_val, m_customField, m_sendOnLoad, m_loadOnRecv, SendMsb, SendLsb, SendValue, InputPort, OutputPort);

      if (m_sysBytes != null)
      {
        clone.m_sysBytes = new byte[m_sysBytes.Length];
        Buffer.BlockCopy(m_sysBytes, 0, clone.m_sysBytes, 0, m_sysBytes.Length);
        clone.m_sysexHash = m_sysexHash;
      }

      if (Commands != null)
      {
        clone.Commands = new List<MidiCommand>();
        foreach (MidiCommand cmd in Commands)
        {
          if (cmd != null)
          {
            MidiCommand newCmd = cmd.Clone();
            clone.Commands.Add(newCmd);
          }
        }
      }

      return clone;
    }

    /// <summary>
    /// Copies the numeric settings, flags and SysEx bytes from cmd. Label, the ports and Commands
    /// keep their current values. The hash and Genos caches are cleared only when new bytes arrive,
    /// so that matching recomputes them.
    /// </summary>
    public void Set(MidiCommand cmd)
    {
      m_id = cmd.Id;
      m_type = cmd.Type;
      m_cable = cmd.Cable;
      m_channel = cmd.Channel;
      m_msb = cmd.MSB;
      m_lsb = cmd.LSB;
      m_val = cmd.Value;
      m_customField = cmd.CustomField;
      m_sendOnLoad = cmd.SendOnLoad;
      m_loadOnRecv = cmd.LoadOnRecv;
      SendMsb = cmd.SendMsb;
      SendLsb = cmd.SendLsb;
      SendValue = cmd.SendValue;
      if (cmd.SysBytes != null)
      {
        m_sysBytes = new byte[cmd.SysBytes.Length];
        Buffer.BlockCopy(cmd.SysBytes, 0, m_sysBytes, 0, cmd.SysBytes.Length);
        m_sysexHash = 0;
        m_checkedIfGenosResponse = false;
        m_genosAscii = null;
      }
    }

    /// <summary>
    /// Prefix test. It returns false if either array is null or if cmdSysEx is shorter than the
    /// prefix. For example, {1,2,3} begins with {1,2} but not with {1,3}, and an empty prefix
    /// matches any non-null array.
    /// </summary>
    public static bool BeginsWith(byte[] cmdSysEx, byte[] sysEx)
    {
      if ((cmdSysEx == null) || (sysEx == null))
        return false;

      if (cmdSysEx.Length < sysEx.Length)
        return false;

      for (int i = 0; i < sysEx.Length; i++)
      {
        if (cmdSysEx[i] != sysEx[i])
          return false;
      }

      return true;
    }

    /// <summary>
    /// The public comparison includes SendOnLoad and LoadOnRecv.
    /// </summary>
    public static bool AreEqual(MidiCommand cmd, MidiCommand cmd2)
    {
      return AreEqual(cmd, cmd2, false);
    }

    private static bool AreEqual(MidiCommand cmd, MidiCommand cmd2, bool checkBatchSubCommands)
    {
      // Type, Channel and Label must always match. The send and load flags are compared only at
      // the top level, not for batch sub-commands.
      if ((cmd.Type != cmd2.Type) || (cmd.Channel != cmd2.Channel) || !cmd.Label.Equals(cmd2.Label) ||
          (!checkBatchSubCommands && ((cmd.SendOnLoad != cmd2.SendOnLoad) || (cmd.LoadOnRecv != cmd2.LoadOnRecv))))
      {
        return false;
      }

      switch (cmd.Type)
      {
        case COMMAND_TYPE_PATCH_SELECT:
          return ((cmd.MSB == cmd2.MSB) && (cmd.LSB == cmd2.LSB) && (cmd.Value == cmd2.Value) &&
                   (cmd.SendMsb == cmd2.SendMsb)  && (cmd.SendLsb == cmd2.SendLsb) && (cmd.SendValue == cmd2.SendValue));

        case COMMAND_TYPE_CONTROL_CHANGE:
          return ((cmd.MSB == cmd2.MSB) && (cmd.Value == cmd2.Value));

        case COMMAND_TYPE_PROGRAM_CHANGE:
          return (cmd.Value == cmd2.Value);

        case COMMAND_TYPE_SYSTEM_EXCLUSIVE:
          return (CommonUtils.AreEqual(cmd.SysBytes, cmd2.SysBytes));

        case COMMAND_TYPE_KORG:
          return (cmd.CustomField == cmd2.CustomField);

        case COMMAND_TYPE_NOTE_OFF:
          return (cmd.Value == cmd2.Value);

        case COMMAND_TYPE_NOTE_ON:
          return (cmd.Value == cmd2.Value);

        // Sub-commands are compared pairwise in order, with their send and load flags ignored. A
        // different count makes the commands unequal.
        case COMMAND_TYPE_BATCH_COMMAND:
          int count = cmd.Commands.Count;
          if (count != cmd2.Commands.Count)
            return false;
          for (int i = 0; i < count; i++)
          {
            if (!MidiCommand.AreEqual(cmd.Commands[i], cmd2.Commands[i], true))
              return false;
          }
          break;

        case COMMAND_TYPE_PAUSE:
          return (cmd.CustomField == cmd2.CustomField);

        case MidiCommand.COMMAND_TYPE_SONG_SELECT:
          return (cmd.Value == cmd2.Value);
      }

      // Types without a case, such as MIDI start, continue, stop and the timing clock types, are
      // equal once type, channel and label match.
      return true;
    }

    public int Id
    {
      get
      {
        return m_id;
      }
      set
      {
        m_id = value;
      }
    }

    /// <summary>
    /// Setting the type to batch gives the command an empty Commands list if it has none, so batch
    /// code can rely on a non-null list.
    /// </summary>
    public int Type
    {
      get
      {
        return m_type;
      }
      set
      {
        m_type = value;
        if (m_type == COMMAND_TYPE_BATCH_COMMAND)
        {
          if (Commands == null)
            Commands = new List<MidiCommand>();
        }
      }
    }

    public int Cable
    {
      get
      {
        return m_cable;
      }
      set
      {
        m_cable = value;
      }
    }

    public int Channel
    {
      get
      {
        return m_channel;
      }
      set
      {
        m_channel = value;
      }
    }

    public int MSB
    {
      get
      {
        return m_msb;
      }
      set
      {
        m_msb = value;
      }
    }

    public int LSB
    {
      get
      {
        return m_lsb;
      }
      set
      {
        m_lsb = value;
      }
    }

    public int Value
    {
      get
      {
        return m_val;
      }
      set
      {
        m_val = value;
      }
    }

    /// <summary>
    /// Clearing the hash makes SysExIsEqual recompute it from the new bytes on its next call.
    /// </summary>
    public byte[] SysBytes
    {
      get
      {
        return m_sysBytes;
      }
      set
      {
        m_sysBytes = value;
        m_sysexHash = 0;
      }
    }

    public bool SendOnLoad
    {
      get
      {
        return m_sendOnLoad;
      }
      set
      {
        m_sendOnLoad = value;
      }
    }

    public bool LoadOnRecv
    {
      get
      {
        return m_loadOnRecv;
      }
      set
      {
        m_loadOnRecv = value;
      }
    }

    public int CustomField
    {
      get
      {
        return m_customField;
      }
      set
      {
        m_customField = value;
      }
    }

    public bool IsSysEx
    {
      get
      {
        return (m_type == COMMAND_TYPE_SYSTEM_EXCLUSIVE);
      }
    }

    /// <summary>
    /// Null bytes give 0, which SysExIsEqual treats as not yet computed.
    /// </summary>
    public void CalculateSysexHash()
    {
      m_sysexHash = m_sysBytes != null ? CommonUtils.HashCode(m_sysBytes) : 0;
    }

    /// <summary>
    /// Compares stored bytes with incoming bytes whose hash the caller has already computed.
    /// </summary>
    public bool SysExIsEqual(byte[] bytes, int hash)
    {
      if (m_sysexHash == 0)
        CalculateSysexHash();

      // The prefix check on the stored bytes runs only once per content, until Set clears the
      // flag.
      if (MidiConfig.AllowGenos && !m_checkedIfGenosResponse)
      {
        m_isGenosRegResponse = BeginsWith(m_sysBytes, MidiCommand.GenosRegistrationResponse);
        m_checkedIfGenosResponse = true;
      }

      // When both the stored and the incoming bytes start with the registration response prefix,
      // they are compared by their inner bytes cast to characters and matched case-insensitively,
      // without the hash. The prefix has 7 bytes, so for a 20-byte message the bytes at indices 10
      // through 17 are compared.
      if (MidiConfig.AllowGenos && m_isGenosRegResponse && BeginsWith(bytes, MidiCommand.GenosRegistrationResponse))
      {
        if (m_genosAscii == null)
        {
          int init = m_sysBytes.Length;
          StringBuilder ascii_init = new StringBuilder(init);
          for (int i = MidiCommand.GenosRegistrationResponse.Length + 3; i < init - 2; i++)
            ascii_init.Append((char)m_sysBytes[i]);
          m_genosAscii = ascii_init.ToString();
        }

        int len = bytes.Length;
        StringBuilder ascii = new StringBuilder(len);
        for (int i = MidiCommand.GenosRegistrationResponse.Length + 3; i < len - 2; i++)
          ascii.Append((char)bytes[i]);
        
        return m_genosAscii.Equals(ascii.ToString(), StringComparison.OrdinalIgnoreCase);
      }

      // The hash check rejects most mismatches cheaply. The full byte comparison then rules out
      // two different payloads that happen to share a hash.
      return ((m_sysexHash == hash) && CommonUtils.IsEqualTo(m_sysBytes, bytes));
    }

    /// <summary>
    /// The position in Commands that a batch is waiting on. Only IsBatchCommandMatch and ResetIndex
    /// move it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_index = 0;

    /// <summary>
    /// How many messages of a multi-message command have matched so far. It returns to
    /// stage_waiting on completion or on a reset.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_stage = stage_waiting;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool m_completed = false;

    /// <summary>
    /// 0 marks the hash as not computed, so it is calculated lazily on the next comparison.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_sysexHash = 0;
  }

  /// <summary>
  /// Four string fields that EntryCategory can also address, so callers can read or write a field
  /// chosen at run time.
  /// </summary>
  public class MusicLibraryEntry
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_title;
    public string Title
    {
      get { return m_title; }
      set { m_title = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_album;
    public string Album
    {
      get { return m_album; }
      set { m_album = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_artist;
    public string Artist
    {
      get { return m_artist; }
      set { m_artist = value; }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string m_filePath;
    public string FilePath
    {
      get { return m_filePath; }
      set { m_filePath = value; }
    }

    public MusicLibraryEntry()
    {}

    public MusicLibraryEntry(string title, string album, string artist, string filePath)
    {
      Title = title;
      Album = album;
      Artist = artist;
      FilePath = filePath;
    }

    public enum EntryCategory
    {
      Title,
      Album,
      Artist,
      FilePath
    }

    /// <summary>
    /// Returns null for a value outside the four defined categories, such as (EntryCategory)7.
    /// </summary>
    public string GetCategory(EntryCategory category)
    {
      switch (category)
      {
        case EntryCategory.Title:
          return this.Title;
        case EntryCategory.Album:
          return this.Album;
        case EntryCategory.Artist:
          return this.Artist;
        case EntryCategory.FilePath:
          return this.FilePath;
      }

      return null;
    }

    /// <summary>
    /// A value outside the four defined categories changes nothing.
    /// </summary>
    public void SetCategory(EntryCategory category, string val)
    {
      switch (category)
      {
        case EntryCategory.Title:
          this.Title = val;
          break;
        case EntryCategory.Album:
          this.Album = val;
          break;
        case EntryCategory.Artist:
          this.Artist = val;
          break;
        case EntryCategory.FilePath:
          this.FilePath = val;
          break;
      }
    }
  }
}
