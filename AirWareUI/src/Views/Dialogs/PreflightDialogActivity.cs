/*
 * Runs a preflight checklist dialog that reveals items one at a time. SetupDialogFromConfiguration
 * shows the first item from the subclass's configuration and queues its voice event. The static
 * PreflightsAdapter event then reports progress. Each report appends the next item and queues its
 * voice, until the configured list is exhausted. If every shown item is checked at that point, the
 * model's preflight is marked done, the warning flag is cleared and the dialog closes. The handler
 * is attached to the static event in OnCreate and detached in OnDestroy.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using Android.Widget;
using System.Threading.Tasks;
using Shared.StorageModels;
using ModelLib.GenericModel;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog", Exported = false)]
    public abstract class PreflightDialogActivity : AirWareActivity
    {
        /// <summary>
        /// Holds only the items revealed so far; this is the list the adapter displays.
        /// </summary>
        List<Preflights> PreFlightDataLists;
        ListView _ListWarnings;
        PreflightsAdapter _PreflightAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if(!Globals.IsSplashStarted)
            {
                return;
            }
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.PrefilghtDialogActivity);
            System.Timers.Timer PreflightTimer = new System.Timers.Timer();
            // Stretches the dialog-themed window to fill the screen.
            this.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            SetupDialogFromConfiguration();

            // The event is static, so this instance stays subscribed until OnDestroy removes the
            // handler.
            PreflightsAdapter._preFlightDelegate += PreflightsAdapter__preFlightDelegate;
        }

        /// <summary>
        /// listCount is used as the index of the last revealed item. With a configured list of
        /// three items, reports of 0 and 1 append items 1 and 2. A report of 2 finds no item 3 and
        /// goes on to the completion check.
        /// </summary>
        private void PreflightsAdapter__preFlightDelegate(int listCount)
        {
            PreflightDialogConfiguration configuration = GetDialogConfiguration();

            if (configuration.DataList.Count > (listCount + 1))
            {
                PreFlightDataLists.Add(configuration.DataList[(listCount + 1)]);
                _PreflightAdapter.NotifyDataSetChanged();
                AudioEventHandler.QueueInAudioEvent(configuration.DataList[(listCount + 1)].VoiceEvent);
            }
            else
            {
                bool retVal = false;
                // The loop stops at the first unchecked item, which leaves retVal false. An empty
                // list also leaves it false, so the dialog closes only when at least one item
                // exists and all of them are checked.
                for (int i = 0; i < PreFlightDataLists.Count; i++)
                {
                    if (PreFlightDataLists[i].IsChecked == true)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                        break;
                    }
                }
                if (retVal)
                {
                    Globals.GetGenericModel().SetPreflightDone();
                    Task.Delay(1000);
                    Globals.IsWarningInProgress = false;
                    Finish();
                }
            }

        }



        /// <summary>
        /// Builds the list from the first configured item only; later items arrive through the
        /// adapter event. With an empty DataList, no view or adapter is set up.
        /// </summary>
        protected void SetupDialogFromConfiguration()
        {

            PreFlightDataLists = new List<Preflights>();
            PreflightDialogConfiguration configuration = GetDialogConfiguration();

            if (configuration.DataList.Count > 0)
            {
                PreFlightDataLists.Add(configuration.DataList[0]);
                _ListWarnings = FindViewById<ListView>(Resource.Id.LstPreFlight);
                _PreflightAdapter = new PreflightsAdapter(this, PreFlightDataLists);
                _ListWarnings.Adapter = _PreflightAdapter;
                AudioEventHandler.QueueInAudioEvent(configuration.DataList[0].VoiceEvent);
            }
        }

        protected abstract PreflightDialogConfiguration GetDialogConfiguration();

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // This mirrors the early return in OnCreate: the handler was never attached when the
            // splash had not started.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            PreflightsAdapter._preFlightDelegate -= PreflightsAdapter__preFlightDelegate;
        }
    }

    public class PreflightDialogConfiguration
    {
        public List<Preflights> DataList { get; set; }
    }
}
