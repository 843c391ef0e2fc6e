/*
 * Sets up the process-wide state that the shared AirWare UI reads from Globals when the Android
 * application starts. That state covers product identity, feature flags, resource ids, factories
 * for channel processors, services and updaters, crash reporting, storage paths and preferences.
 * Four default channel-processor templates are parsed from bundled JSON assets and kept in
 * Globals, where CpConverter later copies from them. A one-second timer keeps a persisted
 * running-seconds count, and an unhandled-exception handler reports the crash with a logcat dump
 * and then ends the process. Order in OnCreate matters: storage is created before the business
 * rules receive it and before the stored timer is read.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using ModelLib;
using IXInterface.Model;
using AirWare.UI;
using IX20Implementation;
using System.IO;
using Newtonsoft.Json;
using UseCases;
using UseCases.Initialization;
using IX12App;
using IX20Implementation.Model;
using AirWare.UI.Util;
using AirWare.Ui.Services;
using IXInterface;
using Android.Content;
using Obderex.Toolbox.StorageInterfaces;
using AirWare.UI.Models;
using System.Collections.Generic;
using Android.Preferences;
using AirWare.UI;
using AirWare.UI.BaseClass;
using System.Threading;
using Shared.DataStructures;
using AirWare.ChannelProcessor;
using AirWare.UI.Util;
using System.Timers;
using IX20App.Service;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Android.Content.Res;
using Android.OS;
using Java.Util;

namespace IX20App
{
	[Application]
    public class AirWareApplication : Application
	{
		/// <summary>
		/// Only the first entry is registered, into Globals.ModelNames, during OnCreate.
		/// </summary>
		private static string[] _iX20ModelNames = new string[] { "IX20" };

		/// <summary>
		/// Passed to AppCenter.Start to enable the analytics and crash services.
		/// </summary>
		private string _AppSecret = "<APP_CENTER_SECRET>";

        /// <summary>
        /// Constructor Android uses to wrap an existing Java object; it adds no setup of its own.
        /// </summary>
        protected AirWareApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer) {

		}

		public override void OnCreate()
		{
            base.OnCreate();
            
			//Required to set the resource ids a second time.  The app b/gets killed but the class variables aren't cleared out
			// and values are wrong
            Resource.UpdateIdValues();

			//catch unhandled exceptions
            AndroidEnvironment.UnhandledExceptionRaiser += UnhandledExceptionHandler;

            // Hands LapTimerUtils this application instance through its static field.
            LapTimerUtils._mInstance = this;

			Globals.ModelNames.Add(_iX20ModelNames[0]);
                      
			HalfPercentUtils.SetAccuracy(HalfPercentUtils.Accuracy.Whole);
			// IX20AppFeatures holds the flag defaults the shared UI reads from Globals.Features.
			Globals.Features = new IX20AppFeatures();
            
			Globals.Theme = AppTheme.Light;
			Globals.FactoryTestActivityType = typeof(AirWare.UI.Views.FactoryTestActivity);
			Globals.ComplianceActivityType = typeof(IX20ComplianceActivity);
			// These ids come from this app package's generated resource class and reach the shared
			// UI only through Globals: icon, disclaimer, wrong-hardware dialog text and the
			// bundled English manual.
			Globals.ArchImage = sm.Syvania.AirwareCP.Redev.Resource.Drawable.base_icon;
			Globals.ELabelResourceId = sm.Syvania.AirwareCP.Redev.Resource.Raw.rio_rx_software_disclaimer;
			Globals.WrongHardwareResId = sm.Syvania.AirwareCP.Redev.Resource.String.wrong_hardware_dialog;
			Globals.ManualEnResId = sm.Syvania.AirwareCP.Redev.Resource.Raw.SPMR20100_Manual_EN;
			// Online manuals keyed by two-letter language code; a language without an entry has no
			// online manual in this map.
			Globals.ManualUrls = new Dictionary<string, string>
			{
				{"en", "https://manuals.example/pdf/SPMR20100_Manual_EN.pdf"},
				{"de", "https://manuals.example/pdf/SPMR20100_Manual_DE.pdf"},
				{"fr", "https://manuals.example/pdf/SPMR20100_Manual_FR.pdf"},
				{"it", "https://manuals.example/pdf/SPMR20100_Manual_IT.pdf"}
			};
       
            // Created once per process; both updaters get the application context, which lives as
            // long as the process rather than any one screen.
            Globals.LegacyLoader = new IX20LegacyLoader();
            Globals.CpUpdater = new IX20CpUpdater(ApplicationContext);
            Globals.RfUpdater = new IX20RfModInfo(ApplicationContext);

            // Returning true makes AppCenter hold crash reports until the user confirms sending
            // them, instead of sending them automatically.
            Crashes.ShouldAwaitUserConfirmation = () => {
                return true;
            };

            // Every crash report AppCenter sends carries the logcat dump from getCrashDescription,
            // attached as Log.txt.
            Crashes.GetErrorAttachments = report =>{
                return new [] {
                    ErrorAttachmentLog.AttachmentWithText(getCrashDescription(), "Log.txt")
                };
            };                      

            // Started only after both crash callbacks are assigned, so they already apply when
            // AppCenter starts.
            AppCenter.Start(_AppSecret, typeof(Analytics), typeof(Crashes));

			// The default shared preferences back Globals.Storage; the timer lookup and
			// RegisterUseCases further down both need Storage to be set first.
			Globals.prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			Globals.Storage = new AndroidSharedPreferencesStorage(Globals.prefs);


			// All four paths sit under the app's internal files directory; only the image
			// directory is created here.
			Globals.TmpStoragePath = ApplicationContext.FilesDir.AbsolutePath + "/tmp";
			Globals.TemplateStoragePath = ApplicationContext.FilesDir.AbsolutePath + "/Templates";
			Globals.CacheStoragePath = ApplicationContext.FilesDir.AbsolutePath + "/ISPM";
			Globals.ImageStoragePath = ApplicationContext.FilesDir.AbsolutePath + "/img";
			Directory.CreateDirectory(Globals.ImageStoragePath);
            // AirWareData and Downloads point at shared external storage rather than the private
            // files directory.
            Globals.AirWareDataPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AirWareData";
            Globals.DownloadsPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, Android.OS.Environment.DirectoryDownloads);
            Globals.BNFDataPath = ApplicationContext.FilesDir.AbsolutePath + "/BNF";

            AppPreferences._appPrefererence = new AppPreferences(Android.App.Application.Context);
            // The selected model slot is restored from preferences on each start.
            Globals.CurrentModelIndex = AppPreferences._appPrefererence.GetSeletedModelSlotNumber();

            // The templates must be loaded before any CpConverter call, because the converter
            // copies from Globals.DefaultAcro, DefaultHeli, DefaultSail and DefaultMulti.
            ExtractDefaultAcro();
            ExtractDefaultHeli();
            ExtractDefaultMulti();
            ExtractDefaultSail();

            // After this registration, code that asks ChanProcFactory for a builder or DevIdMapper
            // for a map gets the IX20 versions.
            ChanProcFactory.SetBuilder(new IX20ChanProcBuilder());
            DevIdMapper.SetMap(new DevIdMap());

            Globals.ServiceFactory = new IX20ServiceFactory();

            RegisterUseCases();

            // Reloads the persisted timer entity with the fixed Id used here. On a first run
            // nothing is stored, so a new timer is created, and the first tick then saves it with
            // AddOrUpdate.
            Globals.SystemTimer = Globals
                                  .Storage
                                  .GetEntity<AirWareSystemTimer>(c => c.Id == "ABC");
       
            if (Globals.SystemTimer == null)
            {
                Globals.SystemTimer = new AirWareSystemTimer();
            }

            //Storage System Timer
            Globals._timer = new System.Timers.Timer();
            // Fires every 1000 ms on a thread-pool thread because no SynchronizingObject is set,
            // so _timer_Elapsed runs off the UI thread.
            Globals._timer.Interval = 1000;
            Globals._timer.Elapsed += _timer_Elapsed;
            Globals._timer.Enabled = true;
            
            Globals.InactivityTimer = new System.Timers.Timer();
            Globals.InactivityTimer.Enabled = true;

            Globals.GlobalModelCache = new GetModelCache();

            Globals.BindMsg = "Receiver Not Bound";
        }

        /// <summary>
        /// Removes the handler from the static event so that the event no longer refers to this
        /// instance after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= UnhandledExceptionHandler;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Adds one second per tick and writes the whole entity back each time, so the count
        /// outlives a killed process; for example, 90 ticks raise TotalSeconds by 90 and make 90
        /// storage writes.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Globals.SystemTimer.TotalSeconds = Globals.SystemTimer.TotalSeconds + 1;
            Globals.Storage.AddOrUpdate(Globals.SystemTimer);
        } 
        /// <summary>
        /// Configures the shared business rules for 12 channels and 8 analog slots and then gives
        /// them the storage; Globals.Storage must already exist when this runs.
        /// </summary>
        private void RegisterUseCases()
        {
            BusinessRulesInitializer.Init();
            BusinessRulesInitializer.SetNumChannels(12);
            BusinessRulesInitializer.SetNumAnalogSlots(8);

            BusinessRulesInitializer.AcceptStorage(Globals.Storage);
        }

         /// <summary>
         /// Reads defAcro.json into a DefaultCp; Json.NET decodes its Data field from a base64
         /// string into bytes, which are then loaded into a new IX20ChanProc.
         /// </summary>
         private void ExtractDefaultAcro()
        {
            var organizationsJson = "";
            using (StreamReader sr = new StreamReader(Assets.Open("defAcro.json")))
            {
                organizationsJson = sr.ReadToEnd();
            }
            var acroDefCp = JsonConvert.DeserializeObject<DefaultCp>(organizationsJson);
            Globals.DefaultAcro = new IX20ChanProc(null);
            Globals.DefaultAcro.FromBytes(acroDefCp.Data);
 
            // Engines 0 to 3 get localized short names, and long names built from the aerotow
            // label, a space and a role word. The engine list needs at least four entries or the
            // indexing throws. The edited settings are written back with SetMultiEngine.
            var aerotowEngines = Globals.DefaultAcro.Acro.GetMultiEngine();
            var aerotow = Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.aerotow);
            aerotowEngines.Engine[0].NameShort = Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.tow_engine1_name_short);
            aerotowEngines.Engine[1].NameShort = Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.tow_engine2_name_short);
            aerotowEngines.Engine[2].NameShort = Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.tow_engine3_name_short);
            aerotowEngines.Engine[3].NameShort = Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.tow_engine4_name_short);
            aerotowEngines.Engine[0].NameLong = aerotow + " " + Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.air_long);
            aerotowEngines.Engine[1].NameLong = aerotow + " " + Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.pull_long);
            aerotowEngines.Engine[2].NameLong = aerotow + " " + Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.glider_long);
            aerotowEngines.Engine[3].NameLong = aerotow + " " + Resources.GetString(sm.Syvania.AirwareCP.Redev.Resource.String.aero_long);
            Globals.DefaultAcro.Acro.SetMultiEngine(aerotowEngines);
        }

        /// <summary>
        /// Loads the heli template the same way as the acro one, but renames nothing.
        /// </summary>
        private void ExtractDefaultHeli()
        {
            var organizationsJson = "";
            using (StreamReader sr = new StreamReader(Assets.Open("defHeli.json")))
            {
                organizationsJson = sr.ReadToEnd();
            }

            var heliDefCp = JsonConvert.DeserializeObject<DefaultCp>(organizationsJson);
            Globals.DefaultHeli = new IX20ChanProc(null);
            Globals.DefaultHeli.FromBytes(heliDefCp.Data);
        }

        /// <summary>
        /// Loads the sail template the same way as the heli one.
        /// </summary>
        private void ExtractDefaultSail()
        {
            var organizationsJson = "";
            using (StreamReader sr = new StreamReader(Assets.Open("defSail.json")))
            {
                organizationsJson = sr.ReadToEnd();
            }

            var heliDefCp = JsonConvert.DeserializeObject<DefaultCp>(organizationsJson);
            Globals.DefaultSail = new IX20ChanProc(null);
            Globals.DefaultSail.FromBytes(heliDefCp.Data);
        }

        /// <summary>
        /// Loads the multi template the same way as the heli one.
        /// </summary>
        private void ExtractDefaultMulti()
        {
            var organizationsJson = "";
            using (StreamReader sr = new StreamReader(Assets.Open("defMulti.json")))
            {					
                organizationsJson = sr.ReadToEnd();
            }
					
            var heliDefCp = JsonConvert.DeserializeObject<DefaultCp>(organizationsJson);
            Globals.DefaultMulti = new IX20ChanProc(null);
            Globals.DefaultMulti.FromBytes(heliDefCp.Data);
        }

        /// <summary>
        /// Depends on OnCreate having set Globals.SystemTimer and Globals.Storage; it records the
        /// current local time as the start time and stores it with Update.
        /// </summary>
        internal static void ResetSystemTimer()
        {
            Globals.SystemTimer.StartTime = DateTime.Now;
            Globals.Storage.Update(Globals.SystemTimer);
        }

		#region Crashes
        /// <summary>
        /// Logs and reports the exception, closes the current activity's task affinity, then ends
        /// the process with exit code 10 so the app does not keep running after an unhandled
        /// exception.
        /// </summary>
        private void UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs args)
        {
            Exception e = args.Exception;
            
            // On Xamarin.Android, console output goes to logcat under the mono-stdout tag, so this
            // line appears in the dump that getCrashDescription collects next.
            System.Console.WriteLine(string.Format("========= Exception caught({0}) : {1}", Android.OS.Process.MyPid(), e.Message));

            //AppCenter reporting
            var attachmentLog = new[] {
                    ErrorAttachmentLog.AttachmentWithText(getCrashDescription(), "Log.txt")
                };

            // Sent as an error report with the same logcat dump attached as Log.txt.
            Crashes.TrackError(e,null,attachmentLog);   
            
            // FinishAffinity closes this activity and those below it in the same task; the step is
            // skipped when no activity is current.
            if (AirWareActivityManager.CurrentActivity != null)
            {
                (AirWareActivityManager.CurrentActivity as Activity).FinishAffinity();
            }

            System.Environment.Exit(10);
            Java.Lang.JavaSystem.Exit(10);
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Runs logcat with -d, which dumps the buffered log and exits. It keeps only the
        /// mono-stdout tag at debug level and silences every other tag with *:S. Lines are joined
        /// with the platform newline, and an IOException leaves the result as an empty string.
        /// </summary>
        protected String getCrashDescription()
        { 
            String description = "";
                try
                {
                    Java.Lang.Process process = Java.Lang.Runtime.GetRuntime().Exec("logcat -d mono-stdout:D *:S");
                    Java.IO.BufferedReader bufferedReader = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(process.InputStream));
                    Java.Lang.StringBuilder log = new Java.Lang.StringBuilder();
                    String line;
                    while ((line = bufferedReader.ReadLine()) != null)
                    {
                        log.Append(line);
                        log.Append(System.Environment.NewLine);
                    }
                    bufferedReader.Close();
                    description = log.ToString();
                }
                catch (Java.IO.IOException)
                {
                }
            return description;
        }
        #endregion
    }
}
