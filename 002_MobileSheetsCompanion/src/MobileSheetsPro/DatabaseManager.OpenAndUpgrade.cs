/*
 * Opens the SQLite database and brings it to DB_VERSION, running creation on every open and an
 * upgrade pass first when the stored version is older. OnUpgrade runs OnCreate and then
 * DatabaseUpgrader, and wraps both in upgrade callbacks to the optional _listener. Open reports
 * exceptions in a message box, while OpenOrCreateDatabase just returns false.
 */
using Avalonia.Controls;
using MobileSheetsCompanion;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using System;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    public abstract partial class DatabaseManager
    {

        /// <summary>
        /// Progress callbacks are awaited, so a listener can hold up opening until its UI work is
        /// done.
        /// </summary>
        public interface ProgressListener
        {
            Task CreateStarted();

            Task CreateFinished(bool successful);

            Task UpgradeStarted();

            Task UpgradeFinished(bool successful);

            Task LoadingSongs();

            Task LoadingFinished();
        }

        public async Task OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            if (_listener != null)
            {
                await _listener.UpgradeStarted();
            }
            // _listener is cleared while OnCreate runs so no listener is reachable through it
            // then, and is restored afterwards for UpgradeFinished.
            ProgressListener listener = _listener;
            _listener = null;
            await OnCreate(db);
            _listener = listener;
            // If the upgrader throws, the exception is swallowed and successful stays false, so
            // the listener gets UpgradeFinished(false).
            bool successful = false;
            try
            {
                successful = DatabaseUpgrader.Upgrade(db, oldVersion, newVersion, this);
            }
            catch (Exception)
            {
            }
            if (_listener != null)
            {
                await _listener.UpgradeFinished(successful);
            }
        }

        public async Task<bool> Open()
        {
            string path = GetDatabasePath();
            // A value of 1 marks a caught exception, which is reported after the try block.
            int state = 0;
            Exception error = null;
            try
            {
                if (_db.OpenOrCreateDatabase(path, DB_VERSION))
                {
                    OriginalVersion = _db.GetVersion();
                    // A version mismatch is rejected unless AllowUpgradeOrDowngrade is set. For
                    // example, a stored version above DB_VERSION with the flag set skips the
                    // upgrade and goes straight to OnCreate.
                    if (AllowUpgradeOrDowngrade || OriginalVersion == DB_VERSION)
                    {
                        if (OriginalVersion < DB_VERSION)
                        {
                            await OnUpgrade(_db, OriginalVersion, DB_VERSION);
                            // This statement, with DB_VERSION appended, runs whatever the upgrader
                            // returned.
                            _db.ExecSQL(j.a(20039) + DB_VERSION.ToString());
                        }
                        else
                        {
                            await OnCreate(_db);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                error = ex;
                state = 1;
            }
            switch (state)
            {
                case 1:
                    await ViewUtils.GetMessageBoxStandard("", j.a(7674) + error.ToString(), ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).ShowAsync();
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This follows the same steps as Open but with a caller-supplied path. Any exception
        /// becomes a plain false with no message shown.
        /// </summary>
        public async Task<bool> OpenOrCreateDatabase(string folder)
        {
            try
            {
                if (_db.OpenOrCreateDatabase(folder, DB_VERSION))
                {
                    OriginalVersion = _db.GetVersion();
                    if (AllowUpgradeOrDowngrade || OriginalVersion == DB_VERSION)
                    {
                        if (OriginalVersion < DB_VERSION)
                        {
                            await OnUpgrade(_db, OriginalVersion, DB_VERSION);
                            _db.ExecSQL(j.a(7633) + DB_VERSION.ToString());
                        }
                        else
                        {
                            await OnCreate(_db);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }

}
