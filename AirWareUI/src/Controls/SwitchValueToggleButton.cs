/*
 * Wraps a ToggleButton and an indicator view as one labelled control whose label and pos value
 * come from XML attributes. The Text, Checked, Active and Enabled setters run directly on the main
 * thread and are otherwise posted to it. Background and text colours are worked out from Checked,
 * Enabled and Active together, and are applied whenever one of them changes.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;

namespace AirWare.UI.Controls
{
    class SwitchValueToggleButton : LinearLayout
    {
        /// <summary>
        /// Only affects the enabled, unchecked look: inactive buttons get the diagonal lines
        /// background.
        /// </summary>
        private bool _active = true;
        private string _labelText;
        /// <summary>
        /// Read from the pos attribute, defaulting to 0; there is no setter.
        /// </summary>
        private int _posValue;
        private ToggleButton _button;
        private View _activeIndicator;

        public int Pos
        {
            get { return _posValue; }
        }

        /// <summary>
        /// TextOn and TextOff are both set, so the label stays the same in both checked states.
        /// </summary>
        public string Text
        {
            get { return _labelText; }
            set
            {
                // Views may only be touched on the main looper's thread; calls from other threads
                // are posted and applied later.
                if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    _labelText = value;
                    _button.TextOff = _labelText;
                    _button.TextOn = _labelText;
                    _button.Text = _labelText;
                }
                else
                {
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        _labelText = value;
                        _button.TextOff = _labelText;
                        _button.TextOn = _labelText;
                        _button.Text = _labelText;
                    }, null);
                }
            }
        }

        /// <summary>
        /// Handlers attach to the inner ToggleButton, so clicks on the rest of the layout do not
        /// raise them.
        /// </summary>
        public event EventHandler Click
        {
            add { _button.Click += value; }
            remove { _button.Click -= value; }
        }

        public bool Checked
        {
            get { return _button.Checked; }
            set 
            {
                if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    _button.Checked = value;
                }
                else
                {
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        _button.Checked = value;
                    }, null);
                }
                
            }
        }

        public bool Active
        {
            get { return _active; }
            set 
            {
                if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    _active = value;
                    UpdateButtonColors();
                }
                else
                {
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        _active = value;
                        UpdateButtonColors();
                    }, null);
                }
                
            }
        }

        /// <summary>
        /// Reports and sets the inner button's state, not the layout's own base.Enabled.
        /// </summary>
        public override bool Enabled
        {
            get { return _button.Enabled; } 
            set 
            {   
                if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    _button.Enabled = value;
                    UpdateButtonColors();
                }
                else
                {
                    Android.App.Application.SynchronizationContext.Post(_ =>
                    {
                        _button.Enabled = value;
                        UpdateButtonColors();
                    }, null);
                }
                
            }
        }

        /// <summary>
        /// Attributes are read before inflation so that FindControls can apply the label when
        /// OnFinishInflate runs.
        /// </summary>
        public SwitchValueToggleButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchValueToggleButton, 0, 0);
            _labelText = a.GetString(Resource.Styleable.SwitchValueToggleButton_btnLabel);
            _posValue = a.GetInteger(Resource.Styleable.SwitchValueToggleButton_pos, 0);
            a.Recycle();

            InflateViews(context);
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            FindControls();
            RegisterEventHandlers();
        }

        private void FindControls()
        {
            _button = FindViewById<ToggleButton>(Resource.Id.ToggleButton);
            _button.TextOff = _labelText;
            _button.TextOn = _labelText;
            _button.Text = _labelText;
            _activeIndicator = FindViewById<View>(Resource.Id.ActiveIndicator);
        }

        private void RegisterEventHandlers()
        {
            // Recolours on every checked change, including user taps.
            _button.CheckedChange += ((sender, args) => UpdateButtonColors());
        }

        /// <summary>
        /// Serves both as a background resource and as a colour resource for the unchecked text.
        /// </summary>
        private int CheckedColor => (Enabled) ? Resource.Color.BurntOrange : Resource.Color.LightGrey;

        private int NotCheckedColor => (Enabled)
            ? (Active ? Resource.Drawable.border_box_grey : Resource.Drawable.diagonal_lines)
            : Resource.Drawable.border_box_grey;

        /// <summary>
        /// Enabled and checked gives a BurntOrange background with White text. Enabled, unchecked
        /// and inactive gives diagonal_lines with BurntOrange text. Disabled and unchecked gives
        /// border_box_grey with LightGrey text. Colours are first applied on the first change.
        /// </summary>
        private void UpdateButtonColors()
        {
            int bgRes = Checked ? CheckedColor : NotCheckedColor;
            _button.SetBackgroundResource(bgRes);
            bgRes = (Checked) ? Resource.Color.White : CheckedColor;
            Color textColor = new Color(ContextCompat.GetColor(Context, bgRes));
            _button.SetTextColor(textColor);
        }

        private void InflateViews(Context context)
        {
            LayoutInflater inflator =
                (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.SwitchValueToggleButton, this);
        }

        /// <summary>
        /// Always posts, even on the main thread, so the change lands later. Invisible keeps the
        /// indicator's space in the layout.
        /// </summary>
        public void SetIndicatorVisible(bool visible)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                _activeIndicator.Visibility = (visible) ? ViewStates.Visible : ViewStates.Invisible;
            }, null);
        }
    }
}
