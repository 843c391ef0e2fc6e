/*
 * Starts the splash screen after the device finishes booting, unless a compliance command file
 * exists or the splash has already started.
 */
using System;
using System.IO;
using Android.Content;
using Android.Preferences;
using AirWare.UI;
using AirWare.UI.Views;
using Android.App;

namespace IX20App
{
	[BroadcastReceiver]
	[IntentFilter(new []{"android.intent.action.BOOT_COMPLETED"}, Priority = 1000)]
	class BootCompletedBroadcastMessageReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Android.Content.Intent intent)
		{
			if (intent.Action == "android.intent.action.BOOT_COMPLETED")
			{
				Console.WriteLine("Syvania AirWare - Boot Completed");

				// The file's presence alone suppresses auto-start; its contents are not read.
				if (File.Exists("/sdcard/spmcommand/compliance0.cmd"))
				{
					return;
				}

				if (!Globals.IsSplashStarted)
				{
					Console.WriteLine("Starting Syvania AirWare");
					Android.Content.Intent i = new Android.Content.Intent(context, typeof(SplashActivity));
					// Required because the activity is started from a receiver's context rather
					// than from an activity.
					i.AddFlags(ActivityFlags.NewTask);
					context.StartActivity(i);
				}
				else
				{
					Console.WriteLine("Syvania AirWare - Already Started");
				}

			}
		}

	}
}
