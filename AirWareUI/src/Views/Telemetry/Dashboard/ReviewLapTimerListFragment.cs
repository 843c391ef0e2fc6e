/*
 * Shows the selected model's lap reports as a list and puts the best lap time of the current heat
 * in two labels. UpdateList rebuilds the list from the model's LapReports in three cases: when the
 * view is created, on resume, and when TelemetryLapTimerFragment raises its static updateList
 * event. The fragment listens to that event only between OnResume and OnPause. The clear handler
 * empties the local list and the model's reports and then raises the static ClearList event. The
 * back handler pops the lap-timer fragment manager's back stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.GenericModel;
using Shared.Records;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class ReviewLapTimerListFragment : AirWareFragment
    {
        private ListView _list;
        BestLapAdapter _bestLapAdapter;
        List<BestLap> _BestLapList;
        TextView _currentTimer;
        TextView _currentLap;
        Button _clear;
        Button _back;
        /// <summary>
        /// Static, so subscribers hear a clear from any instance; it is raised with the fragment as
        /// sender and null event args.
        /// </summary>
        public static event EventHandler ClearList;
        public static int LastLap, LastGate;
        Model selectedModel;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null root, so no layout parameters from the container are applied to
            // the root view.
            View v = inflater.Inflate(Resource.Layout.ReviewLapTimerList, null);
            _BestLapList = new List<BestLap>();
            selectedModel = Globals.GlobalModelCache.getSelectedModel();
            FindControls(v);
            SetupHandlers();
            // Fills the list once before the first resume; OnResume refreshes it again after
            // subscribing.
            UpdateList();
            return v;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Emptying the list and notifying the adapter leaves the view blank while paused;
            // OnResume refills it.
            if (_BestLapList != null)
            {
                _BestLapList.Clear();
            }
            _bestLapAdapter?.NotifyDataSetChanged();

            // A new delegate for the same method on the same instance compares equal, so this
            // removes the handler added in OnResume; removing one that is not attached does
            // nothing.
            TelemetryLapTimerFragment.updateList -= new Action(UpdateList);

        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Repeats the removal so no handler stays on the static event after the fragment is
            // destroyed.
            TelemetryLapTimerFragment.updateList -= new Action(UpdateList);
        }
        public override void OnResume()
        {
            base.OnResume();
            // Subscribes before refreshing so updates raised from here on are also picked up.
            TelemetryLapTimerFragment.updateList += new Action(UpdateList);
            UpdateList();
        }
        private void UpdateList()
        {
            BestLap beastLap;
            try
            {
                beastLap = null;
                // The list is cleared and refilled in place rather than replaced, since the
                // adapter is handed this same list instance.
                _BestLapList.Clear();
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // With no reports, the list stays cleared, the adapter is notified, and the
                // best-lap labels are emptied.
                if (selectedModel.LapTimer.LapReports != null && selectedModel.LapTimer.LapReports.Count > 0)
                {
                    foreach (BestLapModel item in selectedModel.LapTimer.LapReports)
                    {
                        _BestLapList.Add(new BestLap { Heat = item.HeatItem, Lap = item.LapItem, LapTimer = item.LapTimerItem });
                    }
                    // Adapter and label changes are posted to the UI thread; the adapter is
                    // created on the first update that has reports and is only notified after
                    // that.
                    RunOnUiThread(() =>
                    {
                        if (_bestLapAdapter != null)
                        {
                            _bestLapAdapter.NotifyDataSetChanged();
                        }
                        else
                        {
                            _bestLapAdapter = new BestLapAdapter(Activity, _BestLapList);
                            _list.Adapter = _bestLapAdapter;
                        }
                        if (_BestLapList.Count > 0)
                        {
                            if (_BestLapList.Count > 0)
                            {
                                // Picks the fastest lap of the current heat: rows whose Heat
                                // matches LapTimerUtils.heat are sorted descending by LapTimer
                                // compared as strings, blank and "--" times are dropped, and the
                                // last one, the smallest string, is kept. For "1:05.2" and
                                // "0:59.8" the order is "1:05.2", "0:59.8", so "0:59.8" is shown.
                                beastLap = _BestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).OrderByDescending(r => r.LapTimer).Where(l => !String.IsNullOrEmpty(l.LapTimer) && !String.IsNullOrWhiteSpace(l.LapTimer) && l.LapTimer != "--").LastOrDefault();
                            }
                            if (beastLap != null)
                            {
                                _currentLap.Text = beastLap.Lap;
                                _currentTimer.Text = beastLap.LapTimer;
                            }
                        }
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        if (_bestLapAdapter != null)
                        {
                            _bestLapAdapter.NotifyDataSetChanged();
                        }
                        _currentLap.Text = "";
                        _currentTimer.Text = "";
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the update; its message is only kept in a local, so the list
                // and labels stay as far as they got.
                string test = ex.Message;
            }
        }

        void FindControls(View view)
        {
            _list = view.FindViewById<ListView>(Resource.Id.listview);
            _currentTimer = view.FindViewById<TextView>(Resource.Id.CurrentTimer);
            _currentLap = view.FindViewById<TextView>(Resource.Id.CurrentLap);
            _clear = view.FindViewById<Button>(Resource.Id.ClearBtn);
            // The clear button starts hidden.
            _clear.Visibility = ViewStates.Gone;
            _back = view.FindViewById<Button>(Resource.Id.BackBtn);
        }

        void SetupHandlers()
        {
            _clear.Click += (sender, args) =>
            {
                if (_BestLapList != null)
                {
                    _BestLapList.Clear();
                }
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                if (selectedModel.LapTimer.LapReports != null)
                {
                    // Clears the model's own report list, so the reports are gone for every view
                    // that reads this model, not only this list.
                    selectedModel.LapTimer.LapReports.Clear();
                }
                RunOnUiThread(() =>
                {
                    if (_bestLapAdapter != null)
                    {
                        _bestLapAdapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        _bestLapAdapter = new BestLapAdapter(Activity, _BestLapList);
                        _list.Adapter = _bestLapAdapter;
                    }
                    _currentLap.Text = "";
                    _currentTimer.Text = "";
                });
                // The shared lap counter is reset before ClearList fires, so listeners already see
                // zero.
                LapTimerUtils.CurrentLap = 0;
                ClearList?.Invoke(this, null);

            };
            _back.Click += (sender, args) => {
                // Clears the global visibility flag, then asks the lap-timer fragment manager to
                // pop once per pass while item is below BackStackEntryCount.
                Globals.IsReviewLapTimerListFragmentVisible = false;
                for (int item = 0; item < TelemetryLapTimerFragment.fragmentManager.BackStackEntryCount; item++)
                {
                    TelemetryLapTimerFragment.fragmentManager.PopBackStack();
                }
            };
        }
    }
}
