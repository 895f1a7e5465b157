/*
 * Edits one MidiCommand in a modal Avalonia window, starting either from MidiConfig defaults or
 * from a clone of an existing command. Both full constructors set state, then run OnLoad, which
 * fills the pickers and shows the command's values before hooking the handlers that write edits
 * back into _midiCommand. Choosing a type swaps the visible layout panel and resizes the window.
 * Hex SysEx text and the txtMMC number reach the command through 500 ms delayed watchers and again
 * on OK, which hands the edited and original commands to the callback. Cleanup unhooks everything
 * OnLoad hooked.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using MobileSheetsPro;
using System.Text.RegularExpressions;

namespace MobileSheetsCompanion.Editor;

public partial class MidiCommandDialog : Window
{
    /*
     * Fields
     */

    private MidiCommand? _oldMidiCommand      = null;
    /// <summary>
    /// Working command that every handler writes into; Cleanup sets it to null, after which the
    /// null-checked handlers do nothing.
    /// </summary>
    private MidiCommand? _midiCommand;
    private Action<MidiCommand, MidiCommand?>? _commandChangedCallback;
    private bool _editMode = false;
    private bool _hasParent = false;
    private bool _allowPause = true;
    private bool _loadSeqCommands = true;
    private FilteredTextBox? _sysByte;
    private DelayedTextWatcher? _msbWatcher;
    private DelayedTextWatcher? _valueWatcher;
    /// <summary>
    /// Map a picker position to a list entry and to a command type; OnLoad fills both with 0..n-1,
    /// so position and type are equal.
    /// </summary>
    private List<int> _commandPositions = new List<int>();
    private List<int> _commandViewTypes = new List<int>();
    /// <summary>
    /// Matches any character that is not a hex digit or whitespace; OnTextChanging removes these
    /// from txtSysBytes.
    /// </summary>
    private Regex _regex = new Regex(@"[^0-9A-Fa-f\s]");
    private Action? _dialogClosed;

    public Action? DialogClosed
    {
        get => _dialogClosed;
        set => _dialogClosed = value;
    }

    /*
     * Constructors and callback methods
     */
    public MidiCommandDialog()
    {
        InitializeComponent();
    }

    public MidiCommandDialog(Action<MidiCommand, MidiCommand?> onCommandChanged,
        bool hasParent, bool allowPause, bool loadSeqCommands)
    {
        _editMode = false;
        _hasParent = false;
        _allowPause = true;
        _loadSeqCommands = true;
        _commandPositions = new List<int>();
        _commandViewTypes = new List<int>();
        _regex = new Regex("[^0-9A-Fa-f\\s]");
        InitializeComponent();

        // A new command starts as type 4 when MidiConfig.AllowKorg is set, otherwise type 0, on
        // channel MidiConfig.MidiSendChannel.
        _midiCommand = new MidiCommand("", -1, 
            (MidiConfig.AllowKorg ? 4 : 0), 0,
            MidiConfig.MidiSendChannel, 0, 0, 0, 0, 
            true, false, true, true, true,
            "", "");

        _commandChangedCallback = onCommandChanged;
        // When a parent exists, sendOnLoad and revOnRecv are hidden and their handlers are never
        // hooked.
        _hasParent = hasParent;
        _allowPause = allowPause;     
        _loadSeqCommands = loadSeqCommands;
        // Runs after InitializeComponent, because OnLoad reads and hooks the named controls.
        OnLoad();
    }

   /**
    * @param cmd The command to edit. Will clone this and update _oldMidiCommand.
    * @param onCommandChanged Called when command is updated.
    */
    public MidiCommandDialog(MidiCommand cmd, Action<MidiCommand, MidiCommand?> onCommandChanged,
        bool hasParent, bool allowPause, bool loadSeqCommands)
    {
        _editMode = false;
        _hasParent = false;
        _allowPause = true;
        _loadSeqCommands = true;
        _commandPositions = new List<int>();
        _commandViewTypes = new List<int>();
        _regex = new Regex("[^0-9A-Fa-f\\s]");
        InitializeComponent();

        _oldMidiCommand = cmd;
        // The dialog edits the clone; cmd itself is returned unmodified by this class as the
        // callback's second argument.
        _midiCommand = cmd.Clone();
        _editMode = true;

        _commandChangedCallback = onCommandChanged;
        _hasParent = hasParent;
        _allowPause = allowPause;
        _loadSeqCommands = loadSeqCommands;
        OnLoad();
    }

    private void OnWindowLoaded(object? a, RoutedEventArgs b)
    {
        // Unhooks itself so focusing and resizing happen only on the first Loaded event.
        Loaded -= OnWindowLoaded;
        btnDelete.Focus();
        AdjustDialogSize();
    }

    /*
     * Methods.
     */
    private void AdjustDialogSize()
    {
        // Measures with unbounded space so DesiredSize is the content's natural size, not one
        // limited by the current window. Example: desired 400 x 900 gives Width 430 and Height
        // 905, then capped to 800.
        panContents.Measure(new Avalonia.Size(double.PositiveInfinity, double.PositiveInfinity));

        Width = panContents.DesiredSize.Width + 30;

        Height = panContents.DesiredSize.Height + 5;

        /* Cap window at 800 */
        if (Height >= 800)
        {
            Height = 800;
        }
    }

    /// <summary>
    /// Reads p.Value rather than val and stores it in the command field tied to that spinner;
    /// valueMSB and valueMSBPC share MSB, and valueVal, valuePCVal and valueCCVal share Value.
    /// </summary>
    private void OnSpinnerChanged(UpDownTextBox p, int val)
    {
        if (p == valueMSB)
        {
            _midiCommand!.MSB = p.Value;
        }
        else if (p == valueLSB)
        {
            _midiCommand!.LSB = p.Value;
        }
        else if (p == valueVal)
        {
            _midiCommand!.Value = p.Value;
        }
        else if (p == valueMSBPC)
        {
            _midiCommand!.MSB = p.Value;
        }
        else if (p == valuePCVal || p == valueCCVal)
        {
            _midiCommand!.Value = p.Value;
        }
        else if (p == valueCustom)
        {
            _midiCommand!.CustomField = p.Value;
        }
    }

    private void TxtLabel_TextChanged(object? a, TextChangedEventArgs b)
    {
        _midiCommand!.Label = txtLabel.Text!;
    }

    /// <summary>
    /// Must follow a constructor that ran OnLoad, because it dereferences _sysByte. The sendOnLoad
    /// and revOnRecv handlers are removed only when no parent exists, matching how OnLoad added
    /// them.
    /// </summary>
    public void Cleanup()
    {
        _sysByte!.RemoveHandler();
        txtSysBytes.TextChanging -= OnTextChanging;
        chkSendMSB.IsCheckedChanged -= OnSendMSB;
        chkSendLSB.IsCheckedChanged -= OnSendLSB;
        chkSendValue.IsCheckedChanged -= OnSendValue;
        midiTypes.SelectionChanged -= OnTypeChange;
        midiChannel.SelectionChanged -= OnChannelChange;

        valueMSB.ValueChanged -= OnSpinnerChanged;
        valueLSB.ValueChanged -= OnSpinnerChanged;
        valueVal.ValueChanged -= OnSpinnerChanged;
        valueMSBPC.ValueChanged -= OnSpinnerChanged;
        valuePCVal.ValueChanged -= OnSpinnerChanged;
        valueCCVal.ValueChanged -= OnSpinnerChanged;
        valueCustom.ValueChanged -= OnSpinnerChanged;

        btnAdvanced.Click -= OnAdvancedBtn;
        txtLabel.TextChanged -= TxtLabel_TextChanged;

        if (!_hasParent)
        {
            sendOnLoad.IsCheckedChanged -= OnSendOnLoad;
            revOnRecv.IsCheckedChanged -= OnRecvOnLoad;
        }

        if (_msbWatcher != null)
        {
            _msbWatcher.Cleanup();
            _msbWatcher = null;
        }

        if (_valueWatcher != null)
        {
            _valueWatcher.Cleanup();
            _valueWatcher = null;
        }

        _midiCommand = null;
        _oldMidiCommand = null;
        _commandChangedCallback = null;
    }

    private async void OnAdvancedBtn(object? a, RoutedEventArgs b)
    {
        // The batch dialog works on the same _midiCommand instance, and its result is merged back
        // through AdvancedDialogCallback.
        BatchMidiCommandDialog batchMidiCommandDialog = new BatchMidiCommandDialog(
            _midiCommand!, AdvancedDialogCallback);

        await batchMidiCommandDialog.ShowDialog(this);
    }

    private void OnSysByte(string text)
    {
        if (_midiCommand != null)
        {
            // Replaces SysBytes with the bytes parsed from the hex text.
            _midiCommand!.SysBytes = MidiFormatter.ParseHexBinary(text);
        }
    }

    private void OnCustom(string text)
    {
        if (_midiCommand != null)
        {
            // The text is read as a decimal number scaled by 1000 and truncated; "2.3456" becomes
            // 2345 and "0.0005" becomes 0. Text that fails to parse stores 0.
            if (CommonUtils.CvTryParseDouble(text, out double tempo))
            {
                _midiCommand!.CustomField = (int) (tempo * 1000.0);
            }
            else
            {
                _midiCommand!.CustomField = 0;
            }
        }
    }

    private void OnChannelChange(object? a, SelectionChangedEventArgs b)
    {
        if (_midiCommand != null)
        {
            // The picker index is the zero-based channel: index 0 shows "1", index 15 shows "16".
            if (midiChannel.SelectedIndex != _midiCommand!.Channel)
            {
                _midiCommand!.Channel = midiChannel.SelectedIndex;
            }
        }
    }

    private void OnTypeChange(object? a, SelectionChangedEventArgs b)
    {
        // Maps the picker position to a command type; with the identity lists these are the same
        // number.
        SwitchView(GetMidiCmd(midiTypes.SelectedIndex));
    }

    private int GetLabelResId(int position)
    {
        return _commandPositions[position];
    }

    public int GetMidiCmd(int spinnerPos)
    {
        return _commandViewTypes[spinnerPos];
    }

    private void OnSendMSB(object? a, RoutedEventArgs b)
    {
        if (_midiCommand != null)
        {
            _midiCommand!.SendMsb = chkSendMSB.IsChecked == true;
        }
    }

    private void OnSendLSB(object? a, RoutedEventArgs b)
    {
        if (_midiCommand != null)
        {
            _midiCommand!.SendLsb = chkSendLSB.IsChecked == true;
        }
    }

    private void OnSendValue(object? a, RoutedEventArgs b)
    {
        if (_midiCommand != null)
        {
            _midiCommand!.SendValue = chkSendValue.IsChecked == true;
        }
    }

    private void OnSendOnLoad(object? a, RoutedEventArgs b)
    {
        if (_midiCommand != null)
        {
            _midiCommand!.SendOnLoad = sendOnLoad.IsChecked.GetValueOrDefault();
        }
    }

    private void OnRecvOnLoad(object? a, RoutedEventArgs b)
    {
        if (_midiCommand != null)
        {
            _midiCommand!.LoadOnRecv = revOnRecv.IsChecked.GetValueOrDefault();
        }
    }

    private void SwitchView(int viewType)
    {    
        // Only type 7 shows the Advanced button; every other type hides it first.
        if (viewType != 7)
        {
            btnAdvanced.IsVisible = false;
        }

        switch(viewType)
        {
            // Each case shows at most one layout panel and hides the others; type 7 and types 10
            // to 14 show none.
            case 0:
                layoutValues.IsVisible = false;
                layoutNote.IsVisible = true;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled = true;
                break;
            case 1:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = true;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled = true;
                break;
            case 2:
            case 5:
            case 6:
            // Types 2, 5, 6 and 9 share layoutClick; type 9 also disables revOnRecv and unchecks
            // it, which, once handlers are hooked and there is no parent, clears LoadOnRecv
            // through OnRecvOnLoad.
            case 9:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = true;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled = viewType != 9;
                if (viewType == 9)
                {
                    revOnRecv.IsChecked = false;
                }
                break;
            case 3:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = true;
                layoutCustom.IsVisible = false;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled =  true;
                break;
            case 4:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = true;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled = true;
                break;
            case 7:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                layoutKorg.IsVisible = false;
                btnAdvanced.IsVisible = true;
                revOnRecv.IsEnabled = true;
                break;
            case 8:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                // Type 8 shows layoutKorg and always clears the receive checkbox.
                layoutKorg.IsVisible = true;
                revOnRecv.IsEnabled = false;
                revOnRecv.IsChecked = false;
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                layoutNote.IsVisible = false;
                layoutValues.IsVisible = false;
                layoutClick.IsVisible = false;
                layoutSystem.IsVisible = false;
                layoutCustom.IsVisible = false;
                layoutKorg.IsVisible = false;
                revOnRecv.IsEnabled = false;
                revOnRecv.IsChecked = false;
                break;
        }

        // The type is stored before UpdateDataValues so that method fills the controls belonging
        // to the new type.
        if (_midiCommand != null)
        {
            _midiCommand!.Type = viewType;
            UpdateDataValues();
        }
        AdjustDialogSize();
        // Sizes the window now and again 50 ms later, so sizes that only settle after the
        // visibility changes are laid out are also applied.
        CommonUtils.RunOnUiAfterDelay(50, AdjustDialogSize);
        sendOnLoad.Focus();
    }

    public void OnTextChanging(object? sender, TextChangingEventArgs args)
    {
        string origText = txtSysBytes.Text!;
        // Removes non-hex, non-whitespace characters, then upper-cases; "f0 zz 7" becomes "F0  7".
        string text = _regex.Replace(origText, "");

        // Only reset if text changed.
        if (!text.Equals(origText))
        {
            // The caret position is saved before the text is replaced and restored afterwards, so
            // the caret stays put when characters are removed.
            int pos = txtSysBytes.SelectionStart;
            txtSysBytes.Text = text.ToUpper();
            txtSysBytes.SelectionStart = pos;
        }
        else
        {
            txtSysBytes.Text = text.ToUpper();
        }
    }

    /// <summary>
    /// Copies the command's fields into the controls of its current type, then the channel, and the
    /// two load flags only when no parent exists.
    /// </summary>
    private void UpdateDataValues()
    {
        if (_midiCommand == null)
        {
            return;
        }
        int cmdType = _midiCommand!.Type;

        if (cmdType == 0)
        {
            valueMSB.Value = _midiCommand!.MSB;
            valueLSB.Value = _midiCommand!.LSB;
            valueVal.Value = _midiCommand!.Value;

            chkSendMSB.IsChecked = _midiCommand!.SendMsb;
            chkSendLSB.IsChecked = _midiCommand!.SendLsb;
            chkSendValue.IsChecked = _midiCommand!.SendValue;
        }
        else if (cmdType == 1)
        {
            valueMSBPC.Value = _midiCommand!.MSB;
            valuePCVal.Value = _midiCommand!.Value;
        }
        else if (cmdType == 2 || cmdType == 5 || cmdType == 6 || cmdType == 9)
        {
            valueCCVal.Value = _midiCommand!.Value;
        }
        else if (cmdType == 3)
        {
            if (_midiCommand!.SysBytes != null)
            {
                string sys = MidiFormatter.BytesToHex(_midiCommand!.SysBytes!);
                txtSysBytes.Text = sys;
            }
            else
            {
                txtSysBytes.Text = "";
            }
        }
        else if (cmdType == 4)
        {
            valueCustom.Value = _midiCommand!.CustomField;
        }
        else if (cmdType == 8)
        {
            // Reverses OnCustom's scaling: CustomField 2345 shows as "2.345", with trailing zeros
            // dropped by the format.
            txtMMC.Text = (_midiCommand!.CustomField/1000.0).ToString("0.##########");
        }

        midiChannel.SelectedIndex = _midiCommand!.Channel;

        if (!_hasParent)
        {
            sendOnLoad.IsChecked = _midiCommand!.SendOnLoad;
            revOnRecv.IsChecked = _midiCommand!.LoadOnRecv;
        }
    }

    /// <summary>
    /// For types 3 and 8 the current text is parsed again before the callback, rather than relying
    /// on the delayed watchers having fired. The window closes with true whether or not a callback
    /// is set.
    /// </summary>
    private void OnOk(object? a, RoutedEventArgs b)
    {
        if (_commandChangedCallback != null)
        {
            if (_midiCommand!.Type == 3)
            {
                OnSysByte(txtSysBytes.Text!);
            }
            else if (_midiCommand!.Type == 8)
            {
                // The text goes through a string replacement before parsing, the same as in
                // OnMmcDelayed.
                OnCustom(txtMMC.Text!.Replace("<unreadable-from>", "<unreadable-to>"));
            }
            _commandChangedCallback(_midiCommand!, _oldMidiCommand);
        }
        Close(true);
    }

    private void OnCancel(object? a, RoutedEventArgs b)
    {
        Close(false);
    }

    private void OnChange(object? a, PointerWheelEventArgs b)
    {
        try
        {
            UpDownTextBox? src = a as UpDownTextBox;
            // Wheel up steps +1; a zero or downward delta steps -1. A sender that is not an
            // UpDownTextBox becomes null, and the exception this causes in UpdateValue is
            // swallowed here.
            UpdateValue(src!, b.Delta.Y > 0 ? 1 : -1);
        }
        catch (Exception)
        {
        }
    }

    private void UpdateValue(UpDownTextBox pickerFrom, int ud)
    {
        // Steps the command field tied to the picker and clamps it; MIDI fields stay in 0..127 and
        // CustomField in 0..9999. Example: MSB 127 plus 1 gives 128, clamped back to 127.
        int newV = pickerFrom.Value;

        if (pickerFrom == valueMSB)
        {
            _midiCommand!.MSB += ud;
            _midiCommand!.MSB = Math.Max(0, Math.Min(_midiCommand!.MSB, 127));
            newV = _midiCommand!.MSB;
        }
        else if (pickerFrom == valueLSB)
        {
            _midiCommand!.LSB += ud;
            _midiCommand!.LSB = Math.Max(0, Math.Min(_midiCommand!.LSB, 127));
            newV = _midiCommand!.LSB;
        }
        else if (pickerFrom == valueVal)
        {
            _midiCommand!.Value += ud;
            _midiCommand!.Value = Math.Max(0, Math.Min(_midiCommand!.Value, 127));
            newV = _midiCommand!.Value;
        }
        else if (pickerFrom == valueMSBPC)
        {
            _midiCommand!.MSB += ud;
            _midiCommand!.MSB = Math.Max(0, Math.Min(_midiCommand!.MSB, 127));
            newV = _midiCommand!.MSB;
        }
        else if (pickerFrom == valuePCVal || pickerFrom == valueCCVal)
        {
            _midiCommand!.Value += ud;
            _midiCommand!.Value = Math.Max(0, Math.Min(_midiCommand!.Value, 127));
            newV = _midiCommand!.Value;
        }
        else if (pickerFrom == valueCustom)
        {
            _midiCommand!.CustomField += ud;
            _midiCommand!.CustomField = Math.Max(0, Math.Min(_midiCommand!.CustomField, 9999));
            newV = _midiCommand!.CustomField;
        }

        if (pickerFrom != null)
        {
            // Writes the clamped value back so the picker shows the limit instead of the
            // out-of-range step.
            pickerFrom.Value = newV;
        }
    }

    /// <summary>
    /// Called by the delayed watcher on txtSysBytes.
    /// </summary>
    private void OnSysBytesDelayed()
    {
        OnSysByte(txtSysBytes.Text!);
    }

    private void OnMmcDelayed()
    {
        // Called by the delayed watcher on txtMMC.
        OnCustom(txtMMC.Text!.Replace("<unreadable-from>", "<unreadable-to>"));
    }

    /// <summary>
    /// Takes the sub-commands, load flags and label from the batch dialog's result and mirrors them
    /// in the controls; the second argument is ignored.
    /// </summary>
    private void AdvancedDialogCallback(MidiCommand a, MidiCommand? b)
    {
        // The list is cleared first, so the batch result replaces the sub-commands rather than
        // adding to them.
        _midiCommand!.Commands.Clear();
        _midiCommand!.Commands.AddRange(a.Commands);
        _midiCommand!.SendOnLoad = a.SendOnLoad;
        _midiCommand!.LoadOnRecv = a.LoadOnRecv;
        sendOnLoad.IsChecked = a.SendOnLoad;
        revOnRecv.IsChecked = a.LoadOnRecv;
        _midiCommand.Label = a.Label;
        txtLabel.Text = _midiCommand.Label;
    }

    /// <summary>
    /// Fills the type and channel pickers, shows the command's values and hooks the handlers
    /// Cleanup unhooks.
    /// </summary>
    private void OnLoad()
    {
        // A missing "midi_actions" list becomes empty, which leaves the type picker with nothing
        // selected.
        List<string> types = StringLoader.GetList("midi_actions") ?? new List<string>();
        for (int i = 0; i < types.Count; i++)
        {
            _commandPositions.Add(i);
            _commandViewTypes.Add(i);
        }
        midiTypes.ItemsSource = CommonUtils.GetTextBlockList(types);
        var channels = new List<string>();
        for (int i = 1; i <= 16; i++)
            channels.Add(i.ToString());
        midiChannel.ItemsSource = CommonUtils.GetTextBlockList(channels);

        txtLabel.Text = _midiCommand!.Label;
        // A type not in the list gives position -1; the picker then selects entry 0, and the view
        // falls back to the first listed type, or 0 when the list is empty.
        int position = _commandViewTypes.IndexOf(_midiCommand!.Type);
        midiTypes.SelectedIndex = position >= 0 ? position : (types.Count > 0 ? 0 : -1);
        // This runs before any handler is hooked, so filling the controls here does not write back
        // into the command.
        SwitchView(position >= 0 ? _midiCommand!.Type : GetMidiCmdOrFirst());
        sendOnLoad.IsVisible = !_hasParent;
        revOnRecv.IsVisible = !_hasParent;

        _sysByte = new FilteredTextBox(txtSysBytes);
        txtSysBytes.TextChanging += OnTextChanging;
        chkSendMSB.IsCheckedChanged += OnSendMSB;
        chkSendLSB.IsCheckedChanged += OnSendLSB;
        chkSendValue.IsCheckedChanged += OnSendValue;
        midiTypes.SelectionChanged += OnTypeChange;
        midiChannel.SelectionChanged += OnChannelChange;
        valueMSB.ValueChanged += OnSpinnerChanged;
        valueLSB.ValueChanged += OnSpinnerChanged;
        valueVal.ValueChanged += OnSpinnerChanged;
        valueMSBPC.ValueChanged += OnSpinnerChanged;
        valuePCVal.ValueChanged += OnSpinnerChanged;
        valueCCVal.ValueChanged += OnSpinnerChanged;
        valueCustom.ValueChanged += OnSpinnerChanged;
        btnAdvanced.Click += OnAdvancedBtn;
        txtLabel.TextChanged += TxtLabel_TextChanged;
        if (!_hasParent)
        {
            sendOnLoad.IsCheckedChanged += OnSendOnLoad;
            revOnRecv.IsCheckedChanged += OnRecvOnLoad;
        }
        // Each watcher calls its method 500 ms after the text changes; both are released in
        // Cleanup.
        _msbWatcher = new DelayedTextWatcher(txtSysBytes, 500, OnSysBytesDelayed);
        _valueWatcher = new DelayedTextWatcher(txtMMC, 500, OnMmcDelayed);
    }

    /// <summary>
    /// Returns the first listed type, or 0 when no types loaded.
    /// </summary>
    private int GetMidiCmdOrFirst() => _commandViewTypes.Count > 0 ? _commandViewTypes[0] : 0;
}
