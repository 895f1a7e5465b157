/*
 * Runs the update check, counts each completed check in the preferences, and passes any release
 * found to OnUpdateAvailable as a ReleaseInfo.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        /// <summary>Checks the update feed for a newer release and hands the result on.</summary>
        private async void CheckForUpdates()
        {
            OnUpdateCheckCompleted(await UpdateManager.Instance.CheckForUpdateAsync());
        }

        private void OnUpdateCheckCompleted(AppUpdateResult result)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;

            // The counter is raised and stored for every check while the window exists, whether or
            // not a release was found.
            int checkCounter = PrefsUtils.GetInt(PrefsUtils.PREF_KEY_APP_UPDATE_COUNTER, 0);

            PrefsUtils.PutInt(PrefsUtils.PREF_KEY_APP_UPDATE_COUNTER, ++checkCounter);

            // A null result means there is no release to offer.
            if (result != null)
            {
                var releaseInfo = new ReleaseInfo
                {
                    Version = result.Version,
                    DownloadUrl = result.DownloadUrl,
                    ReleaseNotes = result.ReleaseNotes,
                    IsNightly = result.IsNightly
                };
                
                // Use direct callback - no cross-window communication needed
                OnUpdateAvailable(releaseInfo);
            }
        }

    }
}
