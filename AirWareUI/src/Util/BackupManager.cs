/*
 * Writes queued models as .ispm files into a Backup folder under the app data path on a background
 * thread. Callers queue model ids with QueueIdToSave, then call LaunchIdSaveProcess, which creates
 * the folder, records the queue size and starts PerformIdSave on the thread pool. PerformIdSave
 * drains the shared queue, reports percent complete through StatusCompleteChanged before each
 * model, and reports 100 at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Android.Net;
using ModelLib.GenericModel;
using Android.Provider;
using Android.Content;
using Android.Database;
using Android.OS;
using Shared;

namespace AirWare.UI.Util
{
    public class BackupManager
    {
        #region Public/Private Variables

        #region Singleton Variables
        /// <summary>
        /// Created by the static initializer; GetInstance hands out this shared instance.
        /// </summary>
        private static BackupManager _instance = new BackupManager();
        private static object syncLock = new object();
        #endregion

        /// <summary>
        /// Pending ids without duplicates; the list also serves as the lock for every access from
        /// caller threads and from the save thread.
        /// </summary>
        protected List<string> _idsToSave = new List<string>();
        /// <summary>
        /// Set by LaunchIdSaveProcess; SaveIndividualModel writes its files here.
        /// </summary>
        private string _destPath = string.Empty;
        /// <summary>
        /// Queue size captured at launch and used as the base for percentages; it is reset to 0
        /// after each run.
        /// </summary>
        private int _totalIdsToSave = 0;

        #endregion

        #region Events
        /// <summary>
        /// Receives a value from 0 to 100. When the save is started by LaunchIdSaveProcess,
        /// handlers run on the thread-pool thread.
        /// </summary>
        public event EventHandler<int> StatusCompleteChanged;
        #endregion

        #region Constructor
        public BackupManager()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns>The instance.</returns>
        public static BackupManager GetInstance()
        {
            if (_instance == null)
            {
                lock (syncLock)
                {
                    if (_instance == null)
                    {
                        _instance = new BackupManager();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// Queue ID to be saved to the backup directory
        /// </summary>
        /// <param name="id"></param>
        public void QueueIdToSave(string id)
        {
            lock (_idsToSave)
            {
                // Ids already queued are ignored, so the same model is not written twice in one
                // pass.
                if(!_idsToSave.Contains(id))
                {
                    _idsToSave.Add(id);
                }
            }
        }

        public int IdsAvailableToSave { get { lock (_idsToSave) { return _idsToSave.Count; } } }

        public bool ContainsId(string id)
        {
            lock (_idsToSave)
            {
                return _idsToSave.Contains(id);
            }
        }

        /// <summary>
        /// Launch the process to save the files from the backup directory
        /// </summary>
        public void LaunchIdSaveProcess()
        {
            _destPath = Globals.AirWareDataPath + "/Backup";

            Java.IO.File destDir = new Java.IO.File(_destPath);
            if (!destDir.Exists())
            {
                destDir.Mkdirs();
            }

            lock (_idsToSave)
            {
                // Ids queued after this point are still saved, but they are not part of the
                // percentage base.
                _totalIdsToSave = _idsToSave.Count;
            }

            //Spin off a for saving the models
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback((o) => {
                PerformIdSave();
            }));
        }

        public void PerformIdSave()
        {
            // With a total of 0 (nothing was queued at launch, or there was no launch) the loop is
            // skipped and only 100 is reported; any queued ids stay queued.
            if (_totalIdsToSave > 0)
            {
                while (_idsToSave.Count > 0)
                {
                    //Calcualte the percentage completed
                    int currIdsComplete = Math.Max(0, _totalIdsToSave - _idsToSave.Count);
                    // Example: a total of 4 with 3 ids left gives 1 complete and 25%. Progress is
                    // reported before each save, so the last value before 100 is (n-1)/n. Math.Max
                    // keeps the result at 0 when ids queued after launch make the difference
                    // negative.
                    int percentage = (int)Math.Round((((float)currIdsComplete / (float)_totalIdsToSave) * 100.0));
                    UpdateStatusComplete(percentage);

                    //grab a model off the top of the queue
                    string id;
                    lock (_idsToSave)
                    {
                        // Rechecked under the lock because the loop condition reads the count
                        // without it.
                        if (_idsToSave.Count == 0)
                        {
                            break;
                        }
                        id = _idsToSave[0];
                        _idsToSave.RemoveAt(0);
                    }

                    //Save the model
                    SaveIndividualModel(id);
                }
            }
            //Signal the end of the ID saving process
            UpdateStatusComplete(100);
            _totalIdsToSave = 0;
        }

        protected void UpdateStatusComplete(int percent)
        {
            if(StatusCompleteChanged != null)
            {
                StatusCompleteChanged(this, percent);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Errors are logged and swallowed, so one failing model does not stop the remaining saves.
        /// </summary>
        private void SaveIndividualModel(string id)
        {
            try
            {
                Model curr = Globals.GlobalModelCache.getModelByID(id);

                if (curr != null)
                {
                    string output = "";
                    string fileName = "";

                    SollazaLogger.WriteLine("BACKUP: Saving model " + id);

                    ModelUtils.ImgFileContents imageContents = new ModelUtils.ImgFileContents();
                    
                    //If the image is local, load it from the internal path
                    if (curr.Image.Equals(curr.Id))
                    {
                        string internalPath = Utils.GetInternalImagePath(curr.Id);
                        imageContents.Data = File.ReadAllBytes(internalPath);
                    }
                    
                    output = ModelUtils.ToISPM(curr, imageContents, Globals.Features.Generator);
                    fileName = ModelUtils.GetCleanExportFilename(curr);
                    fileName = Path.Combine(_destPath, fileName + ".ispm");

                    // An existing file with the same cleaned name is overwritten.
                    var file = new StreamWriter(fileName);
                    file.Write(output);
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine("BACKUP: Failed to save model " + id + ": " + ex.Message);
            }
        }

        #endregion
    }
}
