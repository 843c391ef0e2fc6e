/*
 * Wraps a name label and three AirWareSpinner pickers (step size, mode, type) in one inflated
 * layout. Each spinner's selected integer value and option table is exposed as a property, and the
 * step-size spinner also exposes its enabled state. Each spinner's ItemSelected is re-raised as
 * StepChanged, ModeChanged or TypeChanged, with this control as sender and the same key/value
 * pair. The constructor inflates the layout into the control, but the view fields are only set in
 * OnFinishInflate. Every property and event relay therefore depends on that step having run.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
	internal class TrimSetupControl : LinearLayout
	{
		public event EventHandler<KeyValuePair<string, int>> StepChanged;
		public event EventHandler<KeyValuePair<string, int>> ModeChanged;
		public event EventHandler<KeyValuePair<string, int>> TypeChanged;

		private TextView _nameView;
		private AirWareSpinner _stepSizeSpinner;
		private AirWareSpinner _modeSpinner;
		private AirWareSpinner _typeSpinner;

		public string Name
		{
			get { return _nameView.Text; }
			set { _nameView.Text = value; }
		}

		public int Steps
		{
			get { return _stepSizeSpinner.SelectedItem.Value; }
			set { _stepSizeSpinner.SetSelectedItem(value, false); }
		}
		
		public int Mode
		{
			get { return _modeSpinner.SelectedItem.Value; }
			set { _modeSpinner.SetSelectedItem(value, false); }
		}

		public int Type
		{
			get { return _typeSpinner.SelectedItem.Value; }
			set { _typeSpinner.SetSelectedItem(value, false); }
		}
		
		public bool StepsEnabled
		{
			get { return _stepSizeSpinner.Enabled; }
			set { _stepSizeSpinner.Enabled = value; }
		}

		public Dictionary<string, int> StepOptions
		{
			get { return _stepSizeSpinner.GetOptions(); }
			set { _stepSizeSpinner.SetOptions(value, true); }
		}
		
		public Dictionary<string, int> ModeOptions
		{
			get { return _modeSpinner.GetOptions(); }
			set { _modeSpinner.SetOptions(value, true); }
		}

		public Dictionary<string, int> TypeOptions
		{
			get { return _typeSpinner.GetOptions(); }
			set { _typeSpinner.SetOptions(value, true); }
		}

		public bool TypeIsVisible
		{
			get { return _typeSpinner.Visibility == ViewStates.Visible; }
			// Invisible, unlike Gone, keeps the type spinner's space in the layout, so the other
			// views don't shift when it is hidden.
			set { _typeSpinner.Visibility = value ? ViewStates.Visible : ViewStates.Invisible; }
		}

		public TrimSetupControl(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
			inflater.Inflate(Resource.Layout.TrimSetupControl, this);
		}

		protected override void OnFinishInflate()
		{
			// Runs after the constructor's inflation has added the child views, so these lookups
			// find them; the handlers attached here are what feed the three public events.
			_nameView = FindViewById<TextView>(Resource.Id.trimName);
			_stepSizeSpinner = FindViewById<AirWareSpinner>(Resource.Id.stepSizeSpinner);
			_modeSpinner = FindViewById<AirWareSpinner>(Resource.Id.modeSpinner);
			_typeSpinner = FindViewById<AirWareSpinner>(Resource.Id.typeSpinner);

			_stepSizeSpinner.ItemSelected += OnStepSizeChange;
			_modeSpinner.ItemSelected += OnModeChange;
			_typeSpinner.ItemSelected += OnTypeChange;
		}

		private void OnStepSizeChange(object sender, KeyValuePair<string, int> args)
		{
			StepChanged?.Invoke(this, args);
		}
		
		private void OnModeChange(object sender, KeyValuePair<string, int> args)
		{
			ModeChanged?.Invoke(this, args);
		}

		private void OnTypeChange(object sender, KeyValuePair<string, int> args)
		{
			TypeChanged?.Invoke(this, args);
		}
	}
}
