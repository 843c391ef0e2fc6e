/*
 * Two-step reverse-throttle confirmation dialog. The first step warns the user and offers cancel
 * and proceed. Cancel broadcasts false and closes the activity. Proceed broadcasts true, sets a
 * flag and rebuilds the same activity with follow-up text and a single close button. Both steps
 * leave IsLongClickEnable false, so the right button reacts to a plain tap.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.Util;
using System;

namespace AirWare.UI.Views.Dialogs
{
	[Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
	internal class ThrottleReverseDialogActivity : DialogActivity
	{
		/// <summary>
		/// Chooses which configuration GetDialogConfiguration returns.
		/// </summary>
		private bool _userDecidedToProceed = false;
		/// <summary>
		/// Time of the last accepted proceed tap, in milliseconds since boot.
		/// </summary>
		private long mLastClickTime = 0;

		protected override DialogConfiguration GetDialogConfiguration()
		{
			return _userDecidedToProceed ? GetPostThrottleReverseWarningConfiguration() : GetThrottleReverseWarningConfiguration();
		}

		private DialogConfiguration GetThrottleReverseWarningConfiguration()
		{
			return new DialogConfiguration
			{
				TitleText = Resources.GetString(Resource.String.AirWare_18241_18612),
				SubtitleText = Resources.GetString(Resource.String.AirWare_16844_13327) + " " + Resources.GetString(Resource.String.AirWare_18243_18622),
				MessageText = Resources.GetString(Resource.String.AirWare_18244_18627) ?? "",
				LeftButtonConfig = new DialogConfiguration.ButtonConfig
				{
					Text = Resources.GetString(Resource.String.AirWare_13755_8814),
					Action = () =>
					{
						BroadcastUserDecision(false);
						Finish();
					}
				},
				RightButtonConfig = new DialogConfiguration.ButtonConfig
				{
					Text = Resources.GetString(Resource.String.AirWare_13754_8812),
					Action = () =>
					{
						// Ignores proceed taps within the waiting time of the previous accepted
						// one. For example, with a 1000 ms wait, a last tap at 5000 and a new one
						// at 5400, 400 is less than 1000, so the tap is dropped and nothing is
						// broadcast twice.
						if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
						{
							return;
						}
						mLastClickTime = SystemClock.ElapsedRealtime();
						BroadcastUserDecision(true);
						_userDecidedToProceed = true;
						// The flag is set first, so this rebuild picks the follow-up
						// configuration.
						SetupDialogFromConfiguration();
					}
				}
			};
		}

		/// <summary>
		/// The empty right button config has no text, so setup hides that button and the divider.
		/// </summary>
		private DialogConfiguration GetPostThrottleReverseWarningConfiguration()
		{
			return new DialogConfiguration
			{
				TitleText = Resources.GetString(Resource.String.AirWare_18241_18612),
				SubtitleText = Resources.GetString(Resource.String.AirWare_19649_23385) ?? "",
				MessageText = Resources.GetString(Resource.String.AirWare_19650_23390) + " " + Resources.GetString(Resource.String.AirWare_19651_23395),
				LeftButtonConfig = new DialogConfiguration.ButtonConfig
				{
					Text = Resources.GetString(Resource.String.AirWare_33151_106814),
					Action = CloseAction()
				},
				RightButtonConfig = new DialogConfiguration.ButtonConfig()
			};
		}

		/// <summary>
		/// Sent through LocalBroadcastManager, so only receivers in this app registered for the
		/// channel-reverse filter get the "ChannelReverseProceed" flag.
		/// </summary>
		private void BroadcastUserDecision(bool isConfirmed)
		{
			var intent = new Intent(BroadcastIds.ChannelReverseIntentFilterId);
			intent.PutExtra("ChannelReverseProceed", isConfirmed);
			LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
		}
	}
}
