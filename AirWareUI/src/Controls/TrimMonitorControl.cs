/*
 * Displays each trim position for the current flight mode as a progress bar with a numeric label.
 * Construction first reads the flight mode and subscribes to trim events and flight mode changes.
 * It then inflates the extended or the plain layout, loads the OTF mapping and fills every bar
 * through RefreshTrims. A trim event updates one bar from the event's percentage, while a flight
 * mode change re-reads all percentages on a thread-pool thread and posts the bar writes to the UI
 * thread. Horizontal bars show negated values, and DisposeSubscriptions ends the two event
 * subscriptions.
 */
using System;
using System.Reactive.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

using IXInterface.Constants;

using Shared;
using Shared.DataStructures;
using Shared.Events;
using Android.OS;

namespace AirWare.UI.Controls
{
	internal class TrimMonitorControl : LinearLayout
	{
		private IObservable<TrimClickEvent> _trimClickObservable;
		private IObservable<FlightModeEvent> _flightModeChangedObservable;


		/// <summary>
		/// Flight mode used for every percentage lookup; it is set at construction and rewritten by
		/// the flight mode subscription before each full refresh.
		/// </summary>
		private int _fMode;
		/// <summary>
		/// InitializeViews and PerformTrimUpdate replace this instance; it gives
		/// UpdateProgressBarForTrim a table to query if a trim event arrives before InitializeViews
		/// runs.
		/// </summary>
		private OtfMappingTable _otfMapping = new OtfMappingTable();

		private LinearLayout _mainLayout;

		/// <summary>
		/// Decides the layout variant and whether the two extra horizontal bars are looked up; when
		/// it is false those fields stay null, so every use of them is guarded by this flag.
		/// </summary>
		bool ShowExtras => Globals.Features.HorizontalTrimsSupported;

        CustomProgressBar _lvProgressBar;
        CustomProgressBar _rhProgressBar;
        CustomProgressBar _rvProgressBar;
        CustomProgressBar _lhProgressBar;
        CustomProgressBar _leftProgressBar;
        CustomProgressBar _rightProgressBar;
        CustomProgressBar _leftHorProgressBar;
        CustomProgressBar _rightHorProgressBar;

		IDisposable _flightModeSubscription;
		IDisposable _trimClickSubScription;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="context"></param>
		public TrimMonitorControl(Context context)
			: base (context)
		{
			// The flight mode is read before the views are built, so RefreshTrims inside
			// InitializeViews looks up percentages for the current mode.
			InitializeFlightModeObservable();
			InitializeTrimEventObservable();
			InitializeViews(context);
		}

		/// <summary>
		/// Stops only the trim event and flight mode subscriptions made at construction; the owner
		/// must call it to end them.
		/// </summary>
		public void DisposeSubscriptions()
		{
			_flightModeSubscription?.Dispose();
			_trimClickSubScription?.Dispose();
		}

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="context"></param>
		/// <param name="attrs"></param>
		public TrimMonitorControl(Context context, IAttributeSet attrs) : base (context, attrs)
		{
			InitializeFlightModeObservable();
			InitializeTrimEventObservable();
			InitializeViews(context);
		}

		/// <summary>
		/// Function that subscribes to CPEvents and handles a trim update event.
		/// </summary>
		private void InitializeTrimEventObservable()
		{
			_trimClickObservable = Globals.cpEvents.GetTrimEventObservable();
			_trimClickSubScription = _trimClickObservable.Subscribe(UpdateProgressBarForTrim);
		}

		/// <summary>
		/// Updates the progress bar that matches the trim of the given trim event.
		/// </summary>
		/// <param name="evt"></param>
		private void UpdateProgressBarForTrim(TrimClickEvent evt)
		{
			// be default, we'll not invert the displayed trim value
			bool invert = false;
            CustomProgressBar progressBar = null;

			// map the logical trim of the event to its physical position
			switch (Util.TrimUtils.MapLogicalTrimToPhysical((Trim)evt.TrimId))
			{
				case 0:
					progressBar = _lvProgressBar;
					invert = ShouldInvertTrimForProgressBar(progressBar);
					break;
				case 1:
					progressBar = _lhProgressBar;
					invert = ShouldInvertTrimForProgressBar(progressBar);
					break;
				case 2:
					progressBar = _rvProgressBar;
					invert = ShouldInvertTrimForProgressBar(progressBar);
					break;
				case 3:
					progressBar = _rhProgressBar;
					invert = ShouldInvertTrimForProgressBar(progressBar);
					break;
				case 4:
					if (!_otfMapping.IsAssigned(DEVID.LVTRIM))
					{
						progressBar = _leftProgressBar;
                    }
                    break;
                case 5:
					if (!_otfMapping.IsAssigned(DEVID.RVTRIM))
					{
						progressBar = _rightProgressBar;
                    }
                    break;
                case 6:
					if (!_otfMapping.IsAssigned(DEVID.LRTRIM) && ShowExtras)
					{
						progressBar = _leftHorProgressBar;
						invert = ShouldInvertTrimForProgressBar(progressBar);
                    }
                    break;
                case 7:
					if (!_otfMapping.IsAssigned(DEVID.RRTRIM)  && ShowExtras)
					{
						progressBar = _rightHorProgressBar;
						invert = ShouldInvertTrimForProgressBar(progressBar);
						
                    }
                    break;
                default:
					progressBar = null;
                    break;
            }

			if (progressBar != null)
			{
                // For example, PercentAwayFromZero 25 becomes Progress -25 on a horizontal bar and
                // 25 otherwise; the top bars from cases 4 and 5 are never inverted.
                progressBar.Progress = invert ? -(evt.PercentAwayFromZero) : (evt.PercentAwayFromZero);
            }
        }

		void InitializeViews(Context context)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			if(ShowExtras)
				inflater.Inflate(Resource.Layout.TrimMonitorControlEx, this);
            else
                inflater.Inflate(Resource.Layout.TrimMonitorControl, this);

			//Theme engine
			int backgroundGray = Globals.Theme == AppTheme.Light
				? Resource.Color.BackgroundGrey
				: Resource.Color.themeDark;

			this._mainLayout = this.FindViewById<LinearLayout>(Resource.Id.MainLayout);
			this._mainLayout.SetBackgroundResource(backgroundGray);

			this._lvProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.CenterLeftTrimProgressBar);
			this._rhProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.BottomRightTrimProgressBar);
			this._rvProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.CenterRightTrimProgressBar);
			this._lhProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.BottomLeftTrimProgressBar);
			this._leftProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.TopLeftTrimProgressBar);
			this._rightProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.TopRightTrimProgressBar);

			if (ShowExtras)
			{
				this._leftHorProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.ExtraLeftTrimProgressBar);
				this._rightHorProgressBar = this.FindViewById<CustomProgressBar>(Resource.Id.ExtraRightTrimProgressBar);
			}

			// Loaded after the bars are found and before RefreshTrims, because each initial
			// percentage checks this table.
			this._otfMapping = Util.Utils.GetOtfMappingTable();
			RefreshTrims();
		}

		/// <summary>
		/// Each call reads every shown trim's percentage for the current flight mode and subscribes
		/// again to each bar's ProgressObservable to keep its label in step.
		/// </summary>
		public void RefreshTrims()
		{
			// left
			WireProgressToLabel(4, Resource.Id.TopLeftTrimProgressBar, Resource.Id.TopLeftTrimLabel);
			// inner left
			WireProgressToLabel(0, Resource.Id.CenterLeftTrimProgressBar, Resource.Id.CenterLeftTrimLabel);
			// bottom left
			WireProgressToLabel(1, Resource.Id.BottomLeftTrimProgressBar, Resource.Id.BottomLeftTrimLabel);
			// right
			WireProgressToLabel(5, Resource.Id.TopRightTrimProgressBar, Resource.Id.TopRightTrimLabel);
			// inner right
			WireProgressToLabel(2, Resource.Id.CenterRightTrimProgressBar, Resource.Id.CenterRightTrimLabel);
			// bottom right
			WireProgressToLabel(3, Resource.Id.BottomRightTrimProgressBar, Resource.Id.BottomRightTrimLabel);

            // horizontal left/right trims have their own screen control
            if (ShowExtras)
            {
                // horiz left
                WireProgressToLabel(6, Resource.Id.ExtraLeftTrimProgressBar, Resource.Id.ExtraLeftTrimLabel);
                // horiz right
                WireProgressToLabel(7, Resource.Id.ExtraRightTrimProgressBar, Resource.Id.ExtraRightTrimLabel);
            }
        }

		/// <summary>
		/// The trim argument is a physical position, mapped to its logical device before the
		/// lookup; each bar's range is then fixed at -100 to 100.
		/// </summary>
		void WireProgressToLabel(byte trim, int progressId, int labelId)
		{
            var bar = FindViewById<CustomProgressBar>(progressId);
			var label = FindViewById<TextView>(labelId);

			DEVID logicalTrimId = Util.TrimUtils.MapPhysicalToLogicalDevId(trim);
			int percent = this.GetTrimPercentageForTrim(logicalTrimId);

			bar.Progress = ShouldInvertTrimForProgressBar(bar) ? -percent : percent;
			bar.MaxPosition = 100;
			bar.MinPosition = -100;

			bar.ProgressObservable.Subscribe(value =>
			{
				// Label examples: 25 shows +25, -10 shows -10, 0 shows 0, and any value outside
				// -100 to 100 shows ---.
				string replaceSign = value > 0 ? "+" : "";
				string labelText = string.Empty;

				if (value >= -100 && value <= 100)
				{
					labelText = $"{replaceSign}{value}";
				}
				else
				{
					labelText = "---";
				}

				// The text is posted through the application's synchronization context so the
				// label is written on the UI thread, whatever thread the bar emits on.
				Application.SynchronizationContext.Post(_ => label.Text = labelText, null);

			});
		}

		private int GetTrimPercentageForTrim (DEVID trim)
		{	
			int percent = Globals.GetGenericModel().GetTrimPercentage(trim, _fMode);
			if(_otfMapping.IsAssigned(trim))
				percent = 32767; // trims assigned in the OTF mapping are shown centered
			return percent;
		}

		/// <summary>
		/// Horizontal trims are displayed inverted in the CP monitor control.
		/// </summary>
		private static bool ShouldInvertTrimForProgressBar(CustomProgressBar bar)
		{

			return bar.IsHorizontal;
		}

		/// <summary>
		/// Setup our observable for FlightMode updates
		/// </summary>
		private void InitializeFlightModeObservable()
		{
			// Seeds _fMode from the device's current flight mode position so lookups are correct
			// before any change event arrives.
			this._fMode = Globals.ixCp.GetDevicePosition(DEVID.FLIGHT_MODE);
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

			_flightModeSubscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
			   {
				   _fMode = flightModeEvent.FlightMode;
				   // The full refresh runs on a thread-pool thread; PerformTrimUpdate posts its
				   // bar writes back to the UI thread itself.
				   ThreadPool.QueueUserWorkItem(o => PerformTrimUpdate());
			   });
		}

		public void PerformTrimUpdate()
		{
			// The OTF mapping is reloaded first because its assignments decide which percentages
			// GetTrimPercentageForTrim overrides.
			_otfMapping = Util.Utils.GetOtfMappingTable();

			// Get the trim percentages
			DEVID l0 = Util.TrimUtils.MapPhysicalToLogicalDevId(0);
			DEVID l2 = Util.TrimUtils.MapPhysicalToLogicalDevId(2);
            DEVID l3 = Util.TrimUtils.MapPhysicalToLogicalDevId(1);
            DEVID l5 = Util.TrimUtils.MapPhysicalToLogicalDevId(3);

			var lvPercent = GetTrimPercentageForTrim(l0);
			var rvPercent = GetTrimPercentageForTrim(l2);
			var lhPercent = GetTrimPercentageForTrim(l3);
			var rhPercent = GetTrimPercentageForTrim(l5);

		    var leftPercent = GetTrimPercentageForTrim(DEVID.LVTRIM);    
		    var rightPercent = GetTrimPercentageForTrim(DEVID.RVTRIM);
		    
			// These stay 0 when ShowExtras is false; the extra bars do not exist then and are not
			// written.
			int leftHorPercent = 0;
			int rightHorPercent = 0;

			if (ShowExtras)
            {
                leftHorPercent = GetTrimPercentageForTrim(DEVID.LRTRIM);
                rightHorPercent = GetTrimPercentageForTrim(DEVID.RRTRIM);
            }


			// All lookups finish before posting, so only the bar writes run on the UI thread; the
			// top bars are set without inversion, as in UpdateProgressBarForTrim.
			Application.SynchronizationContext.Post(_ =>
			{
				// Update the trims
				_lvProgressBar.Progress = ShouldInvertTrimForProgressBar(_lvProgressBar) ? -lvPercent : lvPercent;
				_rvProgressBar.Progress = ShouldInvertTrimForProgressBar(_rvProgressBar) ? -rvPercent : rvPercent;
				_lhProgressBar.Progress = ShouldInvertTrimForProgressBar(_lhProgressBar) ? -lhPercent : lhPercent;
				_rhProgressBar.Progress = ShouldInvertTrimForProgressBar(_rhProgressBar) ? -rhPercent : rhPercent;

				_leftProgressBar.Progress = leftPercent;    
				_rightProgressBar.Progress = rightPercent;
				
				if (ShowExtras)
                {
					_leftHorProgressBar.Progress = ShouldInvertTrimForProgressBar(_leftHorProgressBar) ? -leftHorPercent : leftHorPercent;
					_rightHorProgressBar.Progress = ShouldInvertTrimForProgressBar(_rightHorProgressBar) ? -rightHorPercent : rightHorPercent;
                }
			}, null);
		}
	}
}
