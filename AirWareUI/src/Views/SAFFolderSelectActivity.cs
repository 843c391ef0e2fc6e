/*
 * Lets the user pick a writable folder through the Storage Access Framework and hands it back to
 * the caller as a document Uri string. On start it restores the last export folder from the stored
 * SystemConfigurationRequest, but only if a matching write permission is still persisted, and
 * shows either that path or a prompt. The folder button opens the system tree picker; the returned
 * tree Uri gets a persisted permission, replaces the previous selection, and is shown and saved as
 * the new last path. Export turns the selected tree Uri into a document Uri and finishes with Ok,
 * while Cancel finishes with an empty string.
 */
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using ModelLib.Audio_Events;
using System;
using System.Collections.Generic;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    class SAFFolderSelectActivity : AirWareActivity
    {
        /// <summary>
        /// Extra key under which the result Intent carries the chosen folder string, or an empty
        /// string on cancel.
        /// </summary>
        public const string SelectedFolderKey = "SelectedFolderKey";

        /// <summary>
        /// Request code that lets OnActivityResult recognise the folder picker's reply.
        /// </summary>
        private const int BROWSE_FOR_SAF_FOLDER = 127;

        private SystemConfigurationRequest _systemConfigurationRequest;
        
        private AirWareImageButton _selFolderBtn;
        private Button _cancelBtn;
        private Button _exportBtn;
        private TextView _folderTextView;
        /// <summary>
        /// The current tree Uri, set by ValidatePathUri or HandleActivityResult and read by the
        /// Export handler; null means nothing usable is selected.
        /// </summary>
        private Android.Net.Uri _selectedUri;

        #region --- Methods ---

        /// <summary>
        /// Returns a drawable resource id, not a color: the gray dialog border for the Light theme
        /// and its dark variant for any other theme.
        /// </summary>
        protected override int DesiredBkgColor()
        {
            if (Globals.Theme == AppTheme.Light)
                return Resource.Drawable.dialog_border_gray;
            else
                return Resource.Drawable.dialog_border_gray_dark;
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.SAFFolderSelectActivity);

            // Loads the stored request entity with a fixed id; InitializeControls reads its last
            // export path and HandleActivityResult writes a new one back.
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            FindControls();
            InitializeControls();
            RegisterEventHandlers();
        }

        #endregion --- Methods ---

        #region --- UI Methods ---

        protected void FindControls()
        {
            _selFolderBtn = FindViewById<AirWareImageButton>(Resource.Id.SelFolderButton);
            _cancelBtn    = FindViewById<Button>(Resource.Id.CancelButton);
            _exportBtn    = FindViewById<Button>(Resource.Id.ExportButton);
            _folderTextView    = FindViewById<TextView>(Resource.Id.folderTextView);
        }


        /// <summary>
        /// Returns the display path for a stored tree Uri string. The result is empty when no
        /// persisted write permission matches the string exactly, or when its volume path cannot be
        /// resolved. As a side effect, _selectedUri is left as the matching Uri or null, so a match
        /// whose path fails still keeps a selection while Export stays disabled.
        /// </summary>
        protected string ValidatePathUri(string uriString)
        {
            // assumes uriString is valid.   It's only in the List if valid.
            string strRtn = string.Empty;

            IList<UriPermission> uriList = ContentResolver.PersistedUriPermissions;

            _selectedUri = null;
            foreach (UriPermission u in uriList)
            {
                if ((u.Uri.ToString().Equals(uriString)) && (u.IsWritePermission)) { _selectedUri = u.Uri; break; }
            }

            if ((_selectedUri != null) && (FileUtil.GetVolumePath(this, _selectedUri) != null))
            {
                strRtn = FileUtil.GetFullPathFromTreeUri(this, _selectedUri);
            }

            return strRtn;
        }


        /// <summary>
        /// A stored path that is empty, no longer permitted or throws while resolving ends as an
        /// empty string, which shows the select-folder prompt.
        /// </summary>
        protected void InitializeControls()  
        {
            // validate/sanitize LastExportDirectory
            string dirString = string.Empty;
            if (!string.IsNullOrEmpty(_systemConfigurationRequest.LastUsedExportDirectoryPath))
            {
                try   // since no access to Logger, catch any typecast and other exceptions here
                {
                    dirString = ValidatePathUri(_systemConfigurationRequest.LastUsedExportDirectoryPath);
                }
                catch (Exception)
                {
                    dirString = string.Empty;
                }
            }

            // set GUI
            SetFolderText(dirString);
        }


        /// <summary>
        /// The Export button is enabled only while a non-empty path is shown.
        /// </summary>
        protected void SetFolderText(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                _folderTextView.Text = str;
                _exportBtn.Enabled = true;
            }
            else
            {
                _folderTextView.Text = this.Resources.GetString(Resource.String.Label_SelectFolder);
                _exportBtn.Enabled = false;
            }
        }


        protected void RegisterEventHandlers()
        {
            _selFolderBtn.Click += (sender, args) =>   // opens up another activity to allow selection of folder
            {
                using (var intent = new Intent(Intent.ActionOpenDocumentTree))            // launch a dialog to select the SAF folder
                {
                    intent.PutExtra("android.content.extra.SHOW_ADVANCED", true);   // show full file system and USB drives
                    intent.PutExtra("android.content.extra.FANCY", true);
                    intent.PutExtra("android.provider.extra.PROMPT", "Select Destination Folder");
                    // The picker's answer arrives in OnActivityResult under this request code.
                    this.StartActivityForResult(intent, BROWSE_FOR_SAF_FOLDER);
                }
            };


            _cancelBtn.Click += (sender, args) =>
            {
                // Reuses the Intent that launched this activity as the result data.
                Intent.PutExtra(SelectedFolderKey, "");
                this.SetResult(Result.Canceled, Intent);
                FinishAfterTransition();   // replaced finish() as recommended in Android documentation
            };


            _exportBtn.Click += (sender, args) =>
            {
                // Nothing happens when no Uri is selected.
                if (_selectedUri != null)
                {
                    // just in case the user selected _selectedUri has portion(s) specified in the Uri, modify it removing the "tree" part
                    // which finally gets us to a storage URI, which is used to access the folder.
                    Android.Net.Uri storageUri = GetStorageUriFromTreeUri(_selectedUri);

                    // The caller receives the document Uri form, not the tree Uri whose permission
                    // was persisted.
                    Intent.PutExtra(SelectedFolderKey, storageUri.ToString());
                    this.SetResult(Result.Ok, Intent);
                    FinishAfterTransition();   // replaced finish() as recommended in Android documentation
                }
            };
        }

        #endregion --- UI Methods


        #region === Activity lifecycle ===

        protected override void OnResume()
        {
            base.OnResume();
        }

        #endregion === Activity lifecycle ===


        #region --- Intents and Activity methods ---

        // part of intent/activity result 
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only the folder picker's reply is handled; a result other than Ok passes a null Uri
            // on.
            if (requestCode == BROWSE_FOR_SAF_FOLDER)
            {
                Android.Net.Uri treeUri = null;

                if (resultCode == Result.Ok)   // if no result (eg. cancel) return an empty string
                {
                    treeUri = ResolveFromActivityResult(data);
                }
                HandleActivityResult(resultCode, treeUri);
            }
        }


        // part of intent/activity result
        protected void HandleActivityResult(Android.App.Result resultCode, Android.Net.Uri treeUri)
        {
            // Picking a new, different folder releases the permission on the old one. On a
            // cancelled pick treeUri is null, so nothing is released, but the selection below is
            // still cleared.
            if ((_selectedUri != null) && (treeUri != null))
                if (!_selectedUri.ToString().Equals(treeUri.ToString()))
                {
                    ReleaseUriPermission(_selectedUri);
                }

            _selectedUri = treeUri;
            string strTreeUri = string.Empty;
            try
            {
                strTreeUri = FileUtil.GetFullPathFromTreeUri(this, _selectedUri);
            }
            catch (Exception)
            {
                strTreeUri = string.Empty;
                // A path that cannot be resolved drops the selection, so neither Export nor the
                // saved setting uses it.
                _selectedUri = null;
            }
            SetFolderText(strTreeUri);

            // save to configuration
            if ((_selectedUri != null) && (!string.IsNullOrEmpty(strTreeUri)))
            {
                // Only a resolved selection is remembered, stored as the tree Uri string that
                // ValidatePathUri compares against persisted permissions next time.
                _systemConfigurationRequest.LastUsedExportDirectoryPath = _selectedUri.ToString();
                Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
            }
            return;
        }

        #endregion --- Intents ---

        /// <summary>
        /// Takes the user's tree Uri from the result and persists whichever read and write grants
        /// the Intent carries. The access then survives restarts and appears in
        /// PersistedUriPermissions.
        /// </summary>
        public Android.Net.Uri ResolveFromActivityResult(Android.Content.Intent data)
        {
            Android.Net.Uri treeUri = data.Data;   // wrapped in the Intent is the Uri selected by the user.  It's an "existing" tree Uri.

            // secure access into the user selected documentTree
            ActivityFlags takeFlags = data.Flags & (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            ContentResolver.TakePersistableUriPermission(treeUri, takeFlags);

            return treeUri;
        }


        protected Android.Net.Uri GetStorageUriFromTreeUri(Android.Net.Uri treeUir)
        {
            string docId = DocumentsContract.GetTreeDocumentId(treeUir);                 // get original id
            Android.Net.Uri uri = DocumentsContract.BuildDocumentUriUsingTree(treeUir, docId);  // append the original id
            return uri;
        }


        /// <summary>
        /// Gives up both the read and the write persisted grants for uri; any exception is ignored.
        /// </summary>
        public void ReleaseUriPermission(Android.Net.Uri uri)
        {
            try
            {
                Android.Content.ActivityFlags takePermissionFlag = (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                ContentResolver.ReleasePersistableUriPermission(uri, takePermissionFlag);
            }

            catch (Exception)
            {
            }
        }

    } // END class SAFFolderSelectActivity:
}  // END namespace 
