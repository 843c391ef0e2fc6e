/*
 * Duplicates a model passed to the dialog as JSON in the MODEL intent extra.
 * GetDialogConfiguration deserializes the model and builds a two-button dialog: the left button
 * closes it and the right button starts the copy. The copy is refused once the cache holds 250
 * models. PerformDuplicate writes the copy to the cache, carries over a stored custom image, and
 * syncs the copy with the current model when the source is the selected one. Then the activity
 * finishes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Newtonsoft.Json;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class DuplicateModelActivity : DialogActivity
    {
        public static readonly string MODEL_NAME = "MODEL_NAME";
        public static readonly string MODEL = "MODEL";
        private Model _curModel;
        long mLastClickTime = 0;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            _curModel = JsonConvert.DeserializeObject<Model>(Intent.GetStringExtra(MODEL));
            // A payload that deserializes to null, such as the JSON literal null, stops the dialog
            // before any button exists.
            if(_curModel == null)
                throw new ArgumentException("Invalid model.");
            var dialogConfiguration = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.Untranslated_40),
                MessageText = Resources.GetText(Resource.String.Untranslated_41),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },             
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_42),
                    Action = (() => {
                        // Double-tap guard: a tap within the waiting time of the last accepted tap
                        // is dropped.
                        if((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime()){return;}
                        mLastClickTime =  SystemClock.ElapsedRealtime();
                        // At 250 or more models the copy is refused, and the dialog closes after a
                        // short toast.
                        if (Globals.GlobalModelCache.getAllModels().ToList().Count >= 250)
                        {
                            Toast.MakeText(this, GetString(Resource.String.Max_alert_message), ToastLength.Short).Show();
                            this.Finish();
                            return;
                        }
                        PerformDuplicate();
                    })
                }
            };

            return dialogConfiguration;       
        }

        /// <summary>
        /// This is async void, so the caller does not wait for it, and Finish runs only after the
        /// image copy has been awaited.
        /// </summary>
        protected async void PerformDuplicate()
        {
            int sourceSlot = _curModel.ModelSlotNumber;
            // The current model count is passed as the target slot, but copyModel returns the slot
            // actually used, and the copy is read back from that slot.
            int destSlot = Globals.GlobalModelCache.getAllModels().Count();
            int maxModelNameLength = 20;
            var newModelName = _curModel.Name + " Copy";
            // Long names are cut so the result fits in 20 characters. For example, a 20-character
            // name plus " Copy" makes 25, so it becomes its first 15 characters plus " Copy",
            // giving 20. Any name that reaches this branch has at least 16 characters, so
            // Substring(0, 15) is in range.
            if (newModelName.Length > maxModelNameLength)
                newModelName = newModelName.Substring(0, 15) + " Copy";
            destSlot = Globals.GlobalModelCache.copyModel(newModelName, sourceSlot, destSlot, _curModel);
            Model copiedModel = Globals.GlobalModelCache.getModel(destSlot);
            
            // An Image equal to the model Id marks an image file stored under that Id. That file
            // is copied under the new Id, and if the copy fails the category default image is
            // used.
            if (_curModel.Image.Equals(_curModel.Id))
            {
                var filePath = Utils.GetInternalImagePath(_curModel.Id);
                var internalized = await Utils.InternalizeImage(this, filePath, copiedModel.Id);
                copiedModel.Image = internalized ? copiedModel.Id : Model.GetDefaultImageResource(copiedModel.Category);
                Utils.HandleUpdateModelFile(this, copiedModel);
            }
            
            // When the source is the selected model, the state from GetGenericModel is copied into
            // the duplicate and saved. The busy indicator is dismissed only on this path.
            if (_curModel.ModelSlotNumber == Globals.GlobalModelCache.getSelectedModel().ModelSlotNumber)
            {
                ModelLib.GenericModel.ModelUtils.CopyCacheToModel(copiedModel, Globals.GetGenericModel());
                Utils.HandleUpdateModelFile(this, copiedModel);
                BusyIndicator.DismissBusyIndicator();           
            }
            Finish();
        }
    }
}
