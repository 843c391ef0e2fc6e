/*
 * Compound input field that inflates an EditText with a pencil icon, forwards its enabled state
 * and text events to the inner EditText, and can hold back normal text input until the first tap.
 * With the isFirstOnScreen attribute set, the field starts with no input type and switches to
 * normal typing, focus and a forced soft keyboard on its first click. SetMaxLength works with that
 * delay through _initialInputType.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using static Android.Widget.TextView;

namespace AirWare.UI.Controls {
    public class EditTextWithIcon : RelativeLayout {
        private readonly bool _isFirstOnScreen;
        private ImageView _pencilIcon;
        private bool _normalSetupComplete;
        /// <summary>
        /// Input type that NormalSetup applies. SetMaxLength replaces it while setup is still
        /// pending, so the delayed setup does not undo that choice.
        /// </summary>
        private InputTypes _initialInputType = InputTypes.TextFlagCapWords;

        public EditTextWithIcon(Context context, IAttributeSet attrs) : base(context, attrs) {
            InitializeViews(context);
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.EditTextWithIcon);
            _isFirstOnScreen = a.GetBoolean(Resource.Styleable.EditTextWithIcon_isFirstOnScreen, false);
            a.Recycle();
        }

        public EditText EditText { get; private set; }

        public override bool Enabled {
            get => EditText.Enabled;
            set {
                EditText.Enabled = value;
                _pencilIcon.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public event EventHandler<AfterTextChangedEventArgs> TextChanged {
            add => EditText.AfterTextChanged += value;
            remove => EditText.AfterTextChanged -= value;
        }

        public event EventHandler<EditorActionEventArgs> TextDone {
            add => EditText.EditorAction += value;
            remove => EditText.EditorAction -= value;
        }


        private void InitializeViews(Context context) {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.EditTextWithIcon, this);
        }

        /// <summary>
        /// EditText and the icon are looked up only here, so every member that uses them needs this
        /// to have run first.
        /// </summary>
        protected override void OnFinishInflate() {
            base.OnFinishInflate();
            EditText = FindViewById<EditText>(Resource.Id.EditText);
            _pencilIcon = FindViewById<ImageView>(Resource.Id.EditIcon);
            if (_isFirstOnScreen) {
                // A Null input type leaves the field without text input until Clicked runs
                // NormalSetup.
                EditText.InputType = InputTypes.Null;
                EditText.Click += Clicked;
            }
            else { NormalSetup(); }
        }

        private void Clicked(object sender, EventArgs e) {
            NormalSetup();

            EditText.RequestFocus();
            var mgr = (InputMethodManager)Android.App.Application.Context.GetSystemService(Context.InputMethodService);
            mgr.ShowSoftInput(EditText, ShowFlags.Forced);
            // Unsubscribing makes this a one-time switch; later clicks are handled by the EditText
            // alone.
            EditText.Click -= Clicked;
        }

        private void NormalSetup() {
            _normalSetupComplete = true;
            EditText.InputType = _initialInputType;
            // Assigning Enabled to itself syncs the icon visibility.
            var e = Enabled;
            Enabled = e; // makes the visibility of the icon Correct  
        }

        public void SetMaxLength(int maxLenght = 10000) {
            // SetFilters replaces any existing filters with this single length limit.
            EditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxLenght) });

            if (_normalSetupComplete) {
                EditText.InputType = InputTypes.TextFlagNoSuggestions;
            }
            else {
                _initialInputType = InputTypes.TextFlagNoSuggestions;
            }
        }

        public void SetMaxLines(int maxLines = 10000) {
            EditText.SetMaxLines(maxLines);
        }

        public void Number() {
            EditText.SetRawInputType(InputTypes.ClassNumber);
        }

        public void SetKeyboardType() {
            EditText.InputType = InputTypes.TextFlagCapWords;
        }
    }
}
