/*
 * An activity for editing the note text of the model currently selected in the global model cache.
 * OnCreate loads that model, fills the note field from it with the cursor at the end, and wires
 * the buttons. Save writes the text back to the cached model and closes. The keyboard's Done
 * action also saves but keeps the screen open. Remove only clears the field, and cancel closes
 * without writing.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using AirWare.UI.Controls;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    // Note this activity differs from most other activities in that it doesnt inherit from modelactivitybase.
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Theme = "@style/AppTheme")]
    public class ModelProfileNoteActivity : TimerContentActivity
    {
        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";
        public static string NEWLY_SELECTED_MODEL_ID = "NEWLY_SELECTED_MODEL_ID";

        private HeaderBarControl _headerBar;

        private Model _model;
        private Button _removebtn;
        private Button _cancelbtn;
        private Button _savebtn;
        private EditTextWithIcon _notetxt;
        public int ModelSlotNumber { get; set; }
        private int textLength;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.ModelProfileNoteActivity);
            // The slot number comes from the NEWLY_SELECTED_MODEL_ID extra and defaults to 0 when
            // it is absent.
            ModelSlotNumber = Intent.GetIntExtra(NEWLY_SELECTED_MODEL_ID, 0);

            _model = GetModel();
            FindControls();
            SetupEventHandlers();
        }

        private void FindControls()
        {

            _headerBar = FindViewById<HeaderBarControl>(Resource.Id.ModelProfileHeaderBar);
            _removebtn = FindViewById<Button>(Resource.Id.ActivityButtonLeft);
            _cancelbtn = FindViewById<Button>(Resource.Id.ActivityButtonCenter);
            _savebtn = FindViewById<Button>(Resource.Id.ActivityButtonRight);

            _notetxt = FindViewById<EditTextWithIcon>(Resource.Id.modelNoteTxt);
            _notetxt.EditText.Text = _model.ModelNoteText;
            textLength = _notetxt.EditText.Text.Length;
            // Placing the selection at the text length puts the cursor after the existing note.
            _notetxt.EditText.SetSelection(textLength, textLength);
            _notetxt.EditText.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;

            _notetxt.EditText.EditorAction += (sender, e) =>
            {
                // have to use action id here.. because this eats the newline
                if (e.ActionId == ImeAction.Done)
                {
                    Model model = GetModel();
                    model.ModelNoteText = _notetxt.EditText.Text;
                    Toast.MakeText(this, GetString(Resource.String.Toast_ModelNoteSaved), ToastLength.Long).Show();
                    e.Handled = false;
                }
                else
                {
                    e.Handled = false;
                }
            };


        }

        private Model GetModel()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();
            return model;
        }

        private void SetupEventHandlers()
        {
            _removebtn.Click += (sender, args) => //Remove button
             {
                 // Only the field is cleared; the stored note changes only when Save or Done
                 // writes this empty text.
                 _notetxt.EditText.Text = "";
             };

            _cancelbtn.Click += (sender, args) => //Cancel button
            {
                Finish();
            };

            _savebtn.Click += (sender, args) => //Save button saves note to the selected model
            {
                // Writes to the cached model looked up by the selected model's slot number, then
                // confirms and closes.
                Globals.GlobalModelCache.getModel(GetModel().ModelSlotNumber).ModelNoteText = _notetxt.EditText.Text;
                Toast.MakeText(this, GetString(Resource.String.Toast_ModelNoteSaved), ToastLength.Long).Show();
                Finish();
            };


        }
    } // ModelProfileNoteActivity
}
