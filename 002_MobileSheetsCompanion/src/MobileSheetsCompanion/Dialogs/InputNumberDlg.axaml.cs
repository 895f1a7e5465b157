/*
 * Collects a whole number between a minimum and a maximum through a text box, plus and minus
 * buttons, an optional slider and digit keys typed anywhere in the window. The integer iValue is
 * the shared state: each control updates it and refreshes the others, while bSettingValue makes
 * the text box handler skip text written by code. With a mulFactor other than 1, the text shows
 * iValue times that factor with two decimals, and typed text is divided back. Listeners follow
 * changes through OnValueChanged; Select stores SelectedValue and closes with true, while Cancel
 * reports the starting value and closes with false.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Threading;
using Material.Icons;
using MobileSheetsPro;
using System;
using MobileSheetsCompanion.Lang;
using Avalonia.Media;
using Key = Avalonia.Input.Key;

namespace MobileSheetsCompanion.Dialogs;

public partial class InputNumberDlg : Window
{
    public int SelectedValue {get; private set;}
    public Action<int>? OnValueChanged{get;set;}

    private int iMinValue = 0;
    private int iMaxValue = 0;
    private int iInitialValue = 0;
    private int iValue = 0;
    private bool bShowSlider = false;
    /// <summary>
    /// True while code writes txtValue, so TxtValue_OnTextChanged returns early instead of parsing
    /// its own output.
    /// </summary>
    private bool bSettingValue = false;
    /// <summary>
    /// A value of 1 shows the raw integer; any other value shows iValue * dfMulFactor in sFormat.
    /// </summary>
    private double dfMulFactor = 1;
    private string sFormat = "{0:F2}";
    /// <summary>
    /// Slider changes call Execute on this task, which is built around SendValue.
    /// </summary>
    private DelayedTask timer;
    private FilteredTextBox txtName;

    public InputNumberDlg()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passes no slider, factor 1 and an empty label, so the box shows the plain integer.
    /// </summary>
    public InputNumberDlg(string title, int value, int minValue, int maxValue)
        : this(title, value, minValue, maxValue, false, 1, "")
    {
    }

    /// <summary>
    /// Asks for a whole number from minValue to maxValue, starting at value; the slider spans the
    /// range from zero, a mulFactor other than 1 shows value * mulFactor, and label hints the input.
    /// </summary>
    public InputNumberDlg(string title, int value, int minValue, int maxValue, bool showSlider, double mulFactor, string label)
    {
        InitializeComponent();
        Title = title;
        iMinValue = minValue;
        iMaxValue = maxValue;
        iInitialValue = iValue = value;
        bShowSlider = showSlider;
        dfMulFactor = mulFactor;

        // The slider works in offsets from the minimum: with min 5, max 20 and value 8, it spans 0
        // to 15 and sits at 3.
        slValue.IsVisible = showSlider;
        slValue.Minimum = 0;
        slValue.Maximum = maxValue - minValue;
        slValue.Value = value - minValue;
        bSettingValue = true;
        // With factor 0.5 and value 3, "{0:F2}" shows 1.50, using the culture's decimal separator.
        txtValue.Text = dfMulFactor != 1f ? string.Format(sFormat, value * dfMulFactor) : value.ToString();
        bSettingValue = false;
        txtValue.Watermark = label;

        timer = new DelayedTask(300, SendValue);
        Loaded += InputDlg_OnOpened;
    }

    private void InputDlg_OnOpened(object? sender, RoutedEventArgs e)
    {
        Loaded -= InputDlg_OnOpened;

        txtValue.Focus();
    }

    private void BtnPlus_Click(object? sender, RoutedEventArgs e)
    {
        UpdateValue(btnPlus);
    }

    private void BtnMinus_OnClick(object? sender, RoutedEventArgs e)
    {
        UpdateValue(btnMinus);
    }

    private void InputDlg_OnKeyDown(object? sender, KeyEventArgs args)
    {
        // Keys pressed while the box has focus go to it directly; only keys pressed elsewhere are
        // turned into text here.
        if (FocusManager.GetFocusedElement() == txtValue)
        {
            return;
        }

        string sText;

        if (args.Key >= Key.D0 && args.Key <= Key.D9)
        {
            // The digit comes from the key code offset, so D7 appends 7; setting Text runs
            // TxtValue_OnTextChanged, which parses and clamps the result.
            txtValue.Text = sText = txtValue.Text + ((int)args.Key - (int)Key.D0);
            txtValue.Focus();

            //Set the cursor position to last number
            txtValue.SelectionStart = txtValue.Text.Length;
        }
        else if (args.Key >= Key.NumPad0 && args.Key <= Key.NumPad9)
        {
            txtValue.Text = sText = txtValue.Text + ((int)args.Key - (int)Key.NumPad0);
            txtValue.Focus();

            //Set the cursor position to last number
            txtValue.SelectionStart = txtValue.Text.Length;
        }
        else if (args.Key == Key.Back)
        {
            // Backspace only acts when there is text to remove.
            if (txtValue.Text.Length > 0)
            {
                txtValue.Text = txtValue.Text.Substring(0, txtValue.Text.Length - 1);

                txtValue.Focus();

                //Set the cursor position to last number
                txtValue.SelectionStart = txtValue.Text.Length;
            }
        }
    }

    /// <summary>
    /// Steps iValue by one within its bounds; at a bound nothing moves, but OnValueChanged still
    /// fires with the unchanged value.
    /// </summary>
    private void UpdateValue(Button btn)
    {
        if (btn == btnMinus)
        {
            bSettingValue = true;
            if (iValue > iMinValue)
            {
                iValue--;

                if (bShowSlider)
                {
                    slValue.Value = iValue - iMinValue;
                }

                if (dfMulFactor != 1f)
                {
                    txtValue.Text = string.Format(sFormat, iValue * dfMulFactor);
                }
                else
                {
                    txtValue.Text = iValue.ToString();
                }
            }

            bSettingValue = false;
        }
        else if (btn == btnPlus)
        {
            bSettingValue = true;
            if (iValue < iMaxValue)
            {
                iValue++;

                if (dfMulFactor != 1f)
                {
                    txtValue.Text = string.Format(sFormat, iValue * dfMulFactor);
                }
                else
                {
                    txtValue.Text = iValue.ToString();
                }

                if (bShowSlider)
                {
                    slValue.Value = iValue - iMinValue;
                }
            }

            bSettingValue = false;
        }

        OnValueChanged?.Invoke(iValue);
    }

    private void SlValue_OnValueChanged(object? sender, RangeBaseValueChangedEventArgs e)
    {
        bSettingValue = true;

        // Turns the offset back into a value: offset 3 with min 5 gives 8.
        iValue = (int)slValue.Value + iMinValue;

        string text;

        if (dfMulFactor != 1f)
        {
            text = string.Format(sFormat, iValue * dfMulFactor);
        }
        else
        {
            text = iValue.ToString();
        }

        // Writing only when the text differs leaves a box that already shows this value untouched.
        if (!text.Equals(txtValue.Text))
        {
            txtValue.Text = text;
        }

        bSettingValue = false;

        timer?.Execute();
    }

    private void SendValue()
    {
        OnValueChanged?.Invoke(iValue);
    }

    private void TxtValue_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        if (bSettingValue)
        {
            return;
        }

        var iCurrentValue = 0;

        var text = txtValue.Text;

        // A lone "." is an unfinished decimal, left alone until more is typed.
        if (text.Equals("."))
        {
            return;
        }

        // Empty text, or text that fails to parse, leaves the offset at 0, so iValue becomes
        // iMinValue.
        if (text.Length > 0)
        {
            try
            {
                if (dfMulFactor != 1f)
                {
                    var value = double.Parse(text);

                    // The small addition keeps floating-point error from truncating one too low:
                    // "0.3" with factor 0.1 divides to 2.9999999999999996, and adding 0.0001 makes
                    // it 3.
                    iCurrentValue =  (int)((value / dfMulFactor) + 0.0001f);
                }
                else
                {
                    iCurrentValue = int.Parse(text);
                }

                // Out-of-range input is clamped, and the clamped integer is written back to the
                // box.
                if (iCurrentValue < iMinValue)
                {
                    iCurrentValue = iMinValue;

                    txtValue.Text = iCurrentValue.ToString();
                } 
                else if (iCurrentValue > iMaxValue)
                {
                    iCurrentValue = iMaxValue;

                    txtValue.Text = iCurrentValue.ToString();
                }

                // Turned into a slider offset; iValue is rebuilt from it below.
                iCurrentValue -= iMinValue;
            }
            catch (Exception exception)
            {
            }
        }

        // Listeners are told only when the value actually changes.
        if (iCurrentValue + iMinValue != iValue)
        {
            iValue = iCurrentValue + iMinValue;
            OnValueChanged?.Invoke(iValue);
        }

        if (bShowSlider)
        {
            slValue.Value = iCurrentValue;
        }
    }

    private void BtnSelect_OnClick(object? sender, RoutedEventArgs e)
    {
        // SelectedValue is set only on this path, so callers should read it only after a true
        // result.
        SelectedValue = iValue;

        Close(true);
    }

    private void BtnCancel_OnClick(object? sender, RoutedEventArgs e)
    {
        // Reports the starting value, so a listener that followed live changes gets it back.
        OnValueChanged?.Invoke(iInitialValue);

        Close(false);
    }
}
