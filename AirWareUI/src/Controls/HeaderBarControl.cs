/*
 * Builds the screen header: a title, a back button, an optional help icon and, on the right,
 * either an overflow menu button or the selected model's name and image. The constructor inflates
 * the layout and reads the title, back label and back visibility attributes. OnFinishInflate then
 * finds the child views, copies those values onto them, wires the back, help and menu handlers and
 * fills in the model info. Back presses, long presses and menu choices go to
 * AirWareActivityManager.CurrentActivity, and help taps raise HelpIconClick with the current help
 * type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Java.Util;
using ModelLib.GenericModel;
using Shared;

namespace AirWare.UI.Controls
{
    public class HeaderBarControl : ConstraintLayout
    {
        #region Properites

        private Context _context;
        private TextView _titleTextView;

        private string _title;

        /// <summary>
        /// Raised on both a normal and a long press of back, before the current activity is told.
        /// </summary>
        public event EventHandler backButtonClick;
        public event EventHandler<HelpType> HelpIconClick;

        /// <summary>
        /// Disabled hides the help icon, Simple shows a disabled-looking icon that stays clickable,
        /// and Detailed shows the normal icon.
        /// </summary>
        public enum HelpType
        {
            Disabled,
            Simple,
            Detailed
        };
        private Button _backButton;
        private bool _backButtonVisible;

        private TextView _CurrentModelNameText;
        private ImageView _CurrentModelImage;
        private ImageView _helpButton;
        private HelpType _helpType;

        private string BackButtonLabel { get; set; }

        /// <summary>
        /// Menu resource id for the overflow popup; 0 means no menu, and the model info shows
        /// instead.
        /// </summary>
        private int MoreMenu { get; set; }

        /// <summary>
        /// Acts only on a change, so assigning Disabled while the field still holds its default
        /// Disabled leaves the icon as the layout set it.
        /// </summary>
        public HelpType HelpIconType
        {
            get => _helpType;
            set
            {
                if (_helpType != value)
                {
                    _helpType = value;
                    if (_helpType == HelpType.Detailed)
                    {
                        _helpButton.Visibility = ViewStates.Visible;
                        _helpButton.SetImageResource(Resource.Drawable.icon_help_32);
                    }
                    else if (_helpType == HelpType.Simple)
                    {
                        _helpButton.Visibility = ViewStates.Visible;
                        _helpButton.SetImageResource(Resource.Drawable.icon_help_32_disabled);
                    }
                    else
                    {
                        _helpButton.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// The text view is null until OnFinishInflate, so a value set from the constructor is only
        /// stored here and copied onto the view there.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                if (_titleTextView != null)
                {
                    _titleTextView.Text = Title;
                    _titleTextView.Invalidate();
                }
            }
        }

        /// <summary>
        /// As with Title, a value set before OnFinishInflate is stored here and applied to the
        /// button once it is found.
        /// </summary>
        public bool BackButtonVisible
        {
            get => _backButtonVisible;
            set
            {
                _backButtonVisible = value;
                if (_backButton != null)
                {
                    _backButton.Visibility = _backButtonVisible ? ViewStates.Visible : ViewStates.Gone;
                    _backButton.Invalidate();
                }
            }
        }

        private ImageView MoreButton { get; set; }
        #endregion

        /// <summary>
        /// Inflates before reading attributes; Title and BackButtonVisible only store their values
        /// at this point because the child view fields are still unset. A missing back label falls
        /// back to the localized Back string.
        /// </summary>
        public HeaderBarControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            _context = context;
            InitializeViews(context);

            var attrsNew = context.ObtainStyledAttributes(attrs, Resource.Styleable.HeaderBarControl);
            Title = attrsNew.GetString(Resource.Styleable.HeaderBarControl_headerTitle);
            BackButtonLabel = attrsNew.GetString(Resource.Styleable.HeaderBarControl_backButtonLabel) ?? Resources.GetString(Resource.String.Back_Label);
            BackButtonVisible = attrsNew.GetBoolean(Resource.Styleable.HeaderBarControl_backButtonVisible, true);
            attrsNew.Recycle();
        }

        /// <summary>
        /// Inflation exceptions are logged and not rethrown.
        /// </summary>
        private void InitializeViews(Context context)
        {
            try
            {
                _context = context;
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                inflater.Inflate(Resource.Layout.HeaderBarControl, this);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Views must be found before the back button, menu and model info can be set up.
        /// </summary>
        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            FindControlsAndInflateValuesFromAttributes();
            SetupBackButton();
            SetupMoreMenu();
            UpdateSelectedModelText();
        }

        protected void FindControlsAndInflateValuesFromAttributes()
        {
            MoreButton = FindViewById<ImageButton>(Resource.Id.HeaderBarMoreButton);
            MoreButton.Click += MoreButtonClick;

            _titleTextView = FindViewById<TextView>(Resource.Id.HeaderBarTitle);
            _titleTextView.Text = Title;

            _backButton = FindViewById<Button>(Resource.Id.HeaderBarBackButton);
            _backButton.Text = BackButtonLabel;
            _backButton = FindViewById<Button>(Resource.Id.HeaderBarBackButton);
            _backButton.Visibility = BackButtonVisible ? ViewStates.Visible : ViewStates.Gone;
            _CurrentModelNameText = FindViewById<TextView>(Resource.Id.CurrentModelNameText);
            _CurrentModelImage = FindViewById<ImageView>(Resource.Id.CurrentModelImage);

            _helpButton = FindViewById<ImageView>(Resource.Id.HelpButton);
            _helpButton.Click += HandleHelpButton_Click;

            // For locales whose language code does not contain en, long back labels are shrunk or
            // cut to fit beside the title.
            if (!Locale.Default.Language.ToLower().Trim().Contains("en"))
            {
                if (BackButtonLabel != null)
                {
                    // A null Title throws inside this try, and the remaining sizing steps are
                    // skipped silently.
                    try
                    {
                        // For example, a 25-character label with a 23-character title gets size
                        // 12.5 and is cut to 22 characters plus two dots. With a title of 24 or
                        // more characters it is cut to 20 plus two dots.
                        if (BackButtonLabel.Length >= 15)
                        {
                            _backButton.TextSize = 12.5f;
                            if (Title.Length >= 22 && _backButton.Text.Length >= 22)
                            {
                                if (Title.Length < 24)
                                    _backButton.Text = _backButton.Text.Substring(0, 22) + "..";
                                else
                                    _backButton.Text = _backButton.Text.Substring(0, 20) + "..";
                            }
                        }
                        if (Title.Length > 30)
                        {
                            _titleTextView.TextSize = (float)13.5;
                        }
                        // If title and label together exceed 52 characters, the label falls back
                        // to the short localized Back string, replacing any cut made above.
                        if (Title.Length + BackButtonLabel.Length > 52)
                        {
                            _backButton.Text = Resources.GetString(Resource.String.Back_Label);     // "Back"
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Elapsed-realtime time of the last accepted back click; starting at 0 lets the first
        /// click through.
        /// </summary>
        private long mLastClickTime;

        private void HandleHelpButton_Click(object sender, EventArgs e)
        {
            HelpIconClick?.Invoke(this, _helpType);
        }

        protected void SetupBackButton()
        {
            var backButton = FindViewById<Button>(Resource.Id.HeaderBarBackButton);
            backButton.Click += (sender, args) =>
            {
                // Clicks arriving within the double-click waiting time of the last accepted one
                // are ignored, so a quick double tap goes back once.
                if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                {
                    return;
                }
                mLastClickTime = SystemClock.ElapsedRealtime();
                backButtonClick?.Invoke(this, new EventArgs());
                AirWareActivityManager.CurrentActivity?.HeaderBackAction();
            };

            // A long press returns to the dashboard; ClearTop closes the activities above an
            // existing dashboard instance in the task.
            backButton.LongClick += (sender, args) =>
            {
                if (AirWareActivityManager.CurrentActivity != null)
                {
                    SollazaLogger.WriteLine(AirWareActivityManager.CurrentActivity.Class.SimpleName + ".LongClickBack()");
                }
                backButtonClick?.Invoke(this, new EventArgs());
                var i = new Intent(AirWareActivityManager.CurrentActivity, typeof(DashboardActivity));
                i.AddFlags(ActivityFlags.ClearTop);
                AirWareActivityManager.CurrentActivity.StartActivity(i);
            };
        }

        /// <summary>
        /// The id is a menu resource id; SetupMoreMenu treats any id above 0 as a menu and swaps
        /// the model info for the more button.
        /// </summary>
        public void SetMenu(int menuId)
        {
            MoreMenu = menuId;

            SetupMoreMenu();
        }

        private readonly List<int> _hiddenMenuItems = new List<int>();
        /// <summary>
        /// Keeps each hidden id once. The list is applied whenever a popup is built, so a change
        /// shows the next time the menu opens.
        /// </summary>
        public void SetMenuItemVisibility(int itemId, bool visible)
        {
            if (!visible)
            {
                if (!_hiddenMenuItems.Contains(itemId))
                {
                    _hiddenMenuItems.Add(itemId);
                }
            }
            else
            {
                if (_hiddenMenuItems.Contains(itemId))
                {
                    _hiddenMenuItems.Remove(itemId);
                }
            }
        }

        private void SetupMoreMenu()
        {
            if (MoreMenu > 0)
            {
                ShowMoreButton();
            }
            else
            {
                HideMoreButton();
            }
        }

        /// <summary>
        /// The more button and the model info share the right side and are shown alternately.
        /// </summary>
        private void ShowMoreButton()
        {
            MoreButton.Visibility = ViewStates.Visible;
            _CurrentModelNameText.Visibility = ViewStates.Gone;
            _CurrentModelImage.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Inflates a fresh popup on each tap, anchored to the tapped button, so hidden items and
        /// menu changes are reapplied every time. Hidden ids that are not in the menu are skipped.
        /// </summary>
        private void MoreButtonClick(object button, EventArgs e)
        {
            var popup = new PopupMenu(AirWareActivityManager.CurrentActivity, (View)button);
            popup.Inflate(MoreMenu);

            foreach (var menuItemId in _hiddenMenuItems)
            {
                var item = popup.Menu.FindItem(menuItemId);
                item?.SetVisible(false);
            }

            popup.MenuItemClick += MenuItemClick;

            popup.DismissEvent += (s2, arg2) =>
            {
            };

            popup.Show();
        }

        /// <summary>
        /// Forwards the chosen item id to the current activity; nothing happens when there is none.
        /// </summary>
        private void MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            var currentActivity = AirWareActivityManager.CurrentActivity;

            currentActivity?.MenuItemClicked(e.Item.ItemId);
        }

        private void HideMoreButton()
        {
            MoreButton.Visibility = ViewStates.Gone;

            _CurrentModelNameText.Visibility = ViewStates.Visible;
            _CurrentModelImage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides both alternatives; a later SetMenu call shows one of them again.
        /// </summary>
        public void HideRightSideControls()
        {
            MoreButton.Visibility = ViewStates.Gone;

            _CurrentModelNameText.Visibility = ViewStates.Gone;
            _CurrentModelImage.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Without a selected model, or with one that has no image, the name is set to null and the
        /// bundled model_1 image is used. Otherwise Utils.LoadImage loads the model's image with
        /// its category.
        /// </summary>
        private void UpdateSelectedModelText()
        {
            var model = Globals.GlobalModelCache.getSelectedModel();

            _CurrentModelNameText.Text = model?.Name;

            if (model == null || model.Image == null)
            {
                _CurrentModelImage.SetImageResource(ModelImageResourceNames.FindImage("model_1"));
            }
            else
            {
                Util.Utils.LoadImage(_context, _CurrentModelImage, model.Image, model.Category, false);
            }
        }
    }
}
