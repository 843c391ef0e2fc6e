/*
 * Lists the selected model's switch start warnings and opens the editor for new ones. OnCreate
 * wires the add button, which starts SwitchWarnings with AddtoList set to true. OnResume also runs
 * when the user returns from that editor. It rebuilds lstSwitch from the model's SwitchList and
 * then either creates the adapter or tells the existing one to refresh.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AirWare.UI.Views.Adapters;
using ModelLib;
using ModelLib.Audio_Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class SwitchWarningActivity : BaseClass.AirWareActivity
    {
        ImageView btnAdd;
       Controls.HeaderBarControl headerBarSwitchWarning;
        ListView lstViewSwitch;
        SwitchWarningAdapter adapter;
        List<ModelStartSwitch> lstSwitch;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
                return;
            SetContentView(Resource.Layout.SwitchWarningActivity);
            btnAdd = FindViewById<ImageView>(Resource.Id.imgAddSwitchWarning);
            headerBarSwitchWarning = FindViewById<Controls.HeaderBarControl>(Resource.Id.headerBarSwitchWarning);
            lstViewSwitch = FindViewById<ListView>(Resource.Id.lstSwitchWarning);
            lstSwitch = new List<ModelStartSwitch>();
            btnAdd.Click += BtnAdd_Click;
            int tmp = Globals.Theme == AppTheme.Light ? Resource.Drawable.add : Resource.Drawable.add_dark;
            btnAdd.SetImageResource(tmp);
            var _lstWarnings = Globals.GetGenericModel().GetAllSwitchWarnings(true);
            var filteredWarnings = _lstWarnings.Items.Where(wr => wr.conditionID != 0);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Entries whose EventId is 0 are left out. Distinct compares entries using the
            // ModelStartSwitch type's own equality.
            var DistinctItems = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.SwitchList.Where(p=> p.ModelStartSwitchEvent.EventId !=0).Distinct().ToList();
            // When no entries qualify, lstSwitch is not cleared, so any rows shown before stay on
            // screen.
            if (DistinctItems.Count > 0)
            {
                lstSwitch.Clear();
                foreach (var item in DistinctItems)
                {
                    lstSwitch.Add(item);
                }
            }

            // The adapter is built once over lstSwitch. Later resumes change that same list and
            // only notify the adapter.
            if (adapter == null)
            {
                adapter = new SwitchWarningAdapter(this, lstSwitch);
                lstViewSwitch.Adapter = adapter;
            }
            else
                adapter.NotifyDataSetChanged();
        }
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            StartActivity(new Intent(this, typeof(SwitchWarnings)).PutExtra("AddtoList", true));
        }
    }
}
