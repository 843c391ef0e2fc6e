/*
 * Picks a firmware file and updates the CP from it, showing progress and then a success or failure
 * dialog. OnCreate subscribes to UpdateProgress events from Globals.cpEvents and starts the file
 * choice, through the Xamarin.Essentials FilePicker when SAF import is enabled and through
 * FilePickerActivity otherwise. PerformUpdate sets the static UpdateIsLocked flag and hands the
 * first chosen file to a thread-pool worker. The worker calls Globals.CpUpdater.UpdateCPFromFile
 * and passes the outcome back to the UI thread, where the lock is released and the activity
 * finishes.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Threading;
using System.Threading.Tasks;
using System;
using AndroidX.Core.Content;
using Shared.Events;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Views
{
    [Activity(Label = "UpdaterActivity",
              ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape,
              Theme = "@style/Splash",
              Exported = false)]
    class UpdaterActivity : BaseClass.AirWareActivity
    {
        private ProgressBar _progressBar;
        private TextView _versionLabel;

        private IDisposable _progressSubscription;


        /// <summary>
        /// Static, so it spans activity instances: another UpdaterActivity cannot start an update
        /// until DoCpUpdateSuccess or DoCpUpdateFail clears it.
        /// </summary>
        static bool UpdateIsLocked { get; set;} = false;
        
        /// <summary>
        /// Together with _importStarted, lets OnResume tell the first resume apart from a later
        /// return with no import running.
        /// </summary>
        private bool _initialStartupDone = false;
        private bool _importStarted = false;

        private void OnProgressEvent(UpdateProgressEvent progressEvent)
        {
            // Progress arrives as a fraction, so 0.42 becomes 42; the bar is set through the
            // application SynchronizationContext, which runs the update on the UI thread.
            float progressPercent = 100 * progressEvent.Progress;
            Android.App.Application.SynchronizationContext.Post( _ =>
                {
                    _progressBar.Progress = (int) (progressPercent);
                },null); 
        }

        #region Activity Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without the splash, no layout is set and no subscription is made; the
            // null-conditional dispose in OnDestroy covers that case.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.UpdaterActivity);

            var archImage = FindViewById<ImageView>(Resource.Id.archImage);
            if (archImage != null)
            {
                // A Globals.ArchImage of -1 falls back to the splash drawable.
                archImage.SetImageResource((Globals.ArchImage != -1) ? Globals.ArchImage : Resource.Drawable.airwareSplash);
            }

            _versionLabel = FindViewById<TextView>(Resource.Id.cpUpdateVersionLabel);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.cpUpdateProgress);

            _progressSubscription = GetProgressObservable().Subscribe(OnProgressEvent);

            // Not awaited, so OnCreate returns while the picker is open.
            InitiateProcessAsync();
        }

        private static IObservable<UpdateProgressEvent> GetProgressObservable()
        {
            var progressObservable = Globals.cpEvents.GetEventObservable()
                .Where(evt => evt.Type == EventType.UpdateProgress)
                .Select(evt => (UpdateProgressEvent)evt.Payload);

            return progressObservable;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _progressSubscription?.Dispose();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The first resume only marks startup as done; a later resume with no import started,
            // e.g. after leaving the picker without a selection, closes the screen.
            if (_initialStartupDone && !_importStarted)
            {
                this.Finish();
            }

            _initialStartupDone = true;
        }
        #endregion

        async private Task InitiateProcessAsync()
        {
            // Only a second storage root (index 1) becomes the picker's start path; with one root
            // or none the path stays empty.
            List<string> storageDirectories = getStorageDirectories(this);
            string exampleBasePath = string.Empty;
            if (storageDirectories.Count > 1)
            {
                exampleBasePath = storageDirectories[1].ToString() + "/";
            }

            if (Globals.Features.UseSAFForImportExport) 
            {
                var result = await Xamarin.Essentials.FilePicker.PickAsync(new Xamarin.Essentials.PickOptions
                {
                    PickerTitle = $"Select SAX File"
                });
                PerformUpdateViaSAF(result);
            }
            else 
            {
                FilePickerActivity.Show(this, exampleBasePath, FilePickerActivity.Mode.SingleFile, PerformUpdate, /* showDebugFiles = */ false);
            }
        }

        private void PerformUpdateViaSAF(Xamarin.Essentials.FileResult fileResult)
        {
            var fileNames = new List<string>();
            if (AcceptedFileName(fileResult.FileName)) 
            {
                Shared.SollazaLogger.WriteLine("Accepted Filename: " + fileResult.FileName);
                fileNames.Add(fileResult.FullPath);
            }
            if (fileNames.Count() > 0) 
            {
                // A rejected name starts nothing, and the activity stays open.
                PerformUpdate(fileNames.ToArray());
            }
        }

        /// <summary>
        /// Upper-cases the name, then tests for ".SAX" anywhere in it, so "update.Sax" passes.
        /// </summary>
        protected bool AcceptedFileName(string filename)
        {
            string filenameToTest = filename.ToUpper();
            bool isAcceptedFile = (filenameToTest.Contains(".SAX"));
            return isAcceptedFile;
        }

        private void PerformUpdate(string[] selectedFileList)
        {
            // A call while the lock is held does nothing, even when it comes from another
            // instance.
            if (!UpdateIsLocked)
            {
                UpdateIsLocked = true;
                // Keeps OnResume from closing the screen while the update runs.
                _importStarted = true;

                Globals.IsUpdateStarted = true;

                _versionLabel.Text = "Updating the CP firmware...";
                _progressBar.Progress = 0;

                // The array is copied into a new list before it is handed to the worker thread.
                var localList = new List<string>();
                foreach (var file in selectedFileList)
                {
                    localList.Add( file );
                }

                ThreadPool.QueueUserWorkItem(o => PerformCPUpdateTask(localList));
            }
        }

        private void DoCpUpdateSuccess()
        {
            _progressBar.Progress = 100;

            // Holds the full bar for a second on the UI thread before the success dialog replaces
            // this screen.
            Thread.Sleep(1000);

            UpdateIsLocked = false;

            StartActivity(typeof(Dialogs.UpdateSuccessDialogActivity));
            Finish();
        }

        private void DoCpUpdateFail()
        {
            _progressBar.Progress = 100;
            
            UpdateIsLocked = false;

            StartActivity(typeof(Dialogs.UpdateFailedDialogActivity));
            Finish();
        }

        /// <summary>
        /// Runs on a thread-pool thread and sends UI work back through RunOnUiThread; only the
        /// first file in the list is used, and an empty list just finishes the activity.
        /// </summary>
        private void PerformCPUpdateTask(List<string> selectedFileList)
        {
            if (selectedFileList.Count == 0)
            {
                Finish();
            }
            else
            {
                string filePath = selectedFileList[0];
                Shared.SollazaLogger.WriteLine("Updating CP using " + filePath);
                bool success = Globals.CpUpdater.UpdateCPFromFile(filePath);

                if (success)
                {
                    // On success there is one second of waiting here and another in
                    // DoCpUpdateSuccess.
                    Thread.Sleep(1000);
                    RunOnUiThread(DoCpUpdateSuccess);
                }
                else
                {
                    RunOnUiThread(DoCpUpdateFail);
                }
            }
        }

        /// <summary>
        /// Returns the root of each external files directory by cutting its path at
        /// "/Android/data/", e.g. "/storage/emulated/0/Android/data/app/files" gives
        /// "/storage/emulated/0". Null entries, which appear for volumes that are not available,
        /// are skipped, as are paths without that segment.
        /// </summary>
        public static List<string> getStorageDirectories(Android.Content.Context pContext)
        {
            var dirs = new List<string>();
            // checking for external storage like SD cards
            var externalDirs = ContextCompat.GetExternalFilesDirs(pContext, null);
            for (var i = 0; i < externalDirs.Length; i++)
            {
                if (externalDirs[i] == null)
                    continue;
                string rawExternalStoragePath = externalDirs[i].AbsolutePath;
                var index = rawExternalStoragePath.IndexOf("/Android/data/");

                if (index < 0 || index > rawExternalStoragePath.Length)
                    continue;

                dirs.Add(rawExternalStoragePath.Substring(0, index));
            }
            return dirs.ToList<string>();
        }
    }
}
