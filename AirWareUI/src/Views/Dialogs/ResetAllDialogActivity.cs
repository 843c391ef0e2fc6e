/*
 * Confirms and performs a reset of all app data. The dialog configuration supplies a
 * long-click-enabled layout with a cancel button and a Reset All button. The Reset All button
 * shows a busy indicator and runs the cleanup on a thread-pool thread. The cleanup first updates
 * the battery alarm, then empties five storage directories and resets the app preferences. When it
 * completes, the activity finishes and the process is killed.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AirWare.Ui.Services;
using AirWare.UI.Util;
using Shared;
using Shared.StorageModels;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Label = "ResetAllDialogActivity", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ResetAllDialogActivity : DialogActivity
    {
        /// <summary>
        /// The long-press warning text goes with IsLongClickEnable; how the long press gates the
        /// action is decided by DialogActivity.
        /// </summary>
        protected override DialogConfiguration GetDialogConfiguration()
        {
            return new DialogConfiguration()
            {
                IsLongClickEnable = true,
                TitleText = Resources.GetText(Resource.String.AirWare_82797_103814),
                MessageText = Resources.GetText(Resource.String.AirWare_82797_103816),
                LongPressWarningText = Resources.GetText(Resource.String.AirWare_82797_103815),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },
                RightButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.AirWare_33151_106814), //Reset All
                    Action = () => PerformBackgroundOp()
                }
            };
        }

        /// <summary>
        /// This is async void, so the awaited work cannot report exceptions to the caller. After
        /// the await, execution continues on the calling (UI) thread, where the activity is
        /// finished.
        /// </summary>
        private async void PerformBackgroundOp()
        {
            BusyIndicator.showBusyIndicator(this, Application.Context.Resources.GetString(Resource.String.AirWare_30776_82326));
            await Task.Run(() => BackgroundOperation());
            AfterBackgroundFinished();
        }

        private void BackgroundOperation()
        {
            // Which battery-alarm mechanism is in use depends on the feature flag: the timer-based
            // manager gets SetAlarm(30) when it exists; otherwise the alarm receiver's alarm is
            // cancelled.
            if (Globals.Features.BatteryAlarmUsesTimers)
            {
                if (Globals.BattAlarmMgr != null)
                {
                    Globals.BattAlarmMgr.SetAlarm(30);
                }
            }
            else
            {
                BatteryAlarmReciever.CancelAlarm(this);
            }

            // Only the contents of these directories are removed; the directories themselves
            // remain.
            CleanDirectory(Globals.BNFDataPath);
            CleanDirectory(Globals.CacheStoragePath);
            CleanDirectory(Globals.TemplateStoragePath);
            CleanDirectory(Globals.ImageStoragePath);
            CleanDirectory(Globals.TmpStoragePath);
            SollazaLogger.WriteLine("Clearing AppPreferences");
            AppPreferences._appPrefererence.ResetPreferences();
        }

        /// <summary>
        /// Deletes the files first and then each subdirectory recursively. A failure on a single
        /// entry is logged and the loop continues with the rest. Any other failure, such as a path
        /// that does not exist, is swallowed without a log.
        /// </summary>
        private void CleanDirectory(string path)
        {
            try
            {
                var dir = new DirectoryInfo(path);
                SollazaLogger.WriteLine("Clearing Directory: " + path);
                FileInfo[] files = dir.GetFiles();
                foreach (var file in files)
                {
                    try
                    {
                        file.Delete();
                        SollazaLogger.WriteLine("  File: " + file.FullName);
                    }
                    catch (Exception ex2)
                    {
                        SollazaLogger.WriteLine("    ERROR Removing file: " + ex2.Message);
                    }

                }
                var dirList = dir.EnumerateDirectories();
                foreach (var subDir in dirList)
                {
                    try
                    {
                        subDir.Delete(true);
                        SollazaLogger.WriteLine("  Dir:  " + subDir.FullName);

                    }
                    catch (Exception ex2)
                    {
                        SollazaLogger.WriteLine("    ERROR Removing directory: " + ex2.Message);
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        protected void AfterBackgroundFinished()
        {
            Finish();
            // Killing the process keeps in-memory state from before the reset from staying in use
            // after the data is cleared.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
