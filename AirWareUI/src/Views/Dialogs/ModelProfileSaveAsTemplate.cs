/*
 * Shows a confirm dialog that saves a model as a new template. GetDialogConfiguration reads the
 * slot number from the launching intent and builds the title, message and two buttons. The right
 * button finds the model in that slot and passes its name to PerformSave. PerformSave places the
 * template at the next template index, fills its caches from the live globals, stores it and
 * closes the dialog.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.Models;
using AirWare.UI.Util;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]    
    public class ModelProfileSaveAsTemplate : DialogActivity
    {
        /// <summary>
        /// Intent extra key under which the caller passes the model slot number.
        /// </summary>
        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";
        public int ModelSlotNumber;
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted save click; it starts at zero.
        /// </summary>
        private long mLastClickTime;
        protected override DialogConfiguration GetDialogConfiguration()
        {
            // The extra is required; -1 stands for absent and throws.
            ModelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER, -1);
            if (ModelSlotNumber == -1) throw new System.ArgumentException("Invalid model slot number for Save As Template.");

            var config = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_20023_330021),
                MessageText = Resources.GetText(Resource.String.AirWare_21254_20124),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.AirWare_230201_202020),
                    Action = () =>
                    {
                        // A click sooner than the double-click wait after the last accepted one is
                        // dropped, so a quick double tap saves only one template.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        mLastClickTime = SystemClock.ElapsedRealtime();
                        // FirstOrDefault gives null when no model holds that slot, and model.Name
                        // would then throw.
                        Model model = Globals.GlobalModelCache.getAllModels().FirstOrDefault(m => m.ModelSlotNumber == ModelSlotNumber);
                        PerformSave(model.Name);
                    }
                }
            };
            return config;
        }

        /// <summary>
        /// Only the name comes from the slot's model; the model passed to the copy is the selected
        /// one, and the caches are read from the live globals.
        /// </summary>
        private void PerformSave(string modelName)
        {
            var selectedModel = Globals.GlobalModelCache.getSelectedModel();

            var cacheInformation = ModelUseCaseBase.GetTemplateCacheInfo();
            var cacheInformationCount = cacheInformation.ToList().Count;
            // The new template goes in the index equal to the current template count, after the
            // existing ones. The cast to byte wraps after 255.
            int newModelIndex = Globals.GlobalModelCache.copyModelForTemplate(modelName, (byte)cacheInformationCount, selectedModel);
            Model newTemplate = ModelUseCaseBase.GetTemplate(newModelIndex);

            //Basic Cache info.
            newTemplate.alternativeTrimCache = (byte[])Globals.GetGenericModel()._runtimeTrimCache.ToBytes().Clone();
            // Clone gives the template its own array rather than the one ToBytes returned.
            newTemplate.RawCache = (byte[])Globals.CPCache.ToBytes().Clone();
            newTemplate.WarningCache = Globals.GetGenericModel()._warningsCache.Copy();

            // The caches are set before this call so the stored template carries them.
            Globals.GlobalModelCache.UpdateTemplate(newModelIndex, newTemplate);
            // The toast uses this activity's context after Finish, which is allowed because the
            // context stays valid.
            this.Finish();
            Toast.MakeText(this, GetString(Resource.String.Toast_TemplateSaved), ToastLength.Short).Show();
        }
    }
}
