/*
 * Shows a labelled text button that acts as a two-state toggle whose checked state only changes
 * its colours. The label comes from the tvb_btnLabel attribute. The layout is inflated in the
 * constructor, but the button is looked up, styled for the current state and wired to Click only
 * in OnFinishInflate, so the Text and Checked setters need that to have run.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using System;

using AndroidX.Core.Content;

namespace AirWare.UI.Controls
{
	internal class TestValueToggleButton : LinearLayout
	{
		string _labelText;
		TextView _button;
        bool _isChecked;

		public string Text
		{
			get { return _labelText; }
			set
			{
				_labelText = value;
				_button.Text = _labelText;
			}
		}

		public bool Checked 
		{ 
			get{ return _isChecked; }
			set { SetChecked(value); }
		}
		
		public event EventHandler Click;

		public TestValueToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.TestValueToggleButton, 0, 0);
			_labelText = styledAttrs.GetString(Resource.Styleable.TestValueToggleButton_tvb_btnLabel);
			styledAttrs.Recycle();
			InflateViews(context);
		}
			
		protected override void OnFinishInflate()
		{
			base.OnFinishInflate();
			FindControls();
            SetChecked(_isChecked);
            RegisterEventHandlers();
		}
				
		void FindControls()
		{
			_button = FindViewById<TextView>(Resource.Id.SwitchPosToggleButton);
			_button.Text = _labelText;
		}

		void RegisterEventHandlers()
		{
			// A click does not flip Checked; it only re-raises Click with this control as sender,
			// so the listener has to set Checked itself.
			_button.Click += (sender, args) =>
			{
				if (Click != null)
					Click(this, EventArgs.Empty);
			};
		}

        /// <summary>
        /// Checked paints the BurntOrange colour behind white text; unchecked uses the grey border
        /// drawable with BurntOrange text.
        /// </summary>
        void SetChecked(bool bIsChecked)
        {
            _isChecked = bIsChecked;
            var backgroundResource = _isChecked ? Resource.Color.BurntOrange : Resource.Drawable.border_box_grey;
            _button.SetBackgroundResource(backgroundResource);

            var colorResource = _isChecked ? Resource.Color.White : Resource.Color.BurntOrange;
            var color = new Android.Graphics.Color(ContextCompat.GetColor(Context, colorResource));
            _button.SetTextColor(color);
        }

		void InflateViews(Context context)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TestValueToggleButton, this);
		}
	}
}
