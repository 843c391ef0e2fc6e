using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Dialogs;
using UseCase.Boundary.Requests;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Editor of a voice report text, opened from a voice-alert control: the text field, a button
    /// that opens the macro keyboard (CustomKeyboardDialog), whose picks are added at the end of
    /// the text, and OK, which hands the text back to the caller and closes.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class CustomKeyboardActivity : AirWareActivity, ICustomKeyboardDataPass
    {
        private const string TEXT_EXTRA_INTENT_LABEL = "TEXT";

        /// <summary>
        /// The macro keyboard while it is open; the dialog closes itself through it.
        /// </summary>
        public static CustomKeyboardDialog _customKeyboardDialog;

        private static Action<string> _textDone;
        private EditText _editText;

        /// <summary>
        /// Opens the editor on the text; textDone receives the edited text when OK is pressed.
        /// </summary>
        public static void Show(Context context, string text, Action<string> textDone)
        {
            _textDone = textDone;
            var intent = new Intent(context, typeof(CustomKeyboardActivity));
            intent.PutExtra(TEXT_EXTRA_INTENT_LABEL, text);
            AirWareActivityManager.CurrentActivity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.CustomKeyboardActivity);
            _editText = FindViewById<EditText>(Resource.Id.customKeyboardText);
            _editText.Text = Intent.GetStringExtra(TEXT_EXTRA_INTENT_LABEL) ?? string.Empty;
            FindViewById<Button>(Resource.Id.customKeyboardMacroButton).Click += (sender, args) =>
            {
                _customKeyboardDialog = CustomKeyboardDialog.NewInstance(new Bundle());
                _customKeyboardDialog.Show(FragmentManager, "CustomKeyboardDialog");
            };
            FindViewById<Button>(Resource.Id.customKeyboardOkButton).Click += (sender, args) =>
            {
                _textDone?.Invoke(_editText.Text);
                _textDone = null;
                Finish();
            };
        }

        /// <summary>
        /// An empty string means the keyboard closed without a pick.
        /// </summary>
        public void OnDataPass(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                _editText.Text += data;
            }
        }
    }
}
