/*
 * Hosts the model selection screen and routes header menu choices to other screens. Import and
 * export pass two gates in order. First, the RF deck must be off, and ShowRFOffDialog can turn it
 * off and then re-enter the same path. Second, on Android 6.0 and later both storage permissions
 * must be granted, and OnRequestPermissionsResult resumes the flow after the system prompt.
 * Leaving the screen resets shared Globals flags and passes the selected model to
 * Utils.HandleUpdateModelFile.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Views.Dialogs;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
	[Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
	public class ModelSelectActivity : ModelManipulationActivityBase
	{
		/// <summary>
		/// Request codes given to RequestPermissions and matched in OnRequestPermissionsResult to
		/// tell which flow, export or import, to resume after the prompt, so the two must differ.
		/// </summary>
		private const int RequestExportPermissionsId = 1;
		private const int RequestImportPermissionsId = 2;
		private const string storageWritePermission = "android.permission.WRITE_EXTERNAL_STORAGE";
		private const string storageReadPermission = "android.permission.READ_EXTERNAL_STORAGE";

		public override void MenuItemClicked(int menuItemId)
		{
			// The base handler runs first for every id; the ids below are then checked in turn and
			// at most one branch acts.
			base.MenuItemClicked(menuItemId);
			if (menuItemId == Resource.Id.AddANewModel)
			{
				StartActivity(typeof(SelectModelOptionActivity));
				return;
			}
			if (menuItemId == Resource.Id.ImportModel)
			{
				// While RF is enabled, import is deferred to the RF-off dialog, which calls
				// OpenImportDialog again once RF has been switched off.
				if (Utils.IsRFEnabled())
				{
					ShowRFOffDialog(true);
					return;
				}
				OpenImportDialog();
				return;
			}
			if (menuItemId == Resource.Id.ExportModel)
			{
				if (Utils.IsRFEnabled())
				{
					ShowRFOffDialog(false);
					return;
				}
				OpenExportDialog();
				return;
			}
			if (menuItemId == Resource.Id.SortModelList)
			{
				StartActivity(typeof(ModelSortActivity));
				return;
			}
			if (menuItemId == Resource.Id.EditCategories)
			{
				StartActivity(typeof(EditCategoriesActivity));
			}
		}

		private void OpenExportDialog()
		{
			// Runtime permission checks exist only from Android 6.0 (M); older versions grant
			// manifest permissions at install time, so the export screen opens directly.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				if (CheckSelfPermission(storageReadPermission) == Permission.Granted && CheckSelfPermission(storageWritePermission) == Permission.Granted)
				{
					HandleOpenExportDialog();
					return;
				}
				// Asks for both permissions; the export screen opens later from
				// OnRequestPermissionsResult, not here.
				RequestPermissions(new string[] { storageWritePermission, storageReadPermission }, RequestExportPermissionsId);
				return;
			}
			HandleOpenExportDialog();
		}

		private void OpenImportDialog()
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				if (CheckSelfPermission(storageReadPermission) == Permission.Granted && CheckSelfPermission(storageWritePermission) == Permission.Granted)
				{
					HandleOpenImportDialog();
					return;
				}
				RequestPermissions(new string[] { storageWritePermission, storageReadPermission }, RequestImportPermissionsId);
				return;
			}
			HandleOpenImportDialog();
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			// A cancelled permission prompt can deliver an empty result array, and then nothing
			// opens.
			if (grantResults == null || grantResults.Length == 0) return;
			switch (requestCode)
			{
				case RequestExportPermissionsId:
					// Only index 0 is tested, which is the write permission because it is listed
					// first in the request array.
					if (grantResults[0] == Permission.Granted)
						HandleOpenExportDialog();
					break;
				case RequestImportPermissionsId:
					if (grantResults[0] == Permission.Granted)
						HandleOpenImportDialog();
					break;
			}
		}

		protected override void SetupContentViewForDerivedClass()
		{
			SetContentView(Resource.Layout.ModelSelectActivity);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// When the splash screen has not started, OnCreate skipped its setup, and no shared
			// state is reset here either.
			if (!Globals.IsSplashStarted) return;
			// Returning from a model utility action consumes that one-shot flag. Any other exit
			// re-enables RF state selection, clears the utility-screen flag and restarts the tick
			// timer.
			if (!Globals.IsFromModelUtilityActions)
			{
				Globals.IsRFStateSelectionDisabled = false;
				Globals.IsFromModelUtilityScreen = false;
				TickProvider.GetTickProviderSingleton().StartTimer();
			}
			else
			{
				Globals.IsFromModelUtilityActions = false;
			}
			if (Globals.GlobalModelCache != null)
			{
				Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (!Globals.IsSplashStarted) return;
			FindControls();
			SetupEventHandlers();
			var headerBar = FindViewById<HeaderBarControl>(Resource.Id.HeaderBarControl);
			// Picks the header menu resource by feature flag, and exactly one of the two menus is
			// set.
			if (Globals.Features.CustomCategoriesSupported)
			{
				headerBar.SetMenu(Resource.Menu.ModelSelectEx);
				return;
			}
			headerBar.SetMenu(Resource.Menu.ModelSelect);
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Any dialog held in DashboardActivity.CurrentDialog is dismissed whenever this screen
			// pauses.
			if (DashboardActivity.CurrentDialog != null)
			{
				DashboardActivity.CurrentDialog.Dismiss();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			Utils.HandleUpdateModelFile(this, _selectedModel);
		}

		protected override void FindControls()
		{
			base.FindControls();
		}

		protected override void SetupEventHandlers()
		{
			base.SetupEventHandlers();
		}

		protected override void HandleMenuItemClicked(ModelGridMenuItem menuItem)
		{
			var intent = new Intent(this, typeof(ModelProfileActivity));
			intent.PutExtra(ModelProfileActivity.NEWLY_SELECTED_MODEL_ID, menuItem.Id);
			StartActivity(intent);
		}

		public void ShowRFOffDialog(bool isImportDialog)
		{
			var currentDialog = new AirWareDialog(this);
			currentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			View inflatedView = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);
			currentDialog.SetContentView(inflatedView);
			Utils.SetWindowLayout(currentDialog.Window, 367, 200);

			var leftButton = currentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
			var rightButton = currentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);
			leftButton.Click += (o, e) =>
			{
				currentDialog.Dismiss();
			};
			// Only a long press on the right button turns the RF deck off. It then clears
			// IsAutoRFOn, closes the dialog and re-enters the import or export path. That path now
			// passes the RF check and moves on to the permission check.
			rightButton.LongClick += (o, e) =>
			{
				Utils.TurnOffRfDeck();
				Globals.IsAutoRFOn = false;
				currentDialog.Dismiss();
				if (isImportDialog)
				{
					OpenImportDialog();
					return;
				}
				OpenExportDialog();
			};

			// Back can dismiss the dialog but a touch outside cannot. Dismissing it without the
			// long press leaves RF on and opens nothing.
			currentDialog.SetCanceledOnTouchOutside(false);
			currentDialog.SetCancelable(true);
			currentDialog.Show();
		}

		private void HandleOpenExportDialog()
		{
			StartActivity(typeof(ExportMultipleModelsActivity));
		}

		private void HandleOpenImportDialog()
		{
			StartActivity(typeof(ModelImportActivity));
		}

		private class ModelSelectReceiver : BroadcastReceiver
		{
			private Action<string[]> _callback;

			public ModelSelectReceiver(Action<string[]> callback)
			{
				_callback = callback;
			}

			public override void OnReceive(Context context, Intent intent)
			{
				string[] selectedFiles = intent.GetStringArrayExtra(FilePickerActivity.SELECTED_FILES_INTENT_LABEL);
				if (selectedFiles != null)
				{
					_callback.Invoke(selectedFiles);
				}
			}
		}
	}
}
