/*
 * Handles the view's small events: the news dialog, whether left Ctrl is held, the network-change
 * prompt and its restart, and the changelog popup. Each dialog is shown on the PrimaryWindow held
 * in ParentWindow and is skipped when that window is gone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;
using Key = Avalonia.Input.Key;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        /// <summary>
        /// True from a left Ctrl press until its release. The right Ctrl key does not change it.
        /// </summary>
        private bool ctrlKeyActive;

        private void OpenNews(object sender, PointerPressedEventArgs args)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var popup = new UpdateDialog();
            // Not awaited: the dialog runs on its own and the handler returns at once.
            _ = popup.ShowDialog(owner);
        }

        private void OnKeyDown(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
                ctrlKeyActive = true;
        }

        private void OnKeyUp(object? sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
                ctrlKeyActive = false;
        }

        private async void OnNetworkSettingsChanged()
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            var dialog = MessageBoxEx.Create(StringLoader.Get(Strings.S_NETWORK_CHANGE), StringLoader.Get(Strings.S_NETWORK_CHANGE_HINT))
                .SetPositiveButton(StringLoader.Get(Strings.RESTART), () => OnRestartDialogSelected())
                .SetNegativeButton(StringLoader.Get(Strings.CLOSE), null);
            await dialog.ShowDialog(owner);
        }

        /// <summary>Restarts the program so the changed network settings take effect.</summary>
        private Task OnRestartDialogSelected()
        {
            // Starts a new copy of this program with the same arguments before shutting down.
            // GetCommandLineArgs()[0] is the program itself, so it is skipped. Without a known
            // process path the program only shuts down.
            if (Environment.ProcessPath != null)
                System.Diagnostics.Process.Start(Environment.ProcessPath, Environment.GetCommandLineArgs().Skip(1));
            (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown();
            return Task.CompletedTask;
        }

        private void CheckChangelogPopup()
        {
            // Check whether to display changelog popup
            PackageInfo? info = PrimaryWindow.GetInstance()?.GetPackageInfo();
            if (info != null)
            {
                string version = info.VersionName!;
                
                if (PrefsUtils.GetBoolean(PrefsUtils.PREF_KEY_CHANGELOG_PROMPT, CommonUtils.DefaultChangelogPrompt()))
                {
                    int lastSent = PrefsUtils.GetInt(PrefsUtils.PREF_KEY_CHANGELOG_VERSION, 0);

                    bool showChangelogPopup;
                    try
                    {
                        // The part of the version before its last dot is compared with the stored
                        // version: "315.4" gives 315. A version such as "3.2.15" gives "3.2",
                        // which int.Parse rejects, so the FormatException branch compares with
                        // Changelog.NUM_CHANGES instead. Either way the popup also shows while the
                        // shown flag is unset.
                        showChangelogPopup = lastSent < int.Parse(version.Substring(0, version.LastIndexOf(".")))
                                             || !PrefsUtils.GetBoolean(PrefsUtils.PREF_KEY_CHANGELOG_SHOWN);
                    }
                    catch (FormatException)
                    {
                        showChangelogPopup = lastSent < Changelog.NUM_CHANGES
                                             || !PrefsUtils.GetBoolean(PrefsUtils.PREF_KEY_CHANGELOG_SHOWN);
                    }

                    if (showChangelogPopup)
                    {
                        if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                            return;

                        var changeLogDialog = new WhatsNewDialog();
                        _ = changeLogDialog.ShowDialog(owner);
                    }
                }
            }
        }
    }
}
