/*
 * Lets the user pick the picture for the model in one slot, from a built-in grid for the model's
 * category, from an image on the device, or from a new camera photo. OnCreate reads the slot
 * number and category from the intent, binds the controls, decides whether the camera button is
 * shown, and then SetupGridAdapter fills the grid and attaches the click handlers. A grid pick
 * stores the picture's name through Utils.HandleChangeModelImage. A device image or photo is
 * copied in with Utils.InternalizeImage, and then the model's Image is set to its own Id or to the
 * category default and saved with Utils.HandleUpdateModelFile. Results from started activities
 * come back through OnActivityResult into PerformActivityResult, chosen by request code, while
 * permission answers arrive in OnRequestPermissionsResult. The static _dir and _file carry the
 * photo location from StartCameraActivity to the result branch, and each completed choice ends
 * with FinishAfterTransition.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using JetBrains.Annotations;
using AirWare.UI.Controls;
using AirWare.UI.Models;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib;
using ModelLib.GenericModel;
using PortableStorage;
using Shared;
using static Shared.SollazaLogger;
using AndroidUri = Android.Net.Uri;
using AndroidEnvironment = Android.OS.Environment;

using AndroidX.Core.Content;

using Xamarin.Essentials;
using Android.Content.PM;
using Android.Provider;
using Android.Net;
using Android.Database;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Exported = false means only this app can start the screen. The orientation is fixed to
    /// landscape, so turning the device does not switch the layout.
    /// </summary>
    [Activity(Label = "ModelImageSelectionActivity", Exported = false, ScreenOrientation=ScreenOrientation.Landscape)]
    public class ModelImageSelectionActivity : AirWareActivity
    {
        /// <summary>
        /// Intent extra keys. Callers must use these same strings.
        /// </summary>
        public static readonly string MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL = "ModelId";
        /// <summary>
        /// Intent extra key for the model category. SetupGridAdapter acts only on the exact values
        /// "Heli", "Acro", "Sail" and "Multi".
        /// </summary>
        public static readonly string MoDEL_TYPE = "Modeltype";
        /// <summary>
        /// Grid that shows the built-in pictures. SetupGridAdapter sets its adapter and its
        /// ItemClick handler.
        /// </summary>
        private GridView _gridView;
        /// <summary>
        /// Bound in FindControls. Nothing else in this class reads it.
        /// </summary>
        private HeaderBarControl _headerBarControl;
        /// <summary>
        /// Slot of the model being edited. It is the key for Globals.GlobalModelCache.getModel and
        /// for Utils.HandleChangeModelImage on every path that stores a picture.
        /// </summary>
        private int _modelSlotNumber;

        /// <summary>
        /// Button that opens the picker for images on the device. Its Click handler is attached in
        /// SetupGridAdapter.
        /// </summary>
        private Button _selectFromGallary;

        /// <summary>
        /// Category string from the intent. It decides which image list, if any, fills the grid.
        /// </summary>
        private string _modeltype;

        /// <summary>
        /// Camera button. Its visibility follows _showTakeImage, and its Click handler is
        /// TakePicture.
        /// </summary>
        private Button _takePicture;
        /// <summary>
        /// True only when storage access is granted and some app can handle an image capture
        /// intent. OnCreate and OnRequestPermissionsResult each work it out and then apply it to
        /// _takePicture.
        /// </summary>
        private bool _showTakeImage;

        /// <summary>
        /// Static, so the value set before the camera app opens is still there if the result
        /// arrives on a new instance of this activity in the same process.
        /// </summary>
        private static Java.IO.File _file;
        /// <summary>
        /// Folder that new photos are written into. CreateDirectoryForPictures sets it, and
        /// StartCameraActivity uses it as the parent of _file. Like _file, it is static and shared
        /// by every instance.
        /// </summary>
        private static Java.IO.File _dir;

        /// <summary>
        /// The request codes must stay distinct, because results are dispatched on them alone.
        /// </summary>
        private const int PickFromGallaryId = 0;
        /// <summary>
        /// Request code for the camera capture. Its result goes to the branch that adds the photo
        /// to the media scan and internalizes it.
        /// </summary>
        private const int TakePictureId = 1;
        /// <summary>
        /// Permission request code from TakePicture. A grant starts the camera.
        /// </summary>
        private const int RequestCameraId = 2;
        /// <summary>
        /// Permission request code from OnCreate for the two storage permissions. The answer
        /// decides whether the camera button is shown.
        /// </summary>
        private const int RequestExternalStorageId = 3;

        /// <summary>
        /// The camera permission is asked for only when the camera button is pressed, not in
        /// OnCreate.
        /// </summary>
        private const string cameraPermission = Android.Manifest.Permission.Camera;
        /// <summary>
        /// The write permission is needed both to show the camera button and to start the camera.
        /// </summary>
        private const string storageWritePermission = Android.Manifest.Permission.WriteExternalStorage;
        /// <summary>
        /// The read permission is checked and requested only together with the write permission in
        /// OnCreate.
        /// </summary>
        private const string storageReadPermission = Android.Manifest.Permission.ReadExternalStorage;

        /// <summary>
        /// Sets up the screen in a fixed order: layout, then intent extras, then controls, then
        /// camera visibility, then the grid. Each later step uses fields set by the earlier ones.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base activity runs its own setup first, before the splash check below can return
            // early.
            base.OnCreate(savedInstanceState);

            // Without a started splash, the method returns before the layout and controls are set.
            // Every field stays at its default.
            if(!Globals.IsSplashStarted)
                return; 

            // The content view must be set before FindControls, because FindViewById searches only
            // the current layout.
            SetContentView(Resource.Layout.ModelImageSelectionActivity);

            // Slot 0 is used when the extra is missing.
            _modelSlotNumber = this.Intent.GetIntExtra(MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL, 0);
            // Null when the extra is missing. In that case SetupGridAdapter attaches no adapter
            // and the grid stays empty.
            _modeltype = this.Intent.GetStringExtra(MoDEL_TYPE);

            // Binds all four controls used below. The visibility line and SetupGridAdapter need
            // them to be non-null.
            FindControls();

            // Hidden by default. Only the branches below that find both storage access and a
            // camera app turn it on.
            _showTakeImage = false;

            // When the feature flag is off, there is no permission prompt and the camera button
            // stays hidden.
            if(Globals.Features.CameraSupported)
            {
                // Both storage permissions must already be granted before the camera button can be
                // shown right away. Otherwise the request below answers later in
                // OnRequestPermissionsResult.
                if(CheckSelfPermission(storageReadPermission) == Android.Content.PM.Permission.Granted && CheckSelfPermission(storageWritePermission) == Android.Content.PM.Permission.Granted)
                {
                    // Even with both permissions granted, the button is shown only if some
                    // installed app can take the picture.
                    if(IsThereAnAppToTakePictures())
                    {
                        // Marks the camera as usable. The line that sets the button's visibility
                        // reads this value.
                        _showTakeImage = true;
                        // The folder must exist before StartCameraActivity can create a file
                        // inside it, so it is prepared as soon as the button is shown.
                        CreateDirectoryForPictures();
                    }
                }
                else
                {
                    // The request is asynchronous. The button stays hidden until the callback
                    // decides.
                    RequestPermissions(new string[] { storageWritePermission,storageReadPermission}, RequestExternalStorageId);
                }
            }
            
            // This is only the first visibility. OnRequestPermissionsResult can change it after
            // the permission answer.
            _takePicture.Visibility = _showTakeImage ? ViewStates.Visible : ViewStates.Gone;
            // Runs on every successful OnCreate, whether or not the camera branch was taken, so
            // the grid and gallery button work without camera support.
            SetupGridAdapter();
        }

        /// <summary>
        /// Binds the grid, the header bar and both buttons by resource id. FindViewById returns
        /// null for an id that is not in the current layout, and the later code does not check for
        /// null.
        /// </summary>
        private void FindControls()
        {
            _gridView = FindViewById<GridView>(Resource.Id.GridView);
            _headerBarControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBar);

            _selectFromGallary = FindViewById<Button>(Resource.Id.imageFromGallary);
            _takePicture = FindViewById<Button>(Resource.Id.takePicture);
        }
        /// <summary>
        /// Compares the arrays element by element, not by reference.
        /// </summary>
        private bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // Two arrays of different length compare as unequal. Nothing in the shown code calls
            // this method.
            return System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(a1, a2);
        }

        /// <summary>
        /// Called for results from StartActivityForResult. Here those are the gallery chooser
        /// (PickFromGallaryId) and the camera (TakePictureId).
        /// </summary>
        protected override void OnActivityResult([GeneratedEnum] int requestCode, [GeneratedEnum] Result resultCode, [CanBeNull] Intent data)
        {
            // The base class gets the result first, then the local handling runs.
            base.OnActivityResult(requestCode, resultCode, data);
            // PerformActivityResult is async void, so this call returns at its first await and the
            // rest finishes later on the UI context.
            PerformActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Runs as async void, so no caller can observe it. Every failure is logged and the screen
        /// closes, except ModelCorruptedException, which is rethrown and leaves this method
        /// unhandled.
        /// </summary>
        protected async void PerformActivityResult([GeneratedEnum] int requestCode, [GeneratedEnum] Result resultCode, [CanBeNull] Intent data)
        {
            // Any result other than Ok, such as a cancelled chooser or camera, does nothing here.
            // The screen stays open for another choice.
            if(resultCode == Result.Ok)
            {
                // Gallery result from the older ActionGetContent chooser. The Android 11 file
                // picker path never comes through here.
                if(requestCode == PickFromGallaryId)
                {
                    // Declared outside the try block so the finally block can close it whichever
                    // branch opened it.
                    ICursor cursor = null;
                    try {
						// The content URI of the chosen image, as returned by the chooser.
						var resource = data.Data;
						// getPath returns null for providers it does not recognise. A null or
						// blank result falls through to the else branch, which looks the image up
						// in MediaStore by document id.
						string id = getPath(ApplicationContext, resource);
						// A usable path means the file can be read directly, so it is copied in
						// and the model keeps only a key to the copy.
						if (!string.IsNullOrWhiteSpace(id)) {
							// Loads the model for the slot from the shared cache. Its Id and
							// Category decide the stored image key below.
							var m = Globals.GlobalModelCache.getModel(_modelSlotNumber);
							// Awaits the copy of the file at the resolved path into storage keyed
							// by the model's Id. It returns false when that fails.
							var internalized = await Utils.InternalizeImage(this, id, m.Id);
							// When internalizing succeeds, the stored image key is the model's own
							// Id. Otherwise it falls back to the default picture for the model's
							// category, so the model never keeps a key that points at nothing.
							var imageId = internalized ? m.Id : Model.GetDefaultImageResource(m.Category);
							// The new key is set on the cached model object before it is saved.
							m.Image = imageId;
							// Writes the changed model back through the shared helper.
							Utils.HandleUpdateModelFile(this, m);
                            // Closes the screen only after the update call, so the caller sees the
                            // new image when it comes back.
                            this.FinishAfterTransition();

						} else {
						// This fallback expects a document id of the form "type:number", for
						// example "image:42". split[1] is then "42", which becomes the _id
						// selection argument.
						var docId = DocumentsContract.GetDocumentId(data.Data);
                        // Splits the document id into its type part and its number part.
                        var split = docId.Split(':');
                        // Takes the number part, which is used as the _id value in the query.
                        var _id = split[1];
                        // The parameter "?" is bound to _id through the selection arguments
                        // instead of being pasted into the selection string.
                        var sel = MediaStore.Images.Media.InterfaceConsts.Id + "=?";
                        // Asks only for the file path column of the matching image row.
                        var proj = new string[] { MediaStore.Images.ImageColumns.Data };
                        // First lookup in the internal image store.
                        cursor = this.ContentResolver.Query(MediaStore.Images.Media.InternalContentUri, proj, sel,
                            new string[] { _id }, null);
                        // The internal media store is tried first. The external store is queried
                        // only when the internal one returns zero rows.
                        if (cursor.Count == 0)
                            cursor = this.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, proj, sel,
                                new string[] { _id }, null);
                        // GetColumnIndexOrThrow and GetString throw when the column or row is
                        // absent. The catch blocks below turn that into a logged error and a
                        // closed screen.
                        int index = cursor.GetColumnIndexOrThrow(MediaStore.Images.ImageColumns.Data);
                        // Moves to the single matching row before reading it. If there is no row,
                        // the read below throws and a catch block handles it.
                        cursor.MoveToFirst();
                        // The on-disk path of the image that was found.
                        string imgPath = cursor.GetString(index);
                        // Writes the found path to the Android log under the tag "MediaPath".
                        Android.Util.Log.Info("MediaPath", imgPath);
                            // Log marker for the fallback branch.
                            SollazaLogger.WriteLine("ImageSelection B");
                            // Unlike the branch above, this branch passes the found path straight
                            // to HandleChangeModelImage, the same helper the grid uses. No copy is
                            // made here and the model's Id is not used as the key.
                            Utils.HandleChangeModelImage(this, _modelSlotNumber, imgPath);
                            // Closes after the image change has been handed off.
                            this.FinishAfterTransition();

                        }
                    }
                    catch (Java.Lang.Error error) {

                        // Java.Lang.Error from the binding layer is caught first. Its message is
                        // logged with the same prefix as the other catch blocks.
                        SollazaLogger.WriteLine("ERROR! MediaPath: " + error.Message);
                        this.FinishAfterTransition();
                    }
                    catch(Java.Lang.Exception e)
                    {
                        // Java exceptions that cross from the content resolver or the cursor land
                        // here.
                        SollazaLogger.WriteLine("ERROR! MediaPath: " + e.Message);
                        this.FinishAfterTransition();
                    }
					catch (ModelUseCaseBase.ModelCorruptedException)
					{
						// Corruption is passed upward instead of being swallowed like the other
						// errors, so it reaches whatever handles corrupted models.
						throw;
					}
					catch (System.Exception ex) {
                        // Any other managed exception lands here, such as an index or format error
                        // from parsing the id. It is logged and the screen closes.
                        SollazaLogger.WriteLine("ERROR! MediaPath: " + ex.Message);
                        this.FinishAfterTransition();
                    }
                    finally
                    {
                        // The cursor is closed on every path, including the one that returns early
                        // through the successful getPath branch.
                        if (cursor != null)
                        {
                            // Close releases the Java cursor.
                            cursor.Close();
                            // Dispose then releases the managed wrapper around it.
                            cursor.Dispose();
                        }
                    }

				}else if (requestCode == TakePictureId)
				{
                    // A camera result with no captured file recorded in this process has nothing
                    // to store, so the screen just closes.
                    if (_file == null)
                    {
                        this.FinishAfterTransition();
                        return;
                    }
                    // make it available in the gallery
                    Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                    // The media scanner is handed a file URI built from the same _file the camera
                    // wrote into. This makes the photo show up in the gallery.
                    var contentUri = AndroidUri.FromFile(_file);
                    // The scan intent is aimed at the single captured file.
                    mediaScanIntent.SetData(contentUri);
                    // Sent as a broadcast. The code does not wait for the scan to finish before
                    // internalizing the file.
                    SendBroadcast(mediaScanIntent);
                    // Loads the model for the slot. Its Id names the internal copy of the photo.
                    var m = Globals.GlobalModelCache.getModel(_modelSlotNumber);
					// InternalizeImage copies from the absolute path of the captured file, so
					// _file must still be set from StartCameraActivity.
					var internalized = await Utils.InternalizeImage(this, _file.AbsolutePath, m.Id);
					// On failure the key falls back to the category's default picture, just as in
					// the gallery branch.
					var imageId = internalized ? m.Id : Model.GetDefaultImageResource(m.Category);
					// Sets the new key on the cached model before it is saved.
					m.Image = imageId;
					Utils.HandleUpdateModelFile(this, m);
                    // Closes the screen after the model file update has been requested.
                    this.FinishAfterTransition();
				}

			}
		}

		/// <summary>
		/// Turns a content or file URI into a filesystem path, or returns null. On KitKat and
		/// later, document URIs are matched by authority against three providers. Other content
		/// URIs go through the _data column, and file URIs give their path directly. Example: a
		/// media document "image:42" is looked up as row 42 in the external image store.
		/// </summary>
		public static string getPath(Android.Content.Context context, Android.Net.Uri uri)
		{
			// DocumentsContract exists only from KitKat on. Older systems always take the plain
			// content/file branch.
			bool needToCheckUri = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat;
			// DocumentProvider
			if (needToCheckUri && DocumentsContract.IsDocumentUri(context, uri))
			{
				// External storage document ids have the form "volume:relative/path".
				if (isExternalStorageDocument(uri))
				{
					// ExternalStorageProvider
					String docId = DocumentsContract.GetDocumentId(uri);
					// The volume name comes before the colon and the relative path after it.
					String[] split = docId.Split(':');
					// Only the volume "primary" is mapped to a path below.
					String type = split[0];
					if ("primary".Equals(type))
					{
						// Example: the doc id "primary:DCIM/a.jpg" becomes
						// ExternalStorageDirectory + "/DCIM/a.jpg". Non-primary volumes fall
						// through and return null.
						return Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
					}
				}
				else if (isDownloadsDocument(uri))
				{
					// DownloadsProvider
					String id = DocumentsContract.GetDocumentId(uri);
					// The downloads document id is read as a number and added to the public
					// downloads content URI. Convert.ToInt64 throws FormatException for an id that
					// is not numeric, and in PerformActivityResult that is caught by the
					// System.Exception block.
					Android.Net.Uri contentUri = ContentUris.WithAppendedId(
						Android.Net.Uri.Parse("content://downloads/public_downloads"), Convert.ToInt64(id));
					// Passes no selection, because the appended id already names one row.
					return getDataColumn(context, contentUri, null, null);
				}
				else if (isMediaDocument(uri))
				{
					// MediaProvider
					String docId = DocumentsContract.GetDocumentId(uri);
					// Media document ids have the form "type:id".
					String[] split = docId.Split(':');
					// The type part picks which external media table is queried.
					String type = split[0];
					// Stays null for any type other than image, video or audio.
					Android.Net.Uri contentUri = null;
					if ("image".Equals(type))
					{
						// Image documents are looked up in the external image table.
						contentUri = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
					}
					else if ("video".Equals(type))
					{
						// Video documents are looked up in the external video table.
						contentUri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
					}
					else if ("audio".Equals(type))
					{
						// Audio documents are looked up in the external audio table.
						contentUri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
					}
					// The _id part of "type:id" selects the single matching row.
					String selection = "_id=?";
					String[] selectionArgs = new String[] {
						split[1]
					};
					// Returns the _data path of the row, or null when no row matches.
					return getDataColumn(context, contentUri, selection, selectionArgs);
				}
			} else {
				// MediaStore (and general)
				if ("content".Equals(uri.Scheme))
				{
					// Return the remote address
					if (isGooglePhotosUri(uri))
						return uri.LastPathSegment;
					// A plain content URI is queried as it is, with no selection, for its _data
					// column.
					return getDataColumn(context, uri, null, null);
				}
				// File
				else if ("file".Equals(uri.Scheme))
				{
					// A file URI already holds the filesystem path, so no query is needed.
					return uri.Path;
				}
			}
			// Other providers
			return null;
		}

		/// <summary>
		/// Runs one query that asks only for the "_data" column and returns that column from the
		/// first row. It returns null when the resolver gives no cursor or the result has no rows.
		/// </summary>
		public static string getDataColumn(Android.Content.Context context, Android.Net.Uri uri, String selection, String[] selectionArgs)
		{
			ICursor cursor = null;
			// The _data column holds the file path in MediaStore tables.
			String column = "_data";
			String[] projection = {
				column
			};
			// try and finally make sure the cursor is closed even if reading the column throws.
			// The exception still reaches the caller.
			try {
				// The sort order is null because only the first row is read.
				cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs,
					null);
				// A null cursor or an empty result yields null, not an exception.
				if (cursor != null && cursor.MoveToFirst())
				{
					// Throws when the provider does not return a _data column. The finally block
					// still closes the cursor.
					int index = cursor.GetColumnIndexOrThrow(column);
					// The path of the first matching row.
					return cursor.GetString(index);
				}
			} finally {
				// A null cursor from a provider that returned nothing is skipped.
				if (cursor != null)
					cursor.Close();
			}
			// Reached when the cursor was null or had no rows.
			return null;
		}

		/// <summary>
		/// Calling Equals on the literal means a URI whose Authority is null gives false instead of
		/// throwing.
		/// </summary>
		public static bool isExternalStorageDocument(Android.Net.Uri uri)
		{
			return "com.android.externalstorage.documents".Equals(uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is DownloadsProvider.
		 */
		public static bool isDownloadsDocument(Android.Net.Uri uri)
		{
			// Same pattern as above. The match is exact and case-sensitive.
			return "com.android.providers.downloads.documents".Equals(uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is MediaProvider.
		 */
		public static bool isMediaDocument(Android.Net.Uri uri)
		{
			// Same exact authority match, used to pick the media branch in getPath.
			return "com.android.providers.media.documents".Equals(uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is Google Photos.
		 */
		public static bool isGooglePhotosUri(Android.Net.Uri uri)
		{
			// A match makes getPath return the last path segment of the URI instead of querying
			// _data.
			return "com.google.android.apps.photos.content".Equals(uri.Authority);
		}

        /// <summary>
        /// Fills the grid for the category and attaches the grid, gallery and camera click
        /// handlers. It runs once from OnCreate, so each handler is attached once per instance.
        /// </summary>
        private void SetupGridAdapter()
        {
            // Any other value, including null, leaves the grid without an adapter.
            if(_modeltype == "Heli")
            {
                // Helicopter list. Its first entry is the generic picture for the category.
                _gridView.Adapter = new MenuItemAdapter(this, this.GetHeliImages());
            }
            else if(_modeltype == "Acro")
            {
                // Fixed-wing list, the largest of the four.
                _gridView.Adapter = new MenuItemAdapter(this, this.GetAcroImages());
            }
            else if(_modeltype == "Sail")
            {
                // Sailplane list.
                _gridView.Adapter = new MenuItemAdapter(this, this.GetSailImages());
            }
            else if(_modeltype == "Multi")
            {
                // Multirotor list.
                _gridView.Adapter = new MenuItemAdapter(this, this.GetMultiImages());
            }
			


			// Handles taps on built-in pictures. With no adapter the grid has no items, so this
			// handler never fires.
			_gridView.ItemClick += (sender, args) =>
			{
				// Whatever adapter the category branch above created.
				var adapter = (MenuItemAdapter)_gridView.Adapter;
				// This cast holds because every adapter here is built from ModelImageGridMenuItem
				// arrays.
				var item = (ModelImageGridMenuItem)adapter.GetMenuItemAt(args.Position);
               
                    // The stored key is ImageName, not the resource id. Names must stay stable,
                    // and an entry that appears in two lists ("Switch", "Switch_Air") uses the
                    // same name in each.
                    Utils.HandleChangeModelImage(this, _modelSlotNumber, item.ImageName);
                    // Closes right after the image change is handed to the helper. The tap path
                    // does not await anything.
                    this.FinishAfterTransition();
			};

			// Async lambda, so the button's Click returns at the first await while picking and
			// copying go on afterwards.
			_selectFromGallary.Click += async (obj, args) =>
			{
                // From Android 11 on, the Xamarin.Essentials FilePicker is used and awaited
                // inline. Older versions use an ActionGetContent chooser whose result comes back
                // in OnActivityResult.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    // Shows the system picker limited to image types.
                    var result = await FilePicker.PickAsync(PickOptions.Images);
                    if (result != null)
                    {
                        // Logs the full path of the picked file.
                        SollazaLogger.WriteLine("FOOBAR: " + result.FullPath);
                        // From here on the steps match the gallery result branch: load the model,
                        // copy the file under its Id, and set and save the key.
                        var m = Globals.GlobalModelCache.getModel(_modelSlotNumber);
                        var internalized = await Utils.InternalizeImage(this, result.FullPath, m.Id);
                        // If the copy fails, the category default picture is stored instead.
                        var imageId = internalized ? m.Id : Model.GetDefaultImageResource(m.Category);
                        m.Image = imageId;
                        // Saves the model with the new image key.
                        Utils.HandleUpdateModelFile(this, m);
                    }
                    // The screen closes even when the picker is cancelled and result is null.
                    this.FinishAfterTransition();
                }
                else
                {
                    // Builds the older implicit intent for picking content.
                    Intent intent = new Intent();
                    intent.SetType("image/*");
                    // ActionGetContent returns a content URI, which PerformActivityResult resolves
                    // through getPath.
                    intent.SetAction(Intent.ActionGetContent);
                    // PickFromGallaryId routes the result to the gallery branch of
                    // PerformActivityResult.
                    StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), PickFromGallaryId);

                }
            };

			// Method group handler. It checks permissions before StartCameraActivity runs.
			_takePicture.Click += TakePicture;



		}

        #region Images
        /// <summary>
        /// The first entry in each list is the generic picture for the category. Later entries are
        /// specific models.
        /// </summary>
        private ModelImageGridMenuItem[] GetAcroImages()
        {
            // Builds a new array on every call. Array order is grid order, so a tapped position is
            // the index into this array.
            return new ModelImageGridMenuItem[]
            {
                new ModelImageGridMenuItem()
                {
                    // The first, generic picture. Its ImageName "model_1" is the key that gets
                    // stored when it is chosen.
                    ImageResourceId = Resource.Drawable.model_1,
                    ImageName = "model_1"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_A10,
                    ImageName = "A10"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_AeroScout,
                    ImageName = "AeroScout"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Aero_Commander,
                    ImageName = "Aero_Commander"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Air_Tractor,
                    ImageName = "Air_Tractor"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_AT6,
                    ImageName = "AT6"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Beast,
                    ImageName = "Beast"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Beaver,
                    ImageName = "Beaver"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Big_Fokker,
                    ImageName = "Big_Fokker"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Carbon_Cub,
                    ImageName = "Carbon_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Carbon_Cub_Safe,
                    ImageName = "Carbon_Cub_Safe"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Cessna,
                    ImageName = "Cessna"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_cessna_150T,
                    ImageName = "CZ_Cessna_150T"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Cherokee,
                    ImageName = "Cherokee"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Christen_Eagle,
                    ImageName = "Christen_Eagle"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Cirrus_SR22T,
                    ImageName = "Cirrus_SR22T"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Citation,
                    ImageName = "Citation"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Clipped_Cub,
                    ImageName = "Clipped_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Commander_mPd,
                    ImageName = "Commander_mPd"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Conscendo_Evo,
                    ImageName = "Conscendo_Evo"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Convergence,
                    ImageName = "Convergence"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Corsair,
                    ImageName = "Corsair"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_CubCrafters,
                    ImageName = "CubCrafters"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_CZ_Carbon_Cub,
                    ImageName = "CZ_Carbon_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_CZ_Cessna,
                    ImageName = "CZ_Cessna"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_CZ_Cub,
                    ImageName = "CZ_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Delta_Ray_One,
                    ImageName = "Delta_Ray_One"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_DRACO,
                    ImageName = "DRACO"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_EC1500,
                    ImageName = "EC1500"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_EFL_Valiant,
                    ImageName = "EFL_Valiant"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_EFL_Viper,
                    ImageName = "EFL_Viper"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Eluna,
                    ImageName = "Eluna"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Extra_300,
                    ImageName = "Extra_300"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F15,
                    ImageName = "F15"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F27,
                    ImageName = "F27"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F6F,
                    ImageName = "F6F"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F_16,
                    ImageName = "F_16"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F16_80mm,
                    ImageName = "F16_80mm"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F_16_Blue_Angels,
                    ImageName = "F_16_Blue_Angels"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F_18,
                    ImageName = "F_18"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_F_4_Phantom,
                    ImageName = "F_4_Phantom"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_FW109,
                    ImageName = "FW109"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Geebee,
                    ImageName = "Geebee"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Habu_STS,
                    ImageName = "Habu_STS"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_HAN_Pitts,
                    ImageName = "HAN_Pitts"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Havoc,
                    ImageName = "Havoc"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Indoor_3D,
                    ImageName = "Indoor_3D"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_J3_Cub,
                    ImageName = "J3_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Jug,
                    ImageName = "Jug"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Maule,
                    ImageName = "Maule"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Mustang,
                    ImageName = "Mustang"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Opterra,
                    ImageName = "Opterra"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Oscar,
                    ImageName = "Oscar"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Osprey,
                    ImageName = "Osprey"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_OV_10_Bronco,
                    ImageName = "OV_10_Bronco"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_P3,
                    ImageName = "P3"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_P_39,
                    ImageName = "P_39"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Fun_P47,
                    ImageName = "Fun_P47"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Phantom_F4,
                    ImageName = "Phantom_F4"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Pitt_S1,
                    ImageName = "Pitt_S1"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_PT_17,
                    ImageName = "PT_17"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Red_SR10,
                    ImageName = "Red_SR10"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_RV4,
                    ImageName = "RV4"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_RV7,
                    ImageName = "RV7"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Scorpion,
                    ImageName = "Scorpion"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Shoestring,
                    ImageName = "Shoestring"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Slick,
                    ImageName = "Slick"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Spitfire,
                    ImageName = "Spitfire"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Suhkoi_prop,
                    ImageName = "Suhkoi_prop"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Sukhoi,
                    ImageName = "Sukhoi"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_SU_30,
                    ImageName = "SU_30"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Switch_Air,
                    ImageName = "Switch_Air"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Switch_hover,
                    ImageName = "Switch"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Tiger,
                    ImageName = "Tiger"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Timber,
                    ImageName = "Timber"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Timber_X,
                    ImageName = "Timber_X"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_TimberEvo,
                    ImageName = "TimberEvo"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Turbo_Timber,
                    ImageName = "Turbo_Timber"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Twin_Otter,
                    ImageName = "Twin_Otter"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_T_28,
                    ImageName = "T_28"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_T_28_Safe,
                    ImageName = "T_28_Safe"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_T_28_yellow,
                    ImageName = "T_28_yellow"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Ultra_Stick,
                    ImageName = "Ultra_Stick"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_UltraStickPNP,
                    ImageName = "UltraStickPNP"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Ultimate_3D,
                    ImageName = "Ultimate_3D"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_UMX_27,
                    ImageName = "UMX_27"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_UM_P47,
                    ImageName = "UM_P47"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_UMX_A_10_Desert,
                    ImageName = "UMX_A_10_Desert"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_UMX_Ultrix,
                    ImageName = "UMX_Ultrix"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Ultrix600mm,
                    ImageName = "Ultrix600mm"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_V900,
                    ImageName = "V900"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Valiant,
                    ImageName = "Valiant"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Vapor,
                    ImageName = "Vapor"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_New_Vapor,
                    ImageName = "New_Vapor"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_V1200,
                    ImageName = "V1200"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Viking,
                    ImageName = "Viking"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Viper,
                    ImageName = "Viper"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_viper90mm,
                    ImageName = "viper90mm"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Waco,
                    ImageName = "Waco"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Wildcat,
                    ImageName = "Wildcat"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_XVert,
                    ImageName = "XVert"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_X_Cub,
                    ImageName = "X_Cub"
                },
                new ModelImageGridMenuItem()
                {
                    ImageResourceId = Resource.Drawable.acro_Zero,
                    ImageName = "Zero"
                },

            };
        }
        /// <summary>
        /// Helicopter pictures. The order of entries is the order shown in the grid.
        /// </summary>
        private ModelImageGridMenuItem[] GetHeliImages()
        {
            return new ModelImageGridMenuItem[]
            {
                    new ModelImageGridMenuItem()
                    {
                        // The generic helicopter picture, stored under the name "model_heli".
                        ImageResourceId = Resource.Drawable.heli,
                        ImageName = "model_heli"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Heli_120_S,
                        ImageName = "Heli_120_S"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Heli_130_S,
                        ImageName = "Heli_130_S"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Heli_200_S,
                        ImageName = "Heli_200_S"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Heli_230S_Night,
                        ImageName = "Heli_230S_Night"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Heli_360CFX,
                        ImageName = "Heli_360CFX"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Blade_180_Trio,
                        ImageName = "Blade_180_Trio"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Blade_330X,
                        ImageName = "Blade_330X"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_BLade_Trio_360,
                        ImageName = "BLade_Trio_360"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Fusion_180,
                        ImageName = "Fusion_180"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Fusion_270,
                        ImageName = "Fusion_270"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Fusion_330S,
                        ImageName = "Fusion_330S"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Fusion_360,
                        ImageName = "Fusion_360"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Fusion_480,
                        ImageName = "Fusion_480"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_MCPS,
                        ImageName = "MCPS"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_MCPX_BL2,
                        ImageName = "MCPX_BL2"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Nano_CPS,
                        ImageName = "Nano_CPS"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.heli_Nano_s2,
                        ImageName = "Nano_s2"
                    },

            };
        }
        /// <summary>
        /// Sailplane pictures. One entry reuses a fixed-wing drawable under the same name,
        /// "Conscendo_Evo", that the fixed-wing list uses.
        /// </summary>
        private ModelImageGridMenuItem[] GetSailImages()
        {
            return new ModelImageGridMenuItem[]
            {
                    new ModelImageGridMenuItem()
                    {
                        // The generic sailplane picture, stored under the name "model_sail".
                        ImageResourceId = Resource.Drawable.sailplane_0,
                        ImageName = "model_sail"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_Mystique,
                        ImageName = "Mystique"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_Radian,
                        ImageName = "Radian"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_V_Tail_Glider,
                        ImageName = "V_Tail_Glider"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_ASH,
                        ImageName = "ASH"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_Conscendo,
                        ImageName = "Conscendo"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.acro_Conscendo_Evo,
                        ImageName = "Conscendo_Evo"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_FMS_Fox,
                        ImageName = "FMS_Fox"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_Night_Radian,
                        ImageName = "Night_Radian"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.sail_Whip_it,
                        ImageName = "Whip_it"
                    },

            };
        }
        /// <summary>
        /// Multirotor pictures. The last two entries reuse the fixed-wing "Switch" and "Switch_Air"
        /// drawables and names, in the opposite order from the fixed-wing list.
        /// </summary>
        private ModelImageGridMenuItem[] GetMultiImages()
        {
            return new ModelImageGridMenuItem[]
            {
                    new ModelImageGridMenuItem()
                    {
                        // The generic multirotor picture, stored under the name "model_multi".
                        ImageResourceId = Resource.Drawable.Multirotor,
                        ImageName = "model_multi"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.Multi_350QX,
                        ImageName = "Multi_350QX"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Chroma,
                        ImageName = "Chroma"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Inductrix,
                        ImageName = "Inductrix"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Inductrix_Plus,
                        ImageName = "Inductrix_Plus"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Inductrix_Pro,
                        ImageName = "Inductrix_Pro"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Mach_25,
                        ImageName = "Mach_25"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Nano_QX_2,
                        ImageName = "Nano_QX_2"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Nano_QX_3D,
                        ImageName = "Nano_QX_3D"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Theory_XL,
                        ImageName = "Theory_XL"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Torrent,
                        ImageName = "Torrent"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Vortex_150,
                        ImageName = "Vortex_150"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Vortex_230,
                        ImageName = "Vortex_230"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Zeyrok,
                        ImageName = "Zeyrok"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_IDX_BL,
                        ImageName = "IDX_BL"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_LRX,
                        ImageName = "LRX"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Scimitar_110,
                        ImageName = "Scimitar_110"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Scimitar_170,
                        ImageName = "Scimitar_170"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.multi_Scimitar_215,
                        ImageName = "Scimitar_215"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.acro_Switch_hover,
                        ImageName = "Switch"
                    },
                    new ModelImageGridMenuItem()
                    {
                        ImageResourceId = Resource.Drawable.acro_Switch_Air,
                        ImageName = "Switch_Air"
                    },

            };
        }

        #endregion
        /// <summary>
        /// Checks whether any installed activity can handle MediaStore.ActionImageCapture. It is
        /// used to decide whether the camera button is shown.
        /// </summary>
        private bool IsThereAnAppToTakePictures()
        {
            // Only the action is set, with no output file, because the intent is used just for the
            // query.
            var intent = new Intent(MediaStore.ActionImageCapture);
            // MatchDefaultOnly counts only activities that can handle the implicit capture intent.
            var availableActivities = this.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

            // The camera button is offered only when at least one app can take the picture.
            return availableActivities != null && availableActivities.Count > 0;
        }
        /// <summary>
        /// Prepares the static _dir used by StartCameraActivity. It is called only when the camera
        /// button is about to be shown.
        /// </summary>
        private void CreateDirectoryForPictures()
        {
            // Photos go into a folder named after the app under the shared public Pictures
            // directory.
            _dir = new Java.IO.File(AndroidEnvironment.GetExternalStoragePublicDirectory(AndroidEnvironment.DirectoryPictures), this.Resources.GetString(Resource.String.App_Name));
            // An existing folder is reused. The boolean result of Mkdirs is not checked.
            if(!_dir.Exists())
            {
                // Mkdirs also creates any missing parent folders.
                _dir.Mkdirs();
            }
        }

        /// <summary>
        /// Handles both permission requests from this screen. The camera request can start the
        /// capture, and the storage request sets the camera button's visibility.
        /// </summary>
        public override void OnRequestPermissionsResult([GeneratedEnum] int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // The base class sees the answer first.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Answer to the request made in TakePicture.
            if (requestCode == RequestCameraId)
            {
                // Only the first result is read. In this request that is the camera permission.
                if (grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    // Starts the capture as soon as the camera permission is granted. The write
                    // permission result at index 1 is not checked here.
                    StartCameraActivity();
                }
            }
            else if(requestCode == RequestExternalStorageId)
            {
                // The visibility is worked out again from scratch on every answer to the storage
                // request.
                _showTakeImage = false;
                // Index 0 is the write permission, the first one in the request array.
                if(grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    // As in OnCreate, storage access alone is not enough: some camera app must
                    // also be installed.
                    if (IsThereAnAppToTakePictures())
                    {
                        _showTakeImage = true;
                        // Prepares the photo folder once the button is about to be shown.
                        CreateDirectoryForPictures();
                    }
                }
                // Applied at once, so the button appears or disappears while the screen is already
                // showing.
                _takePicture.Visibility = _showTakeImage ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Click handler for the camera button. It starts the capture directly when access is
        /// already in place, or asks for it first.
        /// </summary>
        private void TakePicture(object sender, EventArgs e)
        {
            //ask android if our app can have access to the camera or not...
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                // Both the camera and storage write permissions must already be granted to skip
                // the prompt.
                if ((CheckSelfPermission(cameraPermission) == Android.Content.PM.Permission.Granted) && (CheckSelfPermission(storageWritePermission) == Android.Content.PM.Permission.Granted))
                {
                    StartCameraActivity();
                }
                else
                {
                    // The camera only starts from the permission callback once access is granted.
                    RequestPermissions(new string[] { cameraPermission , storageWritePermission }, RequestCameraId);
                }
            }
            else
            {
                // Below API 23, permissions are granted at install time, so the capture starts
                // directly.
                StartCameraActivity();
            }
        }
        /// <summary>
        /// Creates a uniquely named file in _dir, wraps it in a FileProvider content URI, and
        /// starts the camera app with that URI as its output. The result returns with
        /// TakePictureId.
        /// </summary>
        private void StartCameraActivity()
        {
            // The standard image capture action. IsThereAnAppToTakePictures has already checked
            // that some app handles it.
            var intent = new Intent(MediaStore.ActionImageCapture);
            // A GUID in the file name gives every capture its own file, so earlier photos are
            // never overwritten.
            _file = new Java.IO.File(_dir, String.Format("Photo_{0}.jpg", Guid.NewGuid()));
			// The authority string must match a FileProvider declared in the manifest; otherwise
			// GetUriForFile throws.
			AndroidUri outputUri = FileProvider.GetUriForFile(this, "com.talmetor.SyvaniaAirWare.fileprovider", _file);

            // With ExtraOutput set, the camera app writes the full image to this URI. The result
            // branch then reads it from _file, not from the returned intent.
            intent.PutExtra(MediaStore.ExtraOutput, outputUri);
            // Lets the camera app reach the content URI it has to write to.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

			// The result comes back in OnActivityResult with TakePictureId, on this instance or on
			// a new one that still sees the static _file.
			StartActivityForResult(intent, TakePictureId);

		}

        /// <summary>
        /// Adds the name that is saved as the model's image key to the base grid item.
        /// </summary>
        private class ModelImageGridMenuItem : ImageGridMenuItem
        {
            /// <summary>
            /// The key saved by HandleChangeModelImage when this grid entry is tapped. It is
            /// separate from the drawable id, which is used only for display.
            /// </summary>
            public string ImageName { get; set; }
        }
	}
}
