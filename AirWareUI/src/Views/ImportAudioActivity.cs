/*
 * Lets the user pick another model from a grid and copy its audio event settings onto the
 * currently selected model. OnCreate records the selected model as the import target and wires the
 * two dialog buttons. A grid click leaves exactly one item selected. The right button reads that
 * selection and closes the screen if it is the current slot; otherwise it opens a confirmation
 * dialog whose confirm button runs ImportAudio. ImportAudio swaps in the source model's audio
 * events, saves the model file and refreshes the dashboard, or shows an error dialog that also
 * closes the screen.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using AirWare.UI.BaseClass;
using Globals = AirWare.UI.Globals;
using ModelLib.GenericModel;
using AirWare.UI.Controls;
using AirWare.UI.Views.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.NoSensor)]
    public class ImportAudioActivity : ModelManipulationActivityBase
    {
        private Button DialogButtonLeft;
        public Button DialogButtonRight;
        /// <summary>
        /// Model that receives the imported audio settings; read once in OnCreate and used by
        /// MatchCategory and ImportAudio.
        /// </summary>
        protected Model _targetModel;

        protected override void SetupContentViewForDerivedClass()
        {
            SetContentView(Resource.Layout.ImportAudioActivity);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here skips FindControls and SetupEventHandlers, so neither dialog button
            // gets a handler on this path.
            if (!Globals.IsSplashStarted) { return; }
            MenuItemType = typeof(ModelSwitchMenuItem);

            // MatchCategory compares grid models against this; while it is null, its slot check
            // excludes nothing.
            _targetModel = Globals.GlobalModelCache.getSelectedModel();
            FindControls();
            SetupEventHandlers();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }


        protected override void FindControls()
        {
            base.FindControls();
            DialogButtonLeft = FindViewById<Button>(Resource.Id.DialogButtonLeft);
            DialogButtonRight = FindViewById<Button>(Resource.Id.DialogButtonRight);
        }

        protected override void SetupEventHandlers()
        {
            base.SetupEventHandlers();
            DialogButtonLeft.Click += DialogButtonLeft_Click;
            DialogButtonRight.Click += DialogButtonRight_Click;
        }

        /// <summary>
        /// Cast is lazy, so an adapter item that is not a ModelGridMenuItem throws only when the
        /// sequence is enumerated.
        /// </summary>
        private IEnumerable<ModelGridMenuItem> GetMenuItems()
        {
            var adapter = (MenuItemAdapter)_modelListGridView.Adapter;
            return adapter.MenuItems.Cast<ModelGridMenuItem>();
        }

        /// <summary>
        /// Clearing every flag before setting the clicked one keeps at most one item selected;
        /// InvalidateViews redraws the grid so the highlight follows the new choice.
        /// </summary>
        protected override void HandleMenuItemClicked(ModelGridMenuItem menuItem)
        {
            foreach (var item in this.GetMenuItems())
            {
                item.IsSelected = false;
            }

            menuItem.IsSelected = true;
            _modelListGridView.InvalidateViews();
        }

        protected override ModelGridMenuItem ConvertModelToMenuItem(Model m)
        {
            var item = base.ConvertModelToMenuItem(m);
            // Zero is the Android value for no drawable resource, so items in this picker show no
            // right-side icon.
            item.RightDrawable = 0;
            return item;
        }

        private void DialogButtonLeft_Click(object sender, EventArgs e)
        {
            Finish();
        }

        private void DialogButtonRight_Click(object sender, EventArgs e)
        {
            // Stays null when nothing is selected, in which case the right button does nothing;
            // otherwise it ends as the single selected item.
            ModelGridMenuItem menuItem = null;
            foreach (var item in GetMenuItems())
            {
                if (item.IsSelected) { menuItem = item; }
            }
            if (menuItem != null)
            {
                // Both buttons stay disabled while the confirmation dialog is open; its cancel,
                // confirm and cancel-event handlers re-enable them.
                DialogButtonLeft.Enabled = false;
                DialogButtonRight.Enabled = false;

                // The menu item's Id is used as the model slot number, e.g. an item with Id 3
                // imports from the model in slot 3.
                int slotNumber = menuItem.Id;
                var currentModel = Globals.GlobalModelCache.getSelectedModel();
                // Picking the current model's own slot closes the screen without importing or
                // showing the dialog.
                bool disableImport = currentModel.ModelSlotNumber == slotNumber;
                if (disableImport)
                {
                    Finish();
                    return;
                }
                ShowConfirmationDialog(slotNumber);
            }
        }
        /// <summary>
        /// Builds a 500 by 320 untitled dialog naming the source and the target model; a model
        /// missing from the cache is shown with a fallback resource string instead of its name.
        /// </summary>
        private void ShowConfirmationDialog(int modelSlotNumber)
        {
            var confirmDialog = new AirWareDialog(this);
            confirmDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            var inflatedView = LayoutInflater.From(this).Inflate(Resource.Layout.ImportAudioConfirmation, null);
            confirmDialog.SetContentView(inflatedView);
            AirWare.UI.Util.Utils.SetWindowLayout(confirmDialog.Window, 500, 320);

            Button dialogButtonCancel = confirmDialog.FindViewById<Button>(Resource.Id.DialogButtonCancel);

            Button dialogButtonVisit = confirmDialog.FindViewById<Button>(Resource.Id.DialogButtonVisit);

            TextView confirmText = confirmDialog.FindViewById<TextView>(Resource.Id.ConfirmText);
            TextView sourceModelText = confirmDialog.FindViewById<TextView>(Resource.Id.SourceModelText);
            TextView targetModelText = confirmDialog.FindViewById<TextView>(Resource.Id.TargetModelText);

            var targetModel = Globals.GlobalModelCache.getSelectedModel();
            var sourceModel = Globals.GlobalModelCache.getModel(modelSlotNumber);
            if (targetModel != null) { targetModelText.Text = targetModel.Name; } else { targetModelText.Text = this.Resources.GetString(Resource.String.AirWare_32218_98359); }
            if (sourceModel != null) { sourceModelText.Text = sourceModel.Name; } else { sourceModelText.Text = this.Resources.GetString(Resource.String.AirWare_32218_98359); }

            dialogButtonCancel.Click += delegate
            {
                confirmDialog.Dismiss();
                DialogButtonLeft.Enabled = true;
                DialogButtonRight.Enabled = true;
                return;
            };

            // ImportAudio runs before the dialog is dismissed; on success it finishes the
            // activity, on failure it opens the error dialog.
            dialogButtonVisit.Click += delegate
            {
                ImportAudio(modelSlotNumber);
                confirmDialog.Dismiss();
                DialogButtonLeft.Enabled = true;
                DialogButtonRight.Enabled = true;
                return;
            };
            // Cancelling with the back key dismisses the dialog without running the Cancel
            // handler, so the two screen buttons are re-enabled here as well.
            confirmDialog.CancelEvent += delegate
            {
                DialogButtonLeft.Enabled = true;
                DialogButtonRight.Enabled = true;
            };
            confirmDialog.SetCancelable(true);
            confirmDialog.Show();
        }
        /// <summary>
        /// Order matters: the old AudioEvent's events are deinitialized and its handlers detached
        /// before it is replaced. This means only the new object, initialized and attached
        /// afterwards, feeds Globals.ProcessAudioEvent and ProcessTelemetryWarning.
        /// </summary>
        private void ImportAudio(int modelSlotNumber)
        {
            // Stays true unless a step throws; any exception shows the error dialog instead of
            // finishing, and that dialog's button finishes the screen.
            bool importResult = true;
            try
            {
                var audioModel = Globals.GlobalModelCache.getModel(modelSlotNumber);
                _targetModel.AudioEvent.DeInitializeEvents();
                _targetModel.AudioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
                // The target's AudioEvent is replaced by the result of the source AudioEvent's
                // Copy method.
                _targetModel.AudioEvent = audioModel.AudioEvent.Copy();
                var curModel = Globals.GetGenericModel();

                // The source's start-with-RF and wait-for-preflight values go into the generic
                // model first, so CopyCacheToModel carries them into _targetModel.
                curModel.SetStartWithRF(audioModel.AudioEvent.PreflightCheckLists.Modulation);
                curModel.SetWaitForPreflight((int)audioModel.ModelInfoCache.waitForPreflight);

                ModelUtils.CopyCacheToModel(_targetModel, Globals.GetGenericModel(), true);
                _targetModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                _targetModel.AudioEvent.WarningSync = true;

                _targetModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
                AirWare.UI.Util.Utils.HandleUpdateModelFile(this, _targetModel);
                // Reached through a static reference to the dashboard; a null reference here
                // throws and lands in the catch, showing the error dialog.
                AirWare.UI.Views.DashboardActivity._dashboardActivity.ReloadTrimReportCache();
            }
            catch (Exception)
            {
                importResult = false;
                ShowErrorDialog();
            }
            if (importResult)
            {
                Finish();
            }
        }
        /// <summary>
        /// Keeps the base filter and also hides the import target, e.g. with the target in slot 2
        /// the slot 2 model is rejected while the others pass if the base accepts them.
        /// </summary>
        protected override bool MatchCategory(Model model)
        {
            bool isCurrent = false;
            bool result = base.MatchCategory(model);
            if (model != null && _targetModel != null)
            {
                isCurrent = (model.ModelSlotNumber == _targetModel.ModelSlotNumber);
            }
            return result && !isCurrent;
        }
        /// <summary>
        /// A 400 by 200 notice with only the right button shown; touching outside does not close
        /// it, but the back key can.
        /// </summary>
        protected void ShowErrorDialog()
        {
            var errorDialog = new AirWareDialog(this);
            errorDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            var inflatedView = LayoutInflater.From(this).Inflate(Resource.Layout.NoticeDialog, null);
            errorDialog.SetContentView(inflatedView);
            AirWare.UI.Util.Utils.SetWindowLayout(errorDialog.Window, 400, 200);

            TextView noticeTitle = errorDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
            TextView noticeMessage = errorDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);
            Button buttonLeft = errorDialog.FindViewById<Button>(Resource.Id.NoticeButtonLeft);
            Button buttonRight = errorDialog.FindViewById<Button>(Resource.Id.NoticeButtonRight);

            noticeMessage.Text = this.Resources.GetString(Resource.String.ImportAudioErrorMsg);
            noticeTitle.Text = this.Resources.GetString(Resource.String.AirWare_32218_98359);
            buttonRight.Text = this.Resources.GetString(Resource.String.AirWare_33151_106814);
            buttonLeft.Visibility = ViewStates.Gone;

            // Dismissing also finishes the activity, so a failed import always ends on leaving
            // this screen.
            buttonRight.Click += (o, a) => { errorDialog.Dismiss(); this.Finish(); };
            errorDialog.SetCanceledOnTouchOutside(false);
            errorDialog.SetCancelable(true);
            errorDialog.Show();
        }
    }
}
