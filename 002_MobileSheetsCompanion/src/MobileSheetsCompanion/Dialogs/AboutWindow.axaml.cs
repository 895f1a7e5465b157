using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using MobileSheetsPro;
using System;
using Material.Icons;
using MobileSheetsCompanion.Lang;
using Avalonia.Threading;
using Avalonia.Markup.Xaml;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            AppTitle.Text = "MobileSheets Companion v0.5.9";
            CopyrightTxt.Text = "© " + DateTime.Now.Year.ToString() + " MobileSheets, Inc.";
            this.Loaded += AboutWindow_Loaded;
        }

        private void AboutWindow_Loaded(object? sender, RoutedEventArgs e)
        {
            // Detaching first makes the focus step run only once, even if the window loads again.
            this.Loaded -= AboutWindow_Loaded;
            this.OkButton?.Focus();
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close(true);
        }
    }
}
