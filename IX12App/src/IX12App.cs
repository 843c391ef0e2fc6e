/*
 * Starts and configures the Android application. OnCreate fills the shared Globals with model
 * names, feature flags, theme, resource ids, loaders and updaters, crash reporting, storage paths
 * and the four default channel-processor profiles read from JSON assets. It then sets the device
 * factories and business rules and starts a one-second timer that counts up and saves a persisted
 * system timer. Unhandled exceptions are logged, reported with a logcat attachment, and end the
 * process. A boot receiver opens the splash screen after device start, and IX12CpUpdater flashes
 * firmware bytes from an asset or a file through bootloader mode. In OnCreate, Globals.Storage
 * must be set before RegisterUseCases and the system-timer lookup, because both read it.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using System;
using System.IO;
using IX12Implementation.Model;
using Shared.ViewModels;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Runtime;
using Java.Lang;
using Environment = System.Environment;
using File = Java.IO.File;
using Process = System.Diagnostics.Process;
using Android.OS;
using System.Linq;
using Java.IO;
using System.Linq.Expressions;
using AirWare.UI;
using AirWare.Ui.Services;
using System.Collections.Generic;
using AirWare.UI.Models;
using Obderex.Toolbox.StorageInterfaces;
using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using IX12Implementation;
using IXInterface;
using ModelLib;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Text;
using System.Timers;
using FirmwareVersionInfo = Shared.DataStructures.FirmwareVersionInfo;
using UseCases.Initialization;
using IXInterface.CPComms;
using XamarinEssentials = Xamarin.Essentials;

namespace IX12App
{
    /// <summary>
    /// AirWare HD project. Project defines the application level including the theme, user access-able remote features,
    /// model names, defaults, etc
    /// </summary>
    /// <remarks>
    /// This project is application specific meant to run on the ACE iX12 platform. Rather than copy and modify each
    /// existing component, this project leverages UI functionality provided by the AirWare.UI assembly. Specific components
    /// are inherited from AirWare.UI components and modified as necessary to meet the specific needs of this application.
    /// </remarks>
    [Application]
    public class AirWareApplication : Application
    {
        #region constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="intPtr">A pointer to the java runtime environment</param>
        /// <param name="jniHandle">A transfer object</param>
        protected AirWareApplication(IntPtr intPtr, JniHandleOwnership jniHandle)
            : base(intPtr, jniHandle)
        {
        }

        /// <summary>
        /// Executed when the UI is first initialized.
        /// </summary>
        public override void OnCreate()
        {
            // The base Android setup runs before any application state is built.
            base.OnCreate();

            // Refreshes the generated resource id fields, which the Resource.* ids used further
            // down depend on.
            Resource.UpdateIdValues();

            // Routes uncaught managed exceptions to UnhandledExceptionHandler. Dispose removes
            // this subscription again.
            AndroidEnvironment.UnhandledExceptionRaiser += UnhandledExceptionHandler;

            // Gives LapTimerUtils this application object through a static field.
            LapTimerUtils._mInstance = this;
            // Registers the supported model names in the order they have in _iX12ModelNames.
            // Indexes 0 to 2 are read directly, so that array must keep at least three entries.
            Globals.ModelNames.Add(_iX12ModelNames[0]);
            Globals.ModelNames.Add(_iX12ModelNames[1]);
            Globals.ModelNames.Add(_iX12ModelNames[2]);
            // Flag set the shared UI reads to decide which screens and options this app shows. See
            // IX12AppFeatures for the defaults.
            Globals.Features = new IX12AppFeatures();
            Globals.Theme = AppTheme.Light;
            Globals.FactoryTestActivityType = typeof(IX12FactoryTestActivity);
            // This app sets no compliance activity type.
            Globals.ComplianceActivityType = null;
            Globals.ArchImage = Resource.Drawable.IX12_arch;
            // Set to -1 instead of a resource id.
            Globals.ELabelResourceId = -1;
            Globals.WrongHardwareResId = Resource.String.CpHwInvalid;
            Globals.ManualEnResId = Resource.Raw.IX12ManualEn;
            // Manual locations keyed by two-letter language code, next to the bundled English
            // manual resource assigned above.
            Globals.ManualUrls = new Dictionary<string, string>()
            {
                { "en", "https://manuals.example/pdf/52852_iX12_TX_Manual_EN.pdf"} ,
                { "de", "https://manuals.example/pdf/52852_iX12_TX_Manual_DE.pdf"} ,
                { "fr", "https://manuals.example/pdf/52852_iX12_TX_Manual_FR.pdf"} ,
                { "it", "https://manuals.example/pdf/52852_iX12_TX_Manual_IT.pdf"} ,
                { "es", "https://manuals.example/pdf/52852_iX12_TX_Manual_ES.pdf"} ,
            };
            // The legacy loader, CP firmware updater and RF module info are created once here. The
            // last two get the application context so they can reach assets and resources later.
            Globals.LegacyLoader = new IX12LegacyLoader();
            Globals.CpUpdater = new IX12CpUpdater(ApplicationContext);
            Globals.RfUpdater = new IX12RfModInfo(ApplicationContext);

            // Crash reports are held back until the user agrees to send them.
            Crashes.ShouldAwaitUserConfirmation = () =>
            {
                return true;
            };

            // Each crash report gets a text attachment named Log.txt. It holds the logcat dump
            // built by getCrashDescription when the attachments are requested.
            Crashes.GetErrorAttachments = (report) =>
            {
            return new ErrorAttachmentLog[]
            {
                ErrorAttachmentLog.AttachmentWithText(getCrashDescription(), "Log.txt")
            };
            };

            // Both crash callbacks are assigned before Start, so they are in place when Crashes
            // begins processing reports.
            AppCenter.Start( _AppSecret, typeof(Analytics), typeof(Crashes));

            // The default shared preferences back Globals.Storage. The system timer and the
            // business rules persist through it.
            Globals.prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            Globals.Storage = new AndroidSharedPreferencesStorage(Globals.prefs);
            // Working folders sit under the app's internal files directory. Of these, only the
            // image folder is created here.
            Globals.TmpStoragePath = Application.Context.FilesDir.AbsolutePath + "/tmp";
            Globals.TemplateStoragePath = Application.Context.FilesDir.AbsolutePath + "/Templates";
            Globals.CacheStoragePath = Application.Context.FilesDir.AbsolutePath + "/ISPM";
            Globals.ImageStoragePath = Application.Context.FilesDir.AbsolutePath + "/img";
            System.IO.Directory.CreateDirectory(Globals.ImageStoragePath);
            // AirWareData and Downloads point at external storage instead.
            Globals.AirWareDataPath = Android.OS.Environment.ExternalStorageDirectory.Path + "/AirWareData";
            Globals.DownloadsPath = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, Android.OS.Environment.DirectoryDownloads);
            Globals.BNFDataPath = Application.Context.FilesDir.AbsolutePath + "/BNF";

            // Get the stored preferences
            AppPreferences._appPrefererence = new AppPreferences(Android.App.Application.Context);
            // Restores the model slot the user last selected.
            Globals.CurrentModelIndex = AppPreferences._appPrefererence.GetSeletedModelSlotNumber();

            // Builds the default channel-processor profiles from assets in this order. A missing
            // or malformed asset throws, and nothing in OnCreate catches it.
            ExtractDefaultAcro();
            ExtractDefaultHeli();
            ExtractDefaultMulti();
            ExtractDefaultSail();

            // set the device factories
            ModelLib.ChanProcFactory.SetBuilder(new IX12Implementation.IX12ChanProcBuilder());
            // Installs the implementations that ModelLib's channel-processor factory and device id
            // mapper hand out.
            ModelLib.DevIdMapper.SetMap(new IX12Implementation.DevIdMap());

            // set the service factory
            Globals.ServiceFactory = new Service.IX12ServiceFactory();

            // Register the use cases with the factory
            RegisterUseCases();
        
            // Loads the persisted system timer stored under Id "ABC". On first run nothing
            // matches, so the next check creates a fresh one.
            Globals.SystemTimer = Globals.Storage.GetEntity<AirWareSystemTimer>(c => c.Id == "ABC");

            if (Globals.SystemTimer == null)
                Globals.SystemTimer = new AirWareSystemTimer();


            // Fires every 1000 ms. Each tick adds one second to the system timer and writes it
            // back. System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            Globals._timer = new System.Timers.Timer();
            Globals._timer.Interval = 1000;
            Globals._timer.Elapsed += _timer_Elapsed;
            Globals._timer.Enabled = true;

            // Enabled with the default 100 ms interval. No Elapsed handler is attached here.
            Globals.InactivityTimer  = new System.Timers.Timer();
            Globals.InactivityTimer.Enabled = true;
            
            Globals.GlobalModelCache = new GetModelCache();

            // Initial text for the bind state, before any receiver is bound.
            Globals.BindMsg = "Receiver Not Bound";

            //Copy The Tone on SD Card. So Always Get Tone From the External Storage Directory
            CopyToneOnSDCard();

            // If the receivers data is available on External Storage Directory then delete the file from there as we are now using internal storage folder in /data/data/<Package Name>/files/img
            CopyReceiversDataOnInternalStorage();
        }
        #endregion

        /// <summary>
        /// Unsubscribes from the static exception event so it does not keep a reference to this
        /// application.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= UnhandledExceptionHandler;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once per second on a pool thread. After 90 ticks, TotalSeconds has grown by 90 and
        /// has been saved to storage 90 times.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Globals.SystemTimer.TotalSeconds = Globals.SystemTimer.TotalSeconds + 1;
            Globals.Storage.AddOrUpdate(Globals.SystemTimer);
        }

        /// <summary>
        /// Creates the external AirWareData folder if it is missing and deletes ReceiversData.txt
        /// inside it. No data is copied.
        /// </summary>
        private void CopyReceiversDataOnInternalStorage()
        {
            // Any exception is caught and dropped, so startup goes on even if external storage
            // cannot be reached.
            try
            {
                var sdCard = Android.OS.Environment.ExternalStorageDirectory.Path + "/AirWareData";
                var dir = new Java.IO.File(sdCard);

                if (!dir.Exists())
                {
                    dir.Mkdirs();
                }

                string destinationFile = sdCard + Java.IO.File.Separator + "ReceiversData.txt";

                // File.Exists returns false when the file is absent, so Delete only runs on an
                // existing file.
                if (System.IO.File.Exists(destinationFile))
                {
                    System.IO.File.Delete(destinationFile);
                }
            }
            catch (System.Exception ex)
            {
                var msg = ex.Message;
            }
        }

        /// <summary>
        /// Copy audio files on SD card at start up.
        /// </summary>
        private void CopyToneOnSDCard()
        {
            // Copy the Tone files on external storage Directory if it does not exist

            int[] resourceIdsArr = new int[] { Resource.Raw.Tone1, Resource.Raw.Tone2, Resource.Raw.Tone3 };

            // One failing copy ends the loop, and the remaining tones are skipped. The exception
            // does not leave this method.
            try
            {
                // Tones live in a Tones folder on external storage, which is created if it is
                // missing.
                var sdCard = Android.OS.Environment.ExternalStorageDirectory.Path + "/Tones";
                var dir = new Java.IO.File(sdCard);

                if (!dir.Exists())
                {
                    dir.Mkdirs();
                }

                for (int i = 0; i < resourceIdsArr.Length; i++)
                {
                    // Names come from the loop index, not the resource name. Tone1 is written as
                    // "Tone 0.mp3", Tone2 as "Tone 1.mp3" and Tone3 as "Tone 2.mp3".
                    string fileName = "Tone " + i.ToString() + ".mp3";
                    // An existing file is left alone, so a tone is copied only once.
                    if (!System.IO.File.Exists(sdCard + Java.IO.File.Separator + fileName))
                    {
                        CopyRAWtoSDCard(resourceIdsArr[i], sdCard + File.Separator + fileName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// Copies audio files on an external storage directory
        /// </summary>
        /// <param name="id">Resource id of mp3 file</param>
        /// <param name="path">Path where the file is to be stored</param>
        private void CopyRAWtoSDCard(int id, string path)
        {
            // Exceptions from opening the resource or creating the output file are not caught
            // here. They reach the catch in CopyToneOnSDCard.
            System.IO.Stream stream = Resources.OpenRawResource(id);

            Java.IO.FileOutputStream fileOutputStream = new Java.IO.FileOutputStream(path);
            byte[] buffer = new byte[1024];
            int read = 0;
            try
            {
                // Copies in 1024-byte chunks until Read returns 0. A 2500-byte resource is written
                // as 1024, 1024 and 452 bytes.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileOutputStream.Write(buffer, 0, read);
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.Message;
                stream.Close();
                fileOutputStream.Close();
            }

            stream.Close();
            fileOutputStream.Close();
        }
        /// <summary>
        /// Init runs first, then the limits are set: 12 channels and 8 analog slots. Then the
        /// shared storage is handed over.
        /// </summary>
        private void RegisterUseCases()
        {
            BusinessRulesInitializer.Init();

            BusinessRulesInitializer.SetNumChannels(12);
            BusinessRulesInitializer.SetNumAnalogSlots((byte)8);
            BusinessRulesInitializer.AcceptStorage(Globals.Storage);
        }

        private void ExtractDefaultAcro()
        {
            // defAcro.json holds a JSON object whose Data field Json.NET reads as base64 into
            // DefaultCp.Data.
            using var reader = new StreamReader(Assets.Open("defAcro.json"));
            var contents = reader.ReadToEnd();
            var profile = JsonConvert.DeserializeObject<DefaultCp>(contents);
            // The profile is built with a null argument and filled from the decoded bytes by
            // FromBytes.
            Globals.DefaultAcro = new IX12ChanProc(null);
            Globals.DefaultAcro.FromBytes(profile.Data);

            // Replaces the four engine names with localized strings. Engine must have at least
            // four entries, or the indexing throws.
            var multiEngine = Globals.DefaultAcro.Acro.GetMultiEngine();
            var eng_str = Resources.GetString(Resource.String.ENG);

            multiEngine.Engine[0].NameShort = Resources.GetString(Resource.String.ENGINE_1);
            multiEngine.Engine[1].NameShort = Resources.GetString(Resource.String.ENGINE_2);
            multiEngine.Engine[2].NameShort = Resources.GetString(Resource.String.ENGINE_3);
            multiEngine.Engine[3].NameShort = Resources.GetString(Resource.String.ENGINE_4);

            // Long names join the ENG string, a space and the word for the number.
            multiEngine.Engine[0].NameLong = eng_str + " " + Resources.GetString(Resource.String.ONE); 
            multiEngine.Engine[1].NameLong = eng_str + " " + Resources.GetString(Resource.String.TWO);
            multiEngine.Engine[2].NameLong = eng_str + " " + Resources.GetString(Resource.String.THREE);
            multiEngine.Engine[3].NameLong = eng_str + " " + Resources.GetString(Resource.String.FOUR);

            // The edited multi-engine settings are written back into the default acro profile.
            Globals.DefaultAcro.Acro.SetMultiEngine(multiEngine);
        }

        /// <summary>
        /// Same asset-to-profile steps as ExtractDefaultAcro, without any edits.
        /// </summary>
        private void ExtractDefaultHeli()
        {
            using var reader = new StreamReader(Assets.Open("defHeli.json"));
            var contents = reader.ReadToEnd();
            var profile = JsonConvert.DeserializeObject<DefaultCp>(contents);
            Globals.DefaultHeli = new IX12ChanProc(null);
            Globals.DefaultHeli.FromBytes(profile.Data);
        }

        /// <summary>
        /// Same asset-to-profile steps as ExtractDefaultHeli, for the sail default.
        /// </summary>
        private void ExtractDefaultSail()
        {
            using var reader = new StreamReader(Assets.Open("defSail.json"));
            var contents = reader.ReadToEnd();
            var profile = JsonConvert.DeserializeObject<DefaultCp>(contents);
            Globals.DefaultSail = new IX12ChanProc(null);
            Globals.DefaultSail.FromBytes(profile.Data);
        }

        /// <summary>
        /// Same asset-to-profile steps as ExtractDefaultHeli, for the multi default.
        /// </summary>
        private void ExtractDefaultMulti()
        {
            using var reader = new StreamReader(Assets.Open("defMulti.json"));
            var contents = reader.ReadToEnd();
            var profile = JsonConvert.DeserializeObject<DefaultCp>(contents);
            Globals.DefaultMulti = new IX12ChanProc(null);
            Globals.DefaultMulti.FromBytes(profile.Data);
        }

        /// <summary>
        /// Sets only StartTime to now; TotalSeconds keeps counting. Uses Update rather than
        /// AddOrUpdate, so the timer must already exist in storage.
        /// </summary>
        internal static void ResetSystemTimer()
        {           
            Globals.SystemTimer.StartTime = DateTime.Now;
            Globals.Storage.Update(Globals.SystemTimer);
        }

        /// <summary>
        /// AppCenter app secret passed to AppCenter.Start.
        /// </summary>
        private readonly string _AppSecret = "<APPCENTER_APP_SECRET>"; //!< Unique AppCenter app secret key

        /// <summary>
        /// Logs the process id, message and stack trace (an empty string when null). Then it
        /// reports the error with the logcat attachment and closes the current activity with all
        /// activities below it in its task that share its affinity.
        /// </summary>
        private void UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            var ex = e.Exception;
            System.Console.WriteLine(string.Format("========= Exception caught({0}) : {1}", Android.OS.Process.MyPid(), e.Exception.Message));
            System.Console.WriteLine(ex.StackTrace??"");
           
            ErrorAttachmentLog[] attachments = new ErrorAttachmentLog[]
          {
                ErrorAttachmentLog.AttachmentWithText(getCrashDescription(), "Log.txt")
          };
            Crashes.TrackError(ex, null,  attachments);

            if (AirWareActivityManager.CurrentActivity != null)
            {
                ((Activity)AirWareActivityManager.CurrentActivity)?.FinishAffinity();
            }
            

            // Tries several ways in turn to end the process with exit code 10.
            Environment.Exit(10);
            JavaSystem.Exit(10);
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Runs logcat with -d, so it dumps and exits, in time format. It keeps only the
        /// mono-stdout tag at debug level, where Console.WriteLine output of a Xamarin app appears.
        /// </summary>
        public string getCrashDescription()
        {
            var log = "";
            try
            {
                string command = "logcat -d -v time mono-stdout:D *:S";
                var process = Runtime.GetRuntime().Exec(command);
                var bufferedReader = new BufferedReader(new InputStreamReader(process.InputStream));

                var log_output = new Java.Lang.StringBuilder();
                string line;
                // Lines are joined with the platform newline. An IOException returns an empty
                // string, so a report can carry an empty Log.txt.
                while ((line = bufferedReader.ReadLine()) != null)
                {
                    log_output.Append(line);
                    log_output.Append(Environment.NewLine);
                }

                bufferedReader.Close();
                log = log_output.ToString();
            }
            catch (Java.IO.IOException)
            {
            }
            return log;
        }
        /// <summary>
        /// Supported model names registered into Globals.ModelNames at startup.
        /// </summary>
        private static readonly string[] _iX12ModelNames = { "IX12", "IX12-6000MAH", "DX12" };

        /// <summary>
        /// Builds the same Log.txt attachment as the GetErrorAttachments callback in OnCreate.
        /// </summary>
        private IEnumerable<ErrorAttachmentLog> ap(ErrorReport report)
        {
            return new ErrorAttachmentLog[]
            {
                ErrorAttachmentLog.AttachmentWithText(getCrashDescription(), "Log.txt")
            };
        }
    }

    /// <summary>
    /// Broadcast receiver for Boot Completed messages from the OS.
    /// </summary>
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted,}, Priority = (int)IntentFilterPriority.HighPriority)]

    internal class BootCompletedBroadcastMessageReceiver : BroadcastReceiver
    {
        //===========================================================================================================

        //  public method: OnReceive

        //  Called when a Broadcast Message is received by this broadcast receiver

        //  Starts the splash screen after boot unless it has already been started.

        //===========================================================================================================

        public override void OnReceive(Context context, Intent intent)
        {
            // Reacts only to the boot-completed action. Other intents do nothing.
            if (intent.Action == Intent.ActionBootCompleted)
            {
                System.Console.WriteLine("Syvania AirWare - Boot Completed");

                // IsSplashStarted prevents a second splash screen when the app is already running
                // at boot.
                if (!Globals.IsSplashStarted)
                {

                    System.Console.WriteLine("Starting Syvania AirWare");
                    Intent newIntent = new Intent(context, typeof(AirWare.UI.Views.SplashActivity));
                    newIntent.AddFlags(ActivityFlags.NewTask); // required to start an activity non-activity context

                    context.StartActivity(newIntent);
                }
                else
                {
                    System.Console.WriteLine("Syvania AirWare - Already Started");
                }
            }

        }
    }


    /// <summary>
    /// Support for performing CP Updates
    /// </summary>
    class IX12CpUpdater : ICpUpdater
    {
        /// <summary>
        /// Asset name of the firmware image bundled with the app.
        /// </summary>
        private const string SaxFileName = "SPMTX.sax";
        private Android.Content.Context _context;
        /// <summary>
        /// Firmware version 2.0.92 bundled in the sax asset.
        /// </summary>
        readonly FirmwareVersionInfo _embeddedVersion = new FirmwareVersionInfo(2, 0, 92);

        public IX12CpUpdater(Android.Content.Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Reads the CP's current firmware version and returns what IsNewer reports when it is
        /// compared with the embedded version.
        /// </summary>
        public bool CpIsUpToDate()
        {
            var cpVersion = Globals.CmContainer.GetFirmwareVersion();
            return _embeddedVersion.IsNewer(cpVersion);
        }

        public FirmwareVersionInfo EmbeddedVersion()
        {
            return _embeddedVersion;
        }

        /// <summary>
        /// Perform the update
        /// </summary>
        public bool UpdateCP()
        {
            // load the contents of the sax file 
            var fileContents = ExtractSaxFile();
            // An empty array means the asset could not be read. Then the method returns false
            // without touching the CP.
            bool res = false;
            if (fileContents.Length > 0)
            {
                res = PerformUpdate(fileContents,(uint)fileContents.Length);
            }
            return res;
        }

        public bool UpdateCPFromFile(string filepath)
        {
            // load the contents of the sax file 
            var fileContents = LoadSaxFile(filepath);
            // Same rule as UpdateCP: an unreadable or empty file returns false before any CP state
            // changes.
            bool res = false;
            if (fileContents.Length > 0)
            {
                res = PerformUpdate(fileContents, (uint)fileContents.Length);
            }
            return res;
        }

        /// <summary>
        /// Stops channel monitoring, locks transmission and remembers the previous lock state. It
        /// enters bootloader mode if needed, waits 2 s, flashes, then restores the lock and
        /// restarts monitoring. It blocks the calling thread for at least 2 s.
        /// </summary>
        protected bool PerformUpdate(byte[] fileContents, uint fileSize)
        {
            int ret = 0;
            //Stop the channel mon timer
            Globals.ixCp.StopChannelMonitorTimer();
            //Stop rf and the connection to cp
            bool save = Globals.ixCp.setTransmitLock(true);

            //if cp is not in bootloader mode, put it in that mode
            if (!Globals.ixCp.IsBootloaderMode())
            {
                ret = Globals.ixCp.ExecuteBootloader();
                // A bootloader failure is only logged, and the flash is still attempted.
                if (ret < 0)
                {
                    System.Console.WriteLine("ExecuteBootloader Failed. ret = " + ret);
                }
            }

            //wait for 2 seconds for the CP to be in bootloader mode
            System.Threading.Thread.Sleep(2000); // required

            // The final return code decides the result: 0 means success and any other value means
            // failure.
            ret = Globals.ixCp.UpdateUsingSaxFile(fileContents, fileSize);

            //Restore the stage
            Globals.ixCp.setTransmitLock(save);
            Globals.ixCp.StartChannelMonitorTimer();

            var res = ret == 0;
            System.Console.WriteLine("UpdateCpFirmware Finished. ret = " + ret);
            return res;
        }


        /// <summary>
        /// Reads the whole asset in 1024-byte chunks. Any exception returns an empty array, which
        /// UpdateCP treats as nothing to flash.
        /// </summary>
        private byte[] ExtractSaxFile()
        {
            try
            {
                using (var stream = _context.Assets.Open(SaxFileName))
                {
                    List<byte> contents = new List<byte>();
                    int bytesRead = ReadChunk(stream, contents);
                    while (bytesRead > 0)
                    {                    
                        bytesRead = ReadChunk(stream, contents);
                    }

                    return contents.ToArray();
                }
            }
            catch
            {
                // eat it
            }
            return new byte[0];
        }

        /// <summary>
        /// Same chunked read as ExtractSaxFile, for a file path. A missing or unreadable file gives
        /// an empty array.
        /// </summary>
        private byte[] LoadSaxFile(string filepath)
        {
            try
            {
                using (var stream = System.IO.File.OpenRead(filepath))
                {
                    List<byte> contents = new List<byte>();
                    int bytesRead = ReadChunk(stream, contents);
                    while (bytesRead > 0)
                    {
                        bytesRead = ReadChunk(stream, contents);
                    }

                    return contents.ToArray();
                }
            }
            catch
            {
                // eat it
            }
            return new byte[0];
        }

        /// <summary>
        /// Adds only the bytes actually read. A 3000-byte stream gives 1024, 1024, 952 and then 0,
        /// which ends the caller's loop with 3000 bytes collected.
        /// </summary>
        private int ReadChunk(Stream stream, List<byte> contents)
        {
            var buffer = new byte[1024];
            int bytesRead = stream.Read(buffer, 0, 1024);
            contents.AddRange(new ArraySegment<byte>(buffer, 0, bytesRead).ToArray());
            return bytesRead;
        }
    }

    /// <summary>
    /// Shape of the default-profile JSON assets. Json.NET decodes Data from a base64 string.
    /// </summary>
    class DefaultCp
    {
        public byte[] Data;
    }

    /// <summary>
    /// Feature flags as plain auto-properties. Those without an initializer start at false, 0 or
    /// null, so ProductCode is 0, ProductURL is null and NumCurvablePMixes is 0.
    /// </summary>
    public class IX12AppFeatures : IAppFeatures
    {
        public byte ProductCode
        {
            get;
            set;
        }

        public string ProductURL
        {
            get;
            set;
        }

        /// <summary>
        /// The channels the app gives the business rules, and the sequencers and programmable mixes
        /// of its channel processor (IX12ChanProc).
        /// </summary>
        public int MaxChannelsSupported
        {
            get;
            set;
        } = 12;

        /// <summary>
        /// Number of channels the screens show, matching MaxChannelsSupported.
        /// </summary>
        public int MaxChannelsDisplayed
        {
            get;
            set;
        } = 12;

        public int NumSequencersDisplayed
        {
            get;
            set;
        } = 5;

        public int NumPMixesDisplayed
        {
            get;
            set;
        } = 24;

        public int NumCurvablePMixes
        {
            get;
            set;
        }

        public bool XPlusSupported
        {
            get;
            set;
        } = true;

        public bool PMixCurvePerSwitchSupported
        {
            get;
            set;
        }

        public bool OtfSupported
        {
            get;
            set;
        }

        public bool MultiEngineSupported
        {
            get;
            set;
        } = true;

        public bool HorizontalTrimsSupported
        {
            get;
            set;
        }

        public bool MyListSupported
        {
            get;
            set;
        } = true;

        public bool MenuAutoPopulateSupported
        {
            get;
            set;
        }

        public bool LegacySOLLAZAExportSupported
        {
            get;
            set;
        } = true;

        public bool iSOLLAZA_v1_ImportSupported
        {
            get;
            set;
        } = true;

        public bool NSPM_ImportSupported
        {
            get;
            set;
        } = true;

        public bool CameraSupported
        {
            get;
            set;
        }

        public string Generator
        {
            get;
            set;
        } = "IX12";

        public bool TelemetryGaugesSupported
        {
            get;
            set;
        }

        public bool HasTouchEvents
        {
            get;
            set;
        }

        public bool TelemetryServiceSupported
        {
            get;
            set;
        }

        public bool ConfigurablePowerButtonSupported
        {
            get;
            set;
        }

        public bool AdvancedModelRecoverySupported
        {
            get;
            set;
        } = true;

        public bool CanardTailTypeSupported
        {
            get;
            set;
        }

        public bool GaugeLayoutSecondRowSupported
        {
            get;
            set;
        }

        public bool ExtendedFlightModesSupported
        {
            get;
            set;
        }

        public bool ExtendedAssignedCurvesSupported
        {
            get;
            set;
        }

        public bool SmartGaugeSupported
        {
            get;
            set;
        }

        public bool SmartDashboardSupported
        {
            get;
            set;
        }

        public bool DarkModeSupported
        {
            get;
            set;
        } = true;

        public bool SRXL2ThroughModufaceSupported
        {
            get;
            set;
        } = true;

        public bool ServoMode14at22Supported
        {
            get;
            set;
        }

        public bool AileronSupportedOnFlapScreen
        {
            get;
            set;
        }

        public bool MultiSpeedFlapsSupported
        {
            get;
            set;
        }

        public bool OriginMixSupported
        {
            get;
            set;
        }

        public bool AsyncLayoutSupported
        {
            get;
            set;
        }

        public bool SmartDashboardCurvedGraphs
        {
            get;
            set;
        }

        public bool UseSAFForImportExport
        {
            get;
            set;
        }

        public bool SmartRxBatterySupported
        {
            get;
            set;
        } = true;

        public bool HelpFeatureSupported
        {
            get;
            set;
        }

        public bool CustomCategoriesSupported
        {
            get;
            set;
        } = true;

        public bool ColorQoSSupported
        {
            get;
            set;
        }

        public bool ShowWifiOnQuickSleep
        {
            get;
            set;
        }

        public bool ToggleFullScreenSupported
        {
            get;set;
        } = true;

        public bool BluetoothTelemetrySupported
        {
            get;
            set;
        } = true;

        public bool ComboSwitchesSupported
        {
            get;
            set;
        }

        public bool BatteryAlarmUsesTimers
        {
            get;
            set;
        }

        public bool LogicalSwitchesSupported
        {
            get;
            set;
        }

        public bool PreferUIBatteryPercentage
        {
            get;
            set;
        }

        /// <summary>
        /// The inputs the screens may offer: every device id (each screen lists its own).
        /// </summary>
        public IXInterface.Constants.DEVID[] AvailableInputs
        {
            get;
            // Distinct drops repeated values, so enum members that share a number appear once.
            set;
        } = System.Enum.GetValues<IXInterface.Constants.DEVID>().Distinct().ToArray();

        /// <summary>
        /// Maps a menu screen to its page in the manual.
        /// </summary>
        private Dictionary<MenuActivityID, int> _pageNumMap = new Dictionary<MenuActivityID, int>();

        /// <summary>
        /// Returns -1 when the menu id has no entry in _pageNumMap.
        /// </summary>
        public int ManualPageForFeature(Shared.ViewModels.MenuActivityID menuId)
        {
            int pgNum = -1;
            if (_pageNumMap.ContainsKey(menuId))
            {
                pgNum = _pageNumMap[menuId];
            }
            return pgNum;
        }
    }
}
