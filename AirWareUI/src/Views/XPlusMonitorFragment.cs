/*
 * Shows live servo outputs in eight monitor controls fed by runtime events from Globals.cpEvents.
 * OnCreateView finds the controls and subscribes, OnResume binds them and makes them visible, and
 * OnDestroy unbinds them and ends the subscription. Events that arrive while the fragment is
 * paused are dropped. At most one UI update is posted at a time, and events arriving while an
 * update is pending are dropped rather than queued.
 */
using System;
using System.Linq;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Shared.Events;
using Android.Views;
using Android.OS;
using System.Threading;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
	class XPlusMonitorFragment : AirWareFragment
	{
		/// <summary>
		/// Starts true, so events arriving before the first OnResume are ignored.
		/// </summary>
		bool _isPaused = true;


		private ChannelMonitorControl[] _channelMonitors;
		private IDisposable _servoMonitorSubscription;

		/// <summary>
		/// True while a UI update is posted but not yet run.
		/// </summary>
		private bool _updateActive;


		public override void OnResume()
		{
			base.OnResume();

			BindChannelMonitors();
			ResetMonitors();

			_isPaused = false;
		}

		#region

		/// <summary>
		/// Responsible for resetting all controls to default state
		/// </summary>
		private void ResetMonitors()
		{
			foreach (ChannelMonitorControl c in _channelMonitors)
			{
				c.Visibility = ViewStates.Visible;
			}
		}

		#endregion

		public override void OnDestroy()
		{
			base.OnDestroy();

			UnbindChannelMonitors();

            _servoMonitorSubscription?.Dispose();
        }

        public override void OnPause()
		{
			base.OnPause();

			_isPaused = true;
		}

		private void BindChannelMonitors()
		{
			if (_channelMonitors != null)
			{
				foreach (ChannelMonitorControl c in _channelMonitors)
				{
					c?.BindToChannel();
				}
			}
		}

		private void UnbindChannelMonitors()
		{
			if (_channelMonitors != null)
			{
				foreach (ChannelMonitorControl c in _channelMonitors)
				{
					c.UnbindFromChannel();
				}
			}
		}

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflated without a parent; the fragment manager attaches the returned view.
			Android.Views.View view = inflater.Inflate(Resource.Layout.XPlusMonitorFragment, null);

			_channelMonitors = FindServoMonitorControls(view);

			SubscribeToServoValueObservable();

			UpdateBkgColorForTheme(view, Resource.Id.XPlusMonFragmentLayout);

			return view;
		}


		private ChannelMonitorControl[] FindServoMonitorControls(Android.Views.View view)
		{
			// The array order follows XPlus1 to XPlus8. An id missing from the layout yields a
			// null entry, which the update loop skips.
			return new[] {
				Resource.Id.XPlus1,
				Resource.Id.XPlus2,
				Resource.Id.XPlus3,
				Resource.Id.XPlus4,
				Resource.Id.XPlus5,
				Resource.Id.XPlus6,
				Resource.Id.XPlus7,
				Resource.Id.XPlus8
			}.Select(view.FindViewById<ChannelMonitorControl>).ToArray();
		}

		private void SubscribeToServoValueObservable()
		{
			var cpEvents = Globals.cpEvents;

			if (cpEvents != null)
			{
				var runTimeDataObservable = cpEvents.GetRuntimeEventObservable();

                // Disposes the earlier subscription so that a recreated view does not receive
                // events twice.
                _servoMonitorSubscription?.Dispose();

				_servoMonitorSubscription = runTimeDataObservable.Subscribe(evt =>
				{
					// Ignore the event if the fragment is paused
					if (_isPaused)
						return;

					// A copy is made so the posted callback reads this event's values.
					var chData = new ushort[evt.ServoData.Length];

					for (var i = 0; i < evt.ServoData.Length; i++)
						chData[i] = evt.ServoData[i];

					if (_updateActive)
						return;

					_updateActive = true;

					Android.App.Application.SynchronizationContext.Post(_ =>
					{
						foreach (var c in _channelMonitors)   //update any monitors we are showing
						{
							if ((c != null) && (c.Visibility == ViewStates.Visible))
                            {
                                // Indexed by each control's ChannelNumber, not by its array
                                // position, so channel 12 reads chData[12].
                                c.SetValue(chData[(int)c.ChannelNumber]);
                            }
						}
						_updateActive = false;
					}, null);
				});
			}
		}
	}
}
