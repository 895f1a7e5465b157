/*
 * Shows the update offer on the UI thread and, if it is accepted, downloads and installs the
 * release. Nightly releases get their own dialog and never reach the regular one.
 */
using System;
using Avalonia.Controls;
using Avalonia.Threading;
using MobileSheetsPro;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // Callback for UpdateManager to show update notification
        private void OnUpdateAvailable(ReleaseInfo releaseInfo)
        {
            if (!ParentWindow.TryGetTarget(out PrimaryWindow? owner))
                return;
            
            // Not awaited: the caller returns while the dialogs run on the UI thread.
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                // Handle nightly releases
                if (releaseInfo.IsNightly)
                {
                    var nightlyDialog = new NightlyReleaseDialog(owner, UpdateStatus.CurrentVersion, false);
                    var nightlyResult = await nightlyDialog.ShowCustomDialog();
                    if (nightlyResult != null && nightlyResult.ShouldInstall)
                    {
                        _ = Dispatcher.UIThread.InvokeAsync(async () =>
                        {
                            // The install is queued separately. Its progress callback ignores
                            // every report, and the backup flag comes from the dialog.
                            await UpdateManager.Instance.DownloadAndInstallUpdateAsync(nightlyResult.Release, (_, __) => { }, owner, false, nightlyResult.ShouldCreateBackup);
                        });
                    }
                    // Nightly releases stop here.
                    return;
                }

                // Handle regular releases
                var updateDialog = new UpdateDialog(owner, releaseInfo, UpdateStatus.CurrentVersion);
                var updateResult = await updateDialog.ShowCustomDialog();
                
                if (updateResult != null && updateResult.ShouldInstall)
                {
                    _ = Dispatcher.UIThread.InvokeAsync(async () =>
                    {
                        await UpdateManager.Instance.DownloadAndInstallUpdateAsync(
                            updateResult.Release, 
                            (_, __) => { },
                            owner,
                            false, 
                            updateResult.CreateBackup
                        );
                    });
                }
            });
        }
    }
}
