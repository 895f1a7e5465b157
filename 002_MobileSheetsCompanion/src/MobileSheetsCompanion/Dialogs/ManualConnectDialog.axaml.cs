/*
 * Collects an IPv4 address from four octet boxes and hands it to a caller-supplied callback. On
 * load the boxes are filled from saved preferences, falling back to the current address and then
 * to 192.168.1.0. Each edit clamps numeric input to 0–255 and enables OK only when all four boxes
 * are filled. OK validates the joined address, calls the callback, saves the octets to the
 * preferences file and closes with true. Cancel closes with false.
 */
using System;
using System.Net;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Material.Icons;
using Material.Icons.Avalonia;
using MobileSheetsCompanion.Lang;
using MobileSheetsPro;
using Utility;

namespace MobileSheetsCompanion.Dialogs;

public partial class ManualConnectDialog : Window
{
    private Action<String> onIpEntered;
    private String currentAddress;
    private bool zeroLastOcet;
    private String preferencesFile;

    public ManualConnectDialog()
    {
    }

    /// <summary>
    /// zeroLastOcet replaces the last piece of curAddress with "0" before the boxes are seeded.
    /// prefsFile is read on load and written on OK.
    /// </summary>
    public ManualConnectDialog(Action<String> onIpEntered,  string curAddress, bool zeroLastOcet, string prefsFile)
    {
        InitializeComponent();
        Icon = CommonUtils.GetIcon(MaterialIconKind.AccessPoint);

        this.onIpEntered = onIpEntered;
        currentAddress = curAddress;
        this.zeroLastOcet = zeroLastOcet;
        preferencesFile = prefsFile;

        //Set any text		
        Title= StringLoader.Get("HEADER_MANUAL_CONNECT");

        // Stays disabled until a text change sees all four boxes non-empty.
        okButton.IsEnabled = false;
        this.Loaded += OnWindowLoaded;
    }

    private async void OnOkClick(object? sender, RoutedEventArgs e)
    {
        String newAddress = String.Join(".", [ipBox1.Text, ipBox2.Text, ipBox3.Text, ipBox4.Text]);
        IPAddress parsedAddress;

        // If parsing fails, a message is shown and the dialog stays open so the user can correct
        // the boxes.
        if (!IPAddress.TryParse(newAddress, out parsedAddress))
        {
            await CommonUtils.ShowDialog((Window)this, StringLoader.Get("MSG_INVALID_IP_ADDRESS"));
            return;
        }
        else
        {
            // The callback runs before saving, so it still receives the address when the
            // preferences file cannot be opened.
            onIpEntered(newAddress);

            PreferenceDocument doc = new PreferenceDocument(preferencesFile);
            // The octets are saved only when the document opens; the dialog closes either way.
            if (doc.Open(true))
            {
                doc.PutValue<String>(Preferences.Keys.MANUAL_CONNECT_OCTET1, ipBox1.Text);
                doc.PutValue<String>(Preferences.Keys.MANUAL_CONNECT_OCTET2, ipBox2.Text);
                doc.PutValue<String>(Preferences.Keys.MANUAL_CONNECT_OCTET3, ipBox3.Text);
                doc.PutValue<String>(Preferences.Keys.MANUAL_CONNECT_OCTET4, ipBox4.Text);
                doc.Commit();
            }

            Close(true);
        }
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        this.Close(false);
    }

    private void OnIpBoxTextChanged(object? sender, TextChangedEventArgs e)
    {
        if (sender is TextBox textBox)
        {
            int intOctet = 0;
            // Non-numeric text leaves intOctet at 0 and is kept as typed. Only out-of-range
            // numbers are replaced: "300" becomes "255" and "-4" becomes "0". Each replacement
            // raises this handler again, and that second pass finds the value in range.
            int.TryParse(textBox.Text, out intOctet);

            if (intOctet < 0)
            {
                textBox.Text = "0";
            }
            else if (intOctet > 255)
            {
                textBox.Text = "255";
            }
        }

        okButton.IsEnabled = ipBox1.Text.Length > 0 && ipBox2.Text.Length > 0 && ipBox3.Text.Length > 0 && ipBox4.Text.Length > 0;
    }

    private void OnWindowLoaded(object? sender, RoutedEventArgs e)
    {
        // Remove this handler after it runs once
        this.Loaded -= OnWindowLoaded;

        // Focus the OK button first to deselect the textboxes
        okButton.Focus();

        String[] street = null;

        if (currentAddress != null)
        {
            try
            {
                street = currentAddress.Split([ '.' ]);

                if(zeroLastOcet)	
                	street[street.Length-1] = "0";
            }
            catch(Exception)
            {
                //ignore parsing errors
            }
        }

        // Get the preference document
        PreferenceDocument doc = new PreferenceDocument(preferencesFile);
        if (doc.Open(false))
        {
            // A saved octet wins over the matching piece of the current address. That piece, or
            // else the fixed default, is used only when the key is absent.
            ipBox1.Text = doc.GetString(Preferences.Keys.MANUAL_CONNECT_OCTET1, (street == null || street.Length == 0) ? "192" : street[0]);
            ipBox2.Text = doc.GetString(Preferences.Keys.MANUAL_CONNECT_OCTET2, (street == null || street.Length <= 1) ? "168" : street[1]);
            ipBox3.Text = doc.GetString(Preferences.Keys.MANUAL_CONNECT_OCTET3, (street == null || street.Length <= 2) ? "1" : street[2]);
            ipBox4.Text = doc.GetString(Preferences.Keys.MANUAL_CONNECT_OCTET4, (street == null || street.Length <= 3) ? "0" : street[3]);
        }
        else
        {
            // The same fallbacks apply when the preferences file cannot be opened.
            ipBox1.Text = ((street == null || street.Length == 0) ? "192" : street[0]);
            ipBox2.Text = ((street == null || street.Length <= 1) ? "168" : street[1]);
            ipBox3.Text = ((street == null || street.Length <= 2) ? "1" : street[2]);
            ipBox4.Text = ((street == null || street.Length <= 3) ? "0" : street[3]);
        }
    }
}
