/*
 * Code-behind for the player-syncing instructions view; its click handler opens the matching
 * online help page in the browser.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;

namespace MobileSheetsPro;

public partial class PlayerInstructions : UserControl
{
    public PlayerInstructions()
    {
        InitializeComponent();
    }
    
    public void LinkClicked(object sender, RoutedEventArgs e)
    {
        string uri = "https://www.sheet-docs.example/docs?page=syncingplayers";
        CustomMessageBox.OpenLinkInBrowser(uri);
    }

}
