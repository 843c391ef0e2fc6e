/*
 * Shows a compact horizontal monitor for servo channels and, after a tap, a second page of eight
 * X-Plus channels. All twenty controls sit in one array: indexes 0 to 11 are servos and 12 to 19
 * are X-Plus, with _servosEnd and _xPlusEnd marking the bounds. Live values come from the runtime
 * event stream. Events are ignored while paused, and at most one UI update is queued at a time.
 * OnResume recomputes the servo count from the selected model and reapplies visibility for the
 * current page.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Util;
using Android.Views;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using ModelLib.GenericModel;
using Shared.Events;

namespace AirWare.UI.Views
{
	class ServoMonitorHorizontalFragment : AirWareFragment
	{
		private ChannelMonitorHorizontalCompactControl[] channelMonitorControls;
		private Model _selectedModel;
		private IDisposable _servoMonitorSubscription;
		private bool _isPaused = true;
		/// <summary>
		/// Which page is shown: false shows servos, true shows X-Plus. OnResume does not reset it,
		/// so the page survives a pause.
		/// </summary>
		private bool _isDisplayingXPlus = false;
		/// <summary>
		/// Exclusive end indexes into channelMonitorControls, set in FindChannelMonitorControls, so
		/// OnCreateView must run before OnResume uses them.
		/// </summary>
		private int _servosEnd;
		private int _xPlusEnd;
		/// <summary>
		/// Number of servo controls shown on the servo page, from 0 up to _servosEnd.
		/// </summary>
		private int _displayCount;
		private bool _updateActive = false;
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.ServoMonitorHorizontalFragment, null);
			channelMonitorControls = FindChannelMonitorControls(view);
			SubscribeToServoValueObservable();

			// Tapping the root view toggles between the servo and X-Plus pages.
			view.Click += OnClick;

			UpdateBkgColorForTheme(view, Resource.Id.ServoMonFragmentLayout);

			return view;
		}
		public override void OnResume()
		{
			base.OnResume();
			BindChannelMonitors();
			updateChannelMonitors();
			ResetMonitors();
			_isPaused = false;
		}

		public override void OnPause()
		{
			base.OnPause();
			_isPaused = true;
		}

		private void updateChannelMonitors()
		{
			_selectedModel = GetModel();
			// The count is capped at the number of servo controls, e.g. 8 requested gives 8, and
			// 16 gives 12, so X-Plus slots never show in servo mode.
			_displayCount = Convert.ToInt16(_selectedModel.MonitorChannelCount);
			_displayCount = Math.Min(_displayCount, _servosEnd);
		}

		private void ResetMonitors()
		{
			// On the X-Plus page all twelve servo controls hide and the eight X-Plus controls
			// show, whatever _displayCount is. For example, with _displayCount 8 the servo page
			// shows indexes 0-7 and hides 8-19.
			if (_isDisplayingXPlus)
			{
				for (int i = 0; i < _servosEnd; i++)
					channelMonitorControls[i].Visibility = ViewStates.Gone;
				for (int i = _servosEnd; i < _xPlusEnd; i++)
					channelMonitorControls[i].Visibility = ViewStates.Visible;
			}
			else
			{
				for (int i = 0; i < _displayCount; i++)
					channelMonitorControls[i].Visibility = ViewStates.Visible;
				for (int i = _displayCount; i < _xPlusEnd; i++)
					channelMonitorControls[i].Visibility = ViewStates.Gone;
			}
		}

		private void OnClick(object sender, EventArgs e)
		{
			if (_isDisplayingXPlus)
				_isDisplayingXPlus = false;
			else if (Globals.Features.XPlusSupported && _selectedModel.EnableXPlusAccess == 1)
				_isDisplayingXPlus = true;
			ResetMonitors();
		}

		private delegate ChannelMonitorHorizontalCompactControl findDel(int id);
		private ChannelMonitorHorizontalCompactControl[] FindChannelMonitorControls(View view)
		{
			var monitorsList = new System.Collections.Generic.List<ChannelMonitorHorizontalCompactControl>();
			findDel f = (int x) => { return view.FindViewById<ChannelMonitorHorizontalCompactControl>(x); };
			// These bounds match the add order below, twelve servo ids then eight X-Plus ids, so
			// changing either list requires changing them too.
			_servosEnd = 12;
			_xPlusEnd = 20;

			monitorsList.Add(f(Resource.Id.Servo1));
			monitorsList.Add(f(Resource.Id.Servo2));
			monitorsList.Add(f(Resource.Id.Servo3));
			monitorsList.Add(f(Resource.Id.Servo4));
			monitorsList.Add(f(Resource.Id.Servo5));
			monitorsList.Add(f(Resource.Id.Servo6));
			monitorsList.Add(f(Resource.Id.Servo7));
			monitorsList.Add(f(Resource.Id.Servo8));
			monitorsList.Add(f(Resource.Id.Servo9));
			monitorsList.Add(f(Resource.Id.Servo10));
			monitorsList.Add(f(Resource.Id.Servo11));
			monitorsList.Add(f(Resource.Id.Servo12));

			monitorsList.Add(f(Resource.Id.XPlus1));
			monitorsList.Add(f(Resource.Id.XPlus2));
			monitorsList.Add(f(Resource.Id.XPlus3));
			monitorsList.Add(f(Resource.Id.XPlus4));
			monitorsList.Add(f(Resource.Id.XPlus5));
			monitorsList.Add(f(Resource.Id.XPlus6));
			monitorsList.Add(f(Resource.Id.XPlus7));
			monitorsList.Add(f(Resource.Id.XPlus8));

			return monitorsList.ToArray();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			UnbindChannelMonitors();
			_servoMonitorSubscription?.Dispose();
		}

		private void BindChannelMonitors()
		{
			foreach (var control in channelMonitorControls)
			{
				control.BindToChannel();
			}
		}

		private void UnbindChannelMonitors()
		{
			if (channelMonitorControls != null)
			{
				foreach (var control in channelMonitorControls)
				{
					control.UnbindFromChannel();
				}
			}
		}
		private void SubscribeToServoValueObservable()
		{
			var events = Globals.cpEvents;
			if (events is null) return;
			var observable = events.GetRuntimeEventObservable();

			_servoMonitorSubscription?.Dispose();
			_servoMonitorSubscription = observable.Subscribe(evt =>
			   {
				   if (_isPaused) return;
				   // Copies the values before the pending-update check; the posted callback reads
				   // this copy.
				   var chData = new ushort[evt.ServoData.Length];
				   for (int i = 0; i < evt.ServoData.Length; i++)
				   {
					   chData[i] = evt.ServoData[i];
				   }

				   // While a post is pending, later events are dropped; the UI callback clears the
				   // flag after it has applied the values.
				   if (_updateActive) return;
				   _updateActive = true;
				   Android.App.Application.SynchronizationContext.Post(_ =>
					{
						foreach (var chart in channelMonitorControls)
						{
							if (chart != null && (chart.Visibility == ViewStates.Visible))
							{
								// Values are indexed by each control's ChannelNumber, not by its
								// array slot.
								chart.SetValue(chData[chart.ChannelNumber]);
							}
						}
						_updateActive = false;
					}, null);
			   });
		}
		private Model GetModel()
		{
			return Globals.GlobalModelCache.getSelectedModel();
		}
	}
}
