using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Models;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using IXInterface.CPComms;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The launcher, also started by the boot receivers: marks the app as started, makes the vario
    /// tone player, starts and binds the comms service, builds the current-model container once the service is connected, opens
    /// the compliance screen or the factory test when due, runs the CP firmware and RF module checks, loads the selected model
    /// into the CP and opens the dashboard. Started again with SplashShouldExit set, it ends the app instead.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/Splash", ScreenOrientation = ScreenOrientation.Landscape)]
    public class SplashActivity : Activity
    {
        private const int ServicePollMs = 100;

        private bool _updateStarted;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Globals.SplashShouldExit)
            {
                FinishAffinity();
                Process.KillProcess(Process.MyPid());
                return;
            }

            Globals.IsSplashStarted = true;
            Globals.VarioPlayer ??= new VarioTonePlayer(ApplicationContext);
            Utils.GetVolume();
            Globals.ServiceFactory.StartService(this);
            Globals.ServiceFactory.BindToService(this);
            new Handler().Post(WaitForService);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Back from the factory test, or the firmware or RF module update and its result dialog.
            if (_updateStarted)
            {
                _updateStarted = false;
                OpenDashboard();
            }
        }

        /// <summary>
        /// The service connects on the main looper after BindToService returns; until then the
        /// comms are null.
        /// </summary>
        private void WaitForService()
        {
            if (Globals.ixCp == null)
            {
                new Handler().PostDelayed(WaitForService, ServicePollMs);
                return;
            }

            Globals.BuildCmContainer();

            // The compliance screen while its command file is on the card (the boot receiver
            // stays out then); the factory test until its Continue has marked it done in the CP.
            if (Globals.ComplianceActivityType != null
                && new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "spmcommand/compliance0.cmd").Exists())
            {
                StartActivity(Globals.ComplianceActivityType);
                Finish();
            }
            else if (Globals.FactoryTestActivityType != null && Globals.ixCp.GetCPField<uint>(new FieldDataX
                { GroupId = (byte)CpField.LogRequest, SubGroupId = (byte)CpSubField.LrPeriod }) != 1)
            {
                _updateStarted = true;
                StartActivity(Globals.FactoryTestActivityType);
            }
            else if (!Globals.CpUpdater.CpIsUpToDate())
            {
                _updateStarted = true;
                StartActivity(typeof(CpUpdateActivity));
            }
            else if (!Globals.RfUpdater.RfModIsUpToDate())
            {
                _updateStarted = true;
                StartActivity(typeof(RfModUpdateActivity));
            }
            else
            {
                OpenDashboard();
            }
        }

        /// <summary>
        /// The selected model (the first one when the saved slot holds none; CreateModel makes one
        /// when there is none at all) is pushed to the CP the way the model screens load it, with
        /// its video transmitter settings as a model switch sends them.
        /// </summary>
        private void OpenDashboard()
        {
            bool loaded;
            try
            {
                Model model = Globals.GlobalModelCache.getModel(Globals.CurrentModelIndex);
                if (model == null)
                {
                    new CreateModel();
                    model = Globals.GlobalModelCache.getAllModels().OrderBy(m => m.SortOrder).First();
                    Globals.GlobalModelCache.selectModel(model.ModelSlotNumber);
                    AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(model.ModelSlotNumber);
                }

                ModelUtils.CopyModelToCache(Globals.GetGenericModel(), model);
                loaded = Globals.GetGenericModel().LoadModel();
                // A model whose video transmitter was never set up (0, unset) leaves the CP's.
                if (loaded && model.VtxModel?.SelectedBand > 0)
                {
                    VtxUtils.SetVtxParameters(model.VtxModel);
                }
            }
            catch (ModelUseCaseBase.ModelCorruptedException)
            {
                loaded = false;
            }

            StartActivity(loaded ? typeof(DashboardActivity) : typeof(ModelLoadFailedDialogActivity));
            Finish();
        }
    }
}
