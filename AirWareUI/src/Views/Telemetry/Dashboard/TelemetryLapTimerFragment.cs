/*
 * Runs a lap timer screen for the selected model, recording laps from telemetry lap packets or
 * from clicks of an associated transmitter switch, as chosen by the model's LapTimer settings in
 * InitializeLapTimer. Each recorded lap goes to the front of _BestLapList, which feeds the
 * ListView through BestLapAdapter. It is also appended to _NewBestLapList for per-heat best-lap
 * lookups, copied into the model's LapReports by SaveListData, and written as a line to a file in
 * Downloads by WriteListToFile. A periodic LapTimerUtils.LapTimerEvent drives the countdown or
 * stopwatch display, ends countdown heats and queues audio clips through StartTimerEvent. The
 * static counters in LapTimerUtils, the static flags here and lapListLock are the shared state.
 * OnCreateView has to run before OnResume, because the lists, selectedModel and the views it sets
 * up are used from then on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Shared.Events;
using Shared.Records;
using AirWare.Ui.Services;
using System.Threading;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using System.IO;
using Android.OS;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    internal partial class TelemetryLapTimerFragment : TelemetryBaseFragment
    {
        #region Private variable

        /// <summary>
        /// Created on the first UI refresh that finds it null, and only notified after that; it
        /// binds the _BestLapList object itself, so that list is cleared and refilled, never
        /// replaced.
        /// </summary>
        private BestLapAdapter _bestLapAdapter;
        /// <summary>
        /// Click stream from Globals.cpEvents, taken only when the lap source is a switch button.
        /// </summary>
        private IObservable<ButtonClickEvent> switchEvent;

        private Button _newHeat;
        private Button _review;
        private TextView _heat;
        private TextView _lap;
        private TextView _heatValue;
        private TextView _currentTimer;
        private TextView _currentLap;

        private ListView _list;


        /// <summary>
        /// Milliseconds left in countdown mode, Time * 1000 minus totallaptimeElapsed; it may go
        /// below zero for a tick before the expiry branch sets it to 0.
        /// </summary>
        private long _countdown;
        /// <summary>
        /// _countdownSecond is LapTimer.Time in seconds, and a value above zero selects countdown
        /// mode in both the click and packet paths. lap holds MaxLaps, the lap limit used in
        /// stopwatch mode.
        /// </summary>
        private int _countdownSecond, lap;
        /// <summary>
        /// Elapsed milliseconds in stopwatch mode, copied from totallaptimeElapsed on each tick and
        /// used for display and for the spoken time.
        /// </summary>
        private int _stopwatchTimer;
        /// <summary>
        /// Elapsed milliseconds in countdown mode, used only to detect whole minutes for the
        /// EveryMinuteDown announcement.
        /// </summary>
        private int _countEverymin;
        /// <summary>
        /// Record built by OnLapTimerTelemetryPacket; the switch click handler declares locals of
        /// the same name instead of using this field.
        /// </summary>
        private BestLap _BestLap;
        private ModelLib.GenericModel.BestLapModel _BestLapModel;
        /// <summary>
        /// Newest-first rows for display, including "**" rows that hold a heat total; the switch
        /// path trims it to the 40 newest rows.
        /// </summary>
        private List<BestLap> _BestLapList;
        /// <summary>
        /// Rows in the order they were recorded, loaded from LapReports when the view is created
        /// and used to find the fastest lap of the current heat. The click path does not add "**"
        /// total rows here, but any that were saved in LapReports come back through InitializeList.
        /// </summary>
        private List<BestLap> _NewBestLapList;
        /// <summary>
        /// Static; true while the last started lap was in countdown mode. It picks countdown or
        /// stopwatch handling in the tick handler, in StartTimerEvent and on New Heat.
        /// </summary>
        private static bool CountdownTime;
        /// <summary>
        /// Current lap time as seconds and milliseconds joined by a dot, set on each tick and
        /// emptied when a heat ends.
        /// </summary>
        private string _elapsedlapTime = "0";
        /// <summary>
        /// Lap and gate numbers of the last telemetry packet handled; a packet that repeats both is
        /// ignored.
        /// </summary>
        public static int LastLap, LastGate;
        /// <summary>
        /// Static; set when the review list is opened so OnResume can pop its back stack entries.
        /// </summary>
        public static AndroidX.Fragment.App.FragmentManager fragmentManager;
        /// <summary>
        /// Re-entry guards for the two telemetry handlers; while one is set, further packets of
        /// that kind are dropped, not queued.
        /// </summary>
        private bool IsInEventLapTimer;
        private bool IsInEventRPM;
        /// <summary>
        /// Set after New Heat has already raised the heat number, or after a clear with a nonzero
        /// heat, so that the next first lap does not raise it again.
        /// </summary>
        public bool IsNewHeat = false;
        /// <summary>
        /// Static; marks a finished heat, and the next recorded lap resets lapCount to zero and
        /// starts a new heat.
        /// </summary>
        public static bool IsCountdownTimeCompleted = false;
        /// <summary>
        /// Each value except StartTimer, StopTimer and ResetTimer has a case in StartTimerEvent
        /// that queues the matching clip of the model's lap timer report; those three fall to the
        /// default case and queue nothing.
        /// </summary>
        private enum TimerEventId
        {
            StartTimer = 1,
            StopTimer = 2,
            ResetTimer = 3,
            EveryMinuteDown = 4,
            EveryMinute = 5,
            OneMinute = 6,
            ThirtySeconds = 7,
            TwentySeconds = 8,
            TenSectoOneSec = 9,
            Expiration = 10,
            EveryLap = 11,
            EverySwitchLap = 12,
            HeatStart = 13,
            HeatEnd = 14
        }
        /// <summary>
        /// Static, so at most one switch subscription exists across fragment instances; it is
        /// disposed before each new subscription, when a telemetry source is chosen, and in
        /// OnDestroy.
        /// </summary>
        public static IDisposable _lapTimerSwitchObservable;
        public Model selectedModel;
        /// <summary>
        /// Running lap in seconds with three decimals, written by the tick handler on the UI thread
        /// and read by the click handler as the time of the lap just finished; for example,
        /// CurrentLap 12345 ms gives "12.345".
        /// </summary>
        private string CurrentLapTimerValue = "0";
        private TextView _TextViewCurrentHeat;
        private TextView _TextViewCurrentLap;
        private TextView _TextViewCurrentLapTimer;
        private TextView _textViewThisLapText;
        /// <summary>
        /// Static callback run after SaveListData rewrites LapReports, letting other views reload
        /// the saved laps.
        /// </summary>
        public static Action updateList;
        /// <summary>
        /// Downloads folder plus the model's LapTimer.FileName with ".csv" added; set in
        /// OnCreateView.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Guards the lap lists, the LapReports copy and the file writes. A C# lock can be taken
        /// again by the thread that holds it, so SaveListData and WriteListToFile can run inside
        /// the click and packet handlers' locks.
        /// </summary>
        private object lapListLock = new object();
        /// <summary>
        /// True after a telemetry lap packet, which hides the running-lap views; a switch click
        /// sets it back to false.
        /// </summary>
        bool IsTelemetry = false;
        /// <summary>
        /// Static stopwatch-mode state: a click when lapCount has reached MaxLaps sets it, and the
        /// click after that ends the heat.
        /// </summary>
        private static bool isMaxLapCompleted = false;
        private Button EraseBtn;
        private TextView TextTotalListLap, TextTotalListTimer;
        /// <summary>
        /// Static multicast delegate; each live fragment adds InitializeObservable so other code
        /// can make it select its lap source again.
        /// </summary>
        public static Action InitializeSwicthes;
        #endregion

        #region OnCreate
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Inflates the view, builds the file path and the lists, finds the controls and attaches
        /// the button handlers; timer state and event subscriptions are set up later in OnResume.
        /// </summary>
        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TelemetryLapTimer, null);
            // InitializeSwicthes is a static multicast delegate. The handler is removed before it is
            // added, so a view created again keeps one, and OnDestroy removes it.
            InitializeSwicthes -= InitializeObservable;
            InitializeSwicthes += InitializeObservable;
            selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // With FileName "race" the path ends in "race.csv"; WriteListToFile creates the file
            // there if it is missing.
            var newFileName = $"{selectedModel.LapTimer.FileName}" + ".csv";
            var folderDownload = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            filePath = Path.Combine(folderDownload, newFileName);

            // InitializeList has to run before FindControls, which reads _NewBestLapList to show
            // the current heat's best lap when the screen opens.
            _BestLapList = new List<BestLap>();
            _NewBestLapList = new List<BestLap>();
            InitializeList();
            FindControls(view);
            // Lets the review list's clear action empty this screen as well; OnDestroy removes the
            // handler.
            ReviewLapTimerListFragment.ClearList += ClearLapTimerList;
            SetupEventHandlers();
            return view;
        }
        /// <summary>
        /// Target of InitializeSwicthes; re-runs lap source selection and reloads _BestLapList from
        /// LapReports.
        /// </summary>
        private void InitializeObservable()
        {
            InitializeLapTimer();
        }
        /// <summary>
        /// Copies every saved LapReports entry, "**" totals included, into _NewBestLapList in
        /// stored order; LapReports has to be non-null here, as ForEach is called on it directly.
        /// </summary>
        private void InitializeList()
        {
            selectedModel.LapTimer.LapReports.ForEach(item =>
            {
                var model = new BestLap();
                model.Heat = item.HeatItem;
                model.Lap = item.LapItem;
                model.LapTimer = item.LapTimerItem;
                model.LapTimerValue = item.LapTimerValue;
                _NewBestLapList.Add(model);
            });
        }
        /// <summary>
        /// Used by the Erase button and by the review list's ClearList event. It empties both lists
        /// and LapReports, stops the timer and puts the counters back to their start values; the
        /// heat number itself is kept.
        /// </summary>
        private void clearLapTimerList()
        {
            if (_BestLapList != null)
            {
                _BestLapList.Clear();
                _NewBestLapList.Clear();
            }

            if (selectedModel.LapTimer.LapReports != null)
            {
                selectedModel.LapTimer.LapReports.Clear();
            }
            // The views can only be touched on the UI thread; an adapter is made here if no lap
            // has been shown yet, so the empty list still binds.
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
                _TextViewCurrentHeat.Text = "";
                _TextViewCurrentLap.Text = "";
                _TextViewCurrentLapTimer.Text = "";
                TextTotalListLap.Text = "";
                TextTotalListTimer.Text = "";
            });
            // After StopLaptimer the lap limit, countdown length and counters are reloaded from
            // the model, as at the start of a session.
            LapTimerUtils.StopLaptimer();
            lap = selectedModel.LapTimer.MaxLaps;
            _lap.Text = "0";
            _countdownSecond = selectedModel.LapTimer.Time;
            TimeSpan timeSpan = TimeSpan.FromMilliseconds((_countdownSecond * 1000));
            // Same format as TimeFormatter: Time 90 gives 90000 ms, shown as "01:30:000".
            string _strhourMinuteSec = string.Format("{0:D2}:{1:D2}:{2:D3}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            _heat.Text = _strhourMinuteSec;
            _countdown = (_countdownSecond * 1000);
            _countEverymin = 0;
            _stopwatchTimer = 0;
            LapTimerUtils.lapCount = 0;
            // A nonzero heat marks a cleared session still in progress, so the next first lap
            // keeps this heat number instead of raising it.
            if (LapTimerUtils.heat != 0)
            {
                IsNewHeat = true;
            }
            else
            {
                IsNewHeat = false;
            }
            // Telemetry sources show a zeroed clock instead of the countdown length.
            if (selectedModel.LapTimer.Telemetry == ModelLib.GenericModel.LapTimer.TelemetryData.Rpm || selectedModel.LapTimer.Telemetry == ModelLib.GenericModel.LapTimer.TelemetryData.Pulse)
            {
                _heat.Text = "00:00:00";
            }
        }
        private void ClearLapTimerList(object sender, EventArgs e)
        {
            clearLapTimerList();
        }

        #endregion
        #region Lifecycle
        public override void OnPause()
        {
            base.OnPause();
        }
        /// <summary>
        /// Removes every static and singleton subscription taken by this fragment, so a destroyed
        /// instance no longer gets ticks, packets, screen changes or clear requests.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            _lapTimerSwitchObservable?.Dispose();
            LapTimerUtils.LapTimerEvent -= AirWareApplication_LapTimerEvent;
            TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryLapTimerFragment_RpmPropertyChanged;
            TelemetryHandler.GetInstance().LapTimerPropertyChanged -= TelemetryLapTimerFragment_LapTimerPropertyChanged;
            ScreenOnOffReciever._screenonOff -= ScreenOnOffReciever__screenonOff;
            ReviewLapTimerListFragment.ClearList -= ClearLapTimerList;
            InitializeSwicthes -= InitializeObservable;
        }
        /// <summary>
        /// Each return to the screen selects the lap source again, restarts the tick source and
        /// restores the review list if it was open.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // Every RunOnUiThread refresh on background paths checks this flag before touching the
            // views.
            LapTimerUtils.IsLapTimerVisible = true;
            InitializeLapTimer();
            LapTimerUtils.InitializeLapTimer();
            // OnResume runs again each time the user comes back, without OnDestroy in between, so
            // each handler is removed before it is added, keeping one subscription.
            LapTimerUtils.LapTimerEvent -= AirWareApplication_LapTimerEvent;
            LapTimerUtils.LapTimerEvent += AirWareApplication_LapTimerEvent;
            ScreenOnOffReciever._screenonOff -= ScreenOnOffReciever__screenonOff;
            ScreenOnOffReciever._screenonOff += ScreenOnOffReciever__screenonOff;
            // The review list was open when the user left, so its back stack entries are popped
            // and a fresh instance is pushed in the same frame.
            if (Globals.IsReviewLapTimerListFragmentVisible)
            {
                for (int i = 0; i < fragmentManager.BackStackEntryCount; ++i)
                {
                    fragmentManager.PopBackStack();
                }
                fragmentManager = Activity.SupportFragmentManager;
                var transaction = fragmentManager.BeginTransaction();
                var reviewLapTimerListFragment = new ReviewLapTimerListFragment();
                transaction.Replace(Resource.Id.LapTimertFrameLayout, reviewLapTimerListFragment);
                transaction.AddToBackStack(null);
                transaction.Commit();
                Globals.IsReviewLapTimerListFragmentVisible = false;
            }
            // Sorting descending and taking the last row gives the smallest value, so this picks
            // the fastest "**" heat total; with totals 42.5 and 40.1 it shows 40.1 and that
            // total's heat.
            var bestLapList = _BestLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => l.Lap == "**").LastOrDefault();
            if (bestLapList != null)
            {
                RunOnUiThread(() =>
                {
                    TextTotalListLap.Text = bestLapList.Heat;
                    TextTotalListTimer.Text = TimeFormatter((double.Parse(bestLapList.LapTimerValue)) * 1000);
                });
            }
        }
        /// <summary>
        /// Lap timing pauses while the screen is locked and resumes when it unlocks. A timer that
        /// was not running has no heat time, as StopLaptimer clears it, and stays stopped.
        /// </summary>
        private void ScreenOnOffReciever__screenonOff(bool isScreenLocked)
        {
            if (isScreenLocked)
            {
                LapTimerUtils.PauseLaptimer();
            }
            else if (LapTimerUtils.totallaptimeElapsed != 0)
            {
                LapTimerUtils.StartLaptimer();
            }
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Looks up every view, hides the running-lap views until the first tick shows them, and
        /// restores the best lap of the current heat.
        /// </summary>
        private void FindControls(View view)
        {
            TextTotalListLap = view.FindViewById<TextView>(Resource.Id.TextTotalListLap);
            TextTotalListTimer = view.FindViewById<TextView>(Resource.Id.TextTotalListTimer);
            _textViewThisLapText = view.FindViewById<TextView>(Resource.Id.textViewThisLapText);
            EraseBtn = view.FindViewById<Button>(Resource.Id.EraseBtn);
            _list = view.FindViewById<ListView>(Resource.Id.listview);
            _newHeat = view.FindViewById<Button>(Resource.Id.NewHeatBtn);
            _review = view.FindViewById<Button>(Resource.Id.ReviewBtn);
            _heat = view.FindViewById<TextView>(Resource.Id.valHeat);
            _lap = view.FindViewById<TextView>(Resource.Id.valLap);
            _heatValue = view.FindViewById<TextView>(Resource.Id.HeatValue);
            _currentTimer = view.FindViewById<TextView>(Resource.Id.CurrentTimer);
            _currentLap = view.FindViewById<TextView>(Resource.Id.CurrentLap);

            _TextViewCurrentHeat = view.FindViewById<TextView>(Resource.Id.textViewCurrentHeat);
            _TextViewCurrentHeat.Visibility = ViewStates.Gone;
            _TextViewCurrentLap = view.FindViewById<TextView>(Resource.Id.textViewCurrentLap);
            _TextViewCurrentLap.Visibility = ViewStates.Gone;
            _TextViewCurrentLapTimer = view.FindViewById<TextView>(Resource.Id.textViewCurrentLapTimer);
            _TextViewCurrentLapTimer.Visibility = ViewStates.Gone;
            EraseBtn.Click += EraseBtn_Click;
            // Only rows whose Heat matches LapTimerUtils.heat as text count; the descending sort
            // with LastOrDefault picks the smallest LapTimerValue, so values 12.3, 10.8 and 11.0
            // give 10.8.
            if (_NewBestLapList != null && _NewBestLapList.Count > 0)
            {
                var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                if (beastLapList != null && beastLapList.Count > 0)
                {
                    var beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimerValue) && l.LapTimerValue != "--").LastOrDefault();
                    if (beastLap != null)
                    {
                        _currentLap.Text = beastLap.Lap;
                        _currentTimer.Text = beastLap.LapTimer;
                    }
                }
            }
        }

        /// <summary>
        /// Erase uses the same reset as the review list's clear request.
        /// </summary>
        private void EraseBtn_Click(object sender, EventArgs e)
        {
            clearLapTimerList();
        }

        /// <summary>
        /// Loads the limits and display from the model, rebuilds _BestLapList from LapReports, and
        /// then connects one lap source: the RPM handler, the lap packet handler or a switch
        /// subscription. Nothing is connected unless LapTimer.Enable is set.
        /// </summary>
        private void InitializeLapTimer()
        {
            lap = selectedModel.LapTimer.MaxLaps;
            _countdownSecond = selectedModel.LapTimer.Time;
            var telemetry = (int)selectedModel.LapTimer.Telemetry;
            // TimeFormatter takes milliseconds, so the setting in seconds is multiplied by 1000.
            _heat.Text = TimeFormatter(_countdownSecond * 1000);
            _countEverymin = 0;
            _heatValue.Text = LapTimerUtils.heat.ToString();
            _lap.Text = LapTimerUtils.lapCount.ToString();
            var model = selectedModel.LapTimer;
            if (model != null)
            {
                // LapReports is stored newest-first by SaveListData, so copying it in order keeps
                // the display order; an empty or null LapReports leaves _BestLapList as it is.
                if (model.LapReports != null && model.LapReports.Count > 0)
                {
                    _BestLapList.Clear();
                    foreach (var item in model.LapReports)
                    {
                        _BestLapList.Add(new BestLap { Heat = item.HeatItem, Lap = item.LapItem, LapTimer = item.LapTimerItem, LapTimerValue = item.LapTimerValue });
                    }
                    if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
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
                    });
                }
                if (model.Enable && telemetry == (int)ModelLib.GenericModel.LapTimer.TelemetryData.Rpm)
                {
                    // Switching to a telemetry source ends any switch subscription, so clicks no
                    // longer record laps.
                    _lapTimerSwitchObservable?.Dispose();
                    _lapTimerSwitchObservable = null;
                    _textViewThisLapText.Visibility = ViewStates.Gone;
                    _heat.Text = "00:00:00";
                    // Removing before adding keeps a single handler when this runs again from
                    // OnResume or InitializeSwicthes.
                    TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryLapTimerFragment_RpmPropertyChanged;
                    TelemetryHandler.GetInstance().RpmPropertyChanged += TelemetryLapTimerFragment_RpmPropertyChanged;

                }
                else if (model.Enable && telemetry == (int)ModelLib.GenericModel.LapTimer.TelemetryData.Pulse)
                {
                    _lapTimerSwitchObservable?.Dispose();
                    _lapTimerSwitchObservable = null;
                    _textViewThisLapText.Visibility = ViewStates.Gone;
                    _heat.Text = "00:00:00";
                    TelemetryHandler.GetInstance().LapTimerPropertyChanged -= TelemetryLapTimerFragment_LapTimerPropertyChanged;
                    TelemetryHandler.GetInstance().LapTimerPropertyChanged += TelemetryLapTimerFragment_LapTimerPropertyChanged;
                }
                else if (model.Enable == true && telemetry == (int)ModelLib.GenericModel.LapTimer.TelemetryData.Button)
                {
                    switchEvent = Globals.cpEvents
                        .GetButonEventObservable();

                    _lapTimerSwitchObservable?.Dispose();
                    _lapTimerSwitchObservable = null;

                    // Each click runs on a thread-pool task, so view updates inside it go through
                    // RunOnUiThread and list changes happen under lapListLock.
                    _lapTimerSwitchObservable = switchEvent.Subscribe(switchClickEvent =>
                    {
                        Task.Run(() =>
                        {
                            var click = switchClickEvent;
                            // Only clicks of the switch linked to the lap timer count; others are
                            // ignored.
                            if ((int)click.Button == model.AssociatedSwitch.EventId)
                            {
                                // Clicks run on thread-pool tasks, so the lap lists are changed
                                // under the same lock as telemetry packets and the saves.
                                lock (lapListLock)
                                try
                                {
                                    Task.Delay(500);
                                    // A click counts only outside Bit mode and only in one of the
                                    // switch positions listed in ActivePos; if ActivePos is null,
                                    // nothing counts.
                                    if (selectedModel.LapTimer.Mode != ModelLib.GenericModel.LapTimer.ModeData.Bit && model.ActivePos != null && model.ActivePos.Contains(click.Position))
                                    {
                                        // Countdown mode: a click closes the running lap and
                                        // starts the next, until the tick handler ends the heat at
                                        // expiry.
                                        if (_countdownSecond > 0)
                                        {
                                            CountdownTime = true;
                                            var _BestLap = new BestLap();
                                            // A lap is recorded only while one is running and the
                                            // displayed lap number is not "0"; the values come
                                            // from the running-lap views that the tick handler
                                            // fills, so the first click of a heat just starts
                                            // timing and shows dashes.
                                            if (LapTimerUtils.CurrentLap != 0 && !_TextViewCurrentLap.Text.Equals("0"))
                                            {
                                                _BestLap.LapTimerValue = CurrentLapTimerValue;
                                                _BestLap.LapTimer = TimeFormatter(double.Parse(CurrentLapTimerValue) * 1000);
                                                _BestLap.Heat = _TextViewCurrentHeat.Text;
                                                _BestLap.Lap = _TextViewCurrentLap.Text;
                                                _BestLapList.Insert(0, _BestLap);
                                                _NewBestLapList.Add(_BestLap);
                                            }
                                            else
                                            {
                                                RunOnUiThread(() =>
                                                {
                                                    if (_currentLap != null)
                                                    {
                                                        _currentLap.Text = "--";
                                                    }
                                                    if (_currentTimer != null)
                                                    {
                                                        _currentTimer.Text = "--";
                                                    }
                                                });
                                            }
                                            // CurrentLap is zeroed before StartLaptimer, so the
                                            // running lap is timed again from this click.
                                            IsTelemetry = false;
                                            LapTimerUtils.CurrentLap = 0;
                                            LapTimerUtils.StartLaptimer();
                                            // Only the 40 newest display rows are kept;
                                            // _NewBestLapList is not trimmed, so best-lap lookups
                                            // still see older laps.
                                            if (_BestLapList.Count > 40)
                                            {
                                                _BestLapList.RemoveRange(40, _BestLapList.Count - 40);
                                            }
                                            // Moves the lap count and heat forward, then announces
                                            // and saves.
                                            CountdownLapTimer();

                                        }
                                        else
                                        {
                                            // Stopwatch mode; with MaxLaps 0 or less, clicks
                                            // record nothing.
                                            if (lap > 0)
                                            {
                                                CountdownTime = false;
                                                var _BestLap = new BestLap();
                                                if (LapTimerUtils.CurrentLap != 0)
                                                {
                                                    _BestLap.LapTimerValue = CurrentLapTimerValue;
                                                    _BestLap.LapTimer = TimeFormatter(double.Parse(CurrentLapTimerValue) * 1000);
                                                    _BestLap.Heat = _TextViewCurrentHeat.Text;
                                                    _BestLap.Lap = _TextViewCurrentLap.Text;
                                                    _BestLapList.Insert(0, _BestLap);
                                                    _NewBestLapList.Add(_BestLap);
                                                    // After the lap limit is reached, StopwatchLapTimer
                                                    // sets lapCount to 0, so the lap closed by the next
                                                    // click shows "0". That click also adds a "**" row
                                                    // with the heat total.
                                                    if (_TextViewCurrentLap.Text.Equals("0"))
                                                    {
                                                        _BestLap = new BestLap();
                                                        // Sums every row of the current heat, the one just
                                                        // inserted included; laps 10.000, 12.500, 11.000 and
                                                        // 9.000 give "42.500", shown as "00:42:500".
                                                        var sum = _BestLapList.Where(lt => lt.Heat.Equals(LapTimerUtils.heat.ToString())).Sum(item => double.Parse(item.LapTimerValue));
                                                        _BestLap.LapTimerValue = sum.ToString("0.000");
                                                        _BestLap.LapTimer = TimeFormatter(sum * 1000);
                                                        _BestLap.Heat = _TextViewCurrentHeat.Text;
                                                        _BestLap.Lap = "**";
                                                        _BestLapList.Insert(0, _BestLap);
                                                    }
                                                }
                                                else
                                                {
                                                    RunOnUiThread(() =>
                                                    {
                                                        if (_currentLap != null)
                                                        {
                                                            _currentLap.Text = "--";
                                                        }
                                                        if (_currentTimer != null)
                                                        {
                                                            _currentTimer.Text = "--";
                                                        }
                                                    });
                                                }


                                                IsTelemetry = false;
                                                LapTimerUtils.CurrentLap = 0;
                                                LapTimerUtils.StartLaptimer();
                                                if (_BestLapList.Count > 40)
                                                {
                                                    _BestLapList.RemoveRange(40, _BestLapList.Count - 40);
                                                }
                                                // Advances the stopwatch heat, or ends it when the
                                                // "**" click has just been handled.
                                                StopwatchLapTimer();

                                            }
                                        }
                                    }

                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                        });
                    });
                }
            }
        }
        /// <summary>
        /// Formats milliseconds as minutes, seconds and milliseconds from the TimeSpan parts; hours
        /// are not shown, so 83456 gives "01:23:456" and 3723000 (1 h 2 min 3 s) gives "02:03:000".
        /// </summary>
        private string TimeFormatter(double value)
        {
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(value);
            return string.Format("{0:D2}:{1:D2}:{2:D3}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        }

        /// <summary>
        /// Drops a packet while the last one is still being handled, and any exception ends the
        /// call quietly; the finally block always clears the guard.
        /// </summary>
        private void TelemetryLapTimerFragment_RpmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // No packet is handled once the activity is closing.
                if (Activity.IsFinishing)
                {
                    return;
                }
                if (IsInEventRPM)
                {
                    return;
                }
                IsInEventRPM = true;
                OnRpmTelemetryPacket((RpmVoltsTemp)sender);
                IsInEventRPM = false;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsInEventRPM = false;
            }
        }

        private void TelemetryLapTimerFragment_LapTimerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (Activity.IsFinishing)
                {
                    return;
                }
                // As for RPM packets, a lap packet that arrives while one is handled is dropped.
                if (IsInEventLapTimer)
                {
                    return;
                }
                IsInEventLapTimer = true;
                // Packets come from the telemetry handler while clicks and saves run on other
                // threads, so the lists are changed only under lapListLock.
                lock (lapListLock)
                {
                    OnLapTimerTelemetryPacket((LapTimerPacket)sender);
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsInEventLapTimer = false;
            }
        }

        /// <summary>
        /// Wires the New Heat and Review buttons; called once from OnCreateView, after FindControls
        /// has found them.
        /// </summary>
        private void SetupEventHandlers()
        {
            _newHeat.Click += (object sender, EventArgs args) =>
            {
                // New Heat stops the running lap and resets the counters, then raises the heat
                // number right away.
                LapTimerUtils.CurrentLap = 0;
                LapTimerUtils.StopLaptimer();
                lap = selectedModel.LapTimer.MaxLaps;
                _countdownSecond = selectedModel.LapTimer.Time;
                _countdown = (_countdownSecond * 1000);
                _countEverymin = 0;
                _stopwatchTimer = 0;
                LapTimerUtils.lapCount = 0;
                LapTimerUtils.heat++;
                RunOnUiThread(() =>
                {
                    _lap.Text = LapTimerUtils.lapCount.ToString();
                    // Until the next tick formats the clock, this shows raw numbers: the countdown
                    // length in seconds, such as "90", or "0" in stopwatch mode.
                    if (CountdownTime)
                    {
                        _heat.Text = _countdownSecond.ToString();
                    }
                    else
                    {
                        _heat.Text = _stopwatchTimer.ToString();
                    }
                    _heatValue.Text = LapTimerUtils.heat.ToString();
                });
                // Stops the first lap of this heat from raising the heat number a second time.
                IsNewHeat = true;
            };
            _review.Click += (object sender, EventArgs args) =>
            {
                // This flag lets OnResume reopen the review list if the app leaves while it is
                // showing.
                Globals.IsReviewLapTimerListFragmentVisible = true;
                fragmentManager = Activity.SupportFragmentManager;
                var transaction = fragmentManager.BeginTransaction();
                var reviewLapTimerListFragment = new ReviewLapTimerListFragment();                
                transaction.Replace(Resource.Id.LapTimertFrameLayout, reviewLapTimerListFragment);
                transaction.AddToBackStack(null);
                transaction.Commit();
            };
        }
        /// <summary>
        /// Turns one lap packet into a BestLap row. In countdown mode it takes the packet's lap
        /// number; in stopwatch mode it counts laps up to MaxLaps and then ends the heat.
        /// Afterwards it refreshes the views, announces the lap and saves.
        /// </summary>
        private void OnLapTimerTelemetryPacket(LapTimerPacket packet)
        {
            IsTelemetry = true;
            _BestLap = new BestLap();
            // lastLapTime is in units of 0.1 ms: 123450 gives "12.3450" seconds here and 12345 ms,
            // "00:12:345", for the display text.
            _BestLap.LapTimerValue = ((float)packet.lastLapTime / 10000).ToString("0.0000");
            // The gate number is only a first value; recorded rows get the current heat number
            // instead.
            _BestLap.Heat = packet.gateNumber.ToString();
            _BestLap.Lap = packet.lapNumber.ToString();
            _BestLap.LapTimer = TimeFormatter((double)packet.lastLapTime / (double)10);
            // A packet is new when its lap or gate number differs from the last one handled;
            // resent copies of the same lap change nothing.
            if (LastLap != packet.lapNumber || LastGate != packet.gateNumber)
            {
                if (_countdownSecond > 0)
                {
                    CountdownTime = true;
                    LapTimerUtils.StartLaptimer();
                    // While the countdown heat runs, each packet is recorded with the packet's own
                    // lap number as lapCount.
                    if (!IsCountdownTimeCompleted)
                    {
                        // The first lap of a heat raises the heat number unless New Heat already
                        // did so.
                        if (!IsNewHeat && LapTimerUtils.lapCount == 0)
                        {
                            LapTimerUtils.heat++;
                        }
                        else
                        {
                            IsNewHeat = false;
                        }
                        _BestLap.Heat = LapTimerUtils.heat.ToString();
                        LapTimerUtils.lapCount = int.Parse(_BestLap.Lap);
                        LapTimerUtils.laptimeElapsed = 0;
                        _BestLapList.Insert(0, _BestLap);
                        _NewBestLapList.Add(_BestLap);
                        // Finds the fastest lap of the current heat: the descending sort with
                        // LastOrDefault yields the smallest LapTimerValue.
                        BestLap beastLap = null;
                        if (_NewBestLapList.Count > 0)
                        {
                            var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                            if (beastLapList != null && beastLapList.Count > 0)
                            {
                                beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimerValue) && l.LapTimerValue != "--").LastOrDefault();
                            }
                        }
                        // The views are updated only while the screen is shown; the lists and
                        // saved data change either way.
                        if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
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
                            if (beastLap != null)
                            {
                                _currentLap.Text = beastLap.Lap;
                                _currentTimer.Text = beastLap.LapTimer;
                            }
                            _lap.Text = LapTimerUtils.lapCount.ToString();
                            _heatValue.Text = LapTimerUtils.heat.ToString();
                        });
                        // The first lap of a heat is not announced; later laps queue
                        // EverySwitchLap, with the lap time put in laptimerswitchLap.
                        if (LapTimerUtils.lapCount != 1)
                        {
                            LapTimerUtils.laptimerswitchLap = _BestLap.LapTimer;
                            StartTimerEvent(TimerEventId.EverySwitchLap);
                        }

                        if (_BestLapList.Count > 0)
                        {
                            SaveListData();
                            WriteListToFile(_BestLapList);
                        }
                        LapTimerUtils.laptimeElapsed = 0;
                    }
                    else
                    {
                        // Reached when a previous heat left IsCountdownTimeCompleted set; this
                        // packet only clears that state and shows dashes, and the next new packet
                        // starts recording.
                        _countEverymin = 0;
                        IsCountdownTimeCompleted = false;
                        IsNewHeat = false;
                        LapTimerUtils.lapCount = 0;
                        if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                        {
                            _currentTimer.Text = "--";
                            _currentLap.Text = "--";
                            _lap.Text = LapTimerUtils.lapCount.ToString();
                        });
                    }

                }
                else
                {
                    // Stopwatch mode with a lap limit; with MaxLaps 0 or less, packets are not
                    // recorded.
                    if (lap > 0)
                    {
                        // The first packet after a finished heat starts the count again at zero.
                        if (IsCountdownTimeCompleted)
                        {
                            LapTimerUtils.lapCount = 0;
                            IsCountdownTimeCompleted = false;
                        }
                        CountdownTime = false;
                        LapTimerUtils.StartLaptimer();
                        // With MaxLaps 3, packets one to three record laps 1 to 3. The fourth is
                        // not recorded, but marks the heat finished. The fifth records lap 1 of
                        // the next heat.
                        if (LapTimerUtils.lapCount < lap)
                        {
                            LapTimerUtils.laptimeElapsed = 0;
                            if (!IsNewHeat && LapTimerUtils.lapCount == 0)
                            {
                                LapTimerUtils.heat++;
                            }
                            else
                            {
                                IsNewHeat = false;
                            }
                            _BestLap.Heat = LapTimerUtils.heat.ToString();
                            LapTimerUtils.lapCount++;
                            _BestLapList.Insert(0, _BestLap);
                            _NewBestLapList.Add(_BestLap);

                            BestLap beastLap = null;
                            if (_NewBestLapList.Count > 0)
                            {
                                var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                                if (beastLapList != null && beastLapList.Count > 0)
                                {
                                    beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimer) && l.LapTimerValue != "--").LastOrDefault();
                                }
                            }

                            if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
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
                                if (beastLap != null)
                                {
                                    _currentLap.Text = beastLap.Lap;
                                    _currentTimer.Text = beastLap.LapTimer;
                                }
                                _lap.Text = LapTimerUtils.lapCount.ToString();
                                _heatValue.Text = LapTimerUtils.heat.ToString();
                            });
                            if (LapTimerUtils.lapCount != 1)
                            {
                                LapTimerUtils.laptimerswitchLap = _BestLap.LapTimer;
                                StartTimerEvent(TimerEventId.EverySwitchLap);
                            }
                            WriteListToFile(_BestLapList);
                        }
                        else
                        {
                            // Lap limit reached: the heat is marked finished and the packet itself
                            // is not recorded.
                            LapTimerUtils.lapCount = 0;
                            IsCountdownTimeCompleted = true;
                            IsNewHeat = false;
                            if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                            {
                                _currentTimer.Text = "--";
                                _currentLap.Text = "--";
                                _lap.Text = LapTimerUtils.lapCount.ToString();
                            });
                        }
                    }
                }
                // Shows the fastest row of the whole list, of any heat, as the summary.
                var bestLapList = _BestLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).LastOrDefault();
                if (bestLapList != null)
                {
                    RunOnUiThread(() =>
                    {
                        TextTotalListLap.Text = bestLapList.Heat;
                        TextTotalListTimer.Text = TimeFormatter((double.Parse(bestLapList.LapTimerValue)) * 1000);
                    });
                }
                // The lap is written to the log where it is recorded, so a packet that records
                // none, or a countdown lap already written above, adds no line here.
                SaveListData();
                // Stored even when nothing was recorded, so a repeat of this same packet is
                // ignored.
                LastLap = packet.lapNumber;
                LastGate = packet.gateNumber;
            }
        }
        private void OnRpmTelemetryPacket(RpmVoltsTemp packet)
        {

        }
        /// <summary>
        /// Countdown-mode step after a switch click. While the heat runs it raises lapCount,
        /// announces HeatStart on lap 1 and EverySwitchLap on later laps, and saves. When a
        /// finished heat is pending, it resets and shows dashes instead.
        /// </summary>
        private void CountdownLapTimer()
        {
            try
            {
                if (!IsCountdownTimeCompleted)
                {
                    // The first lap of a heat raises the heat number unless New Heat already did
                    // so; for example, heat 2, then New Heat gives 3, and the first click keeps 3.
                    if (!IsNewHeat && LapTimerUtils.lapCount == 0)
                    {
                        LapTimerUtils.heat++;
                    }
                    else
                    {
                        IsNewHeat = false;
                    }
                    LapTimerUtils.lapCount++;
                    BestLap beastLap = null;
                    if (_NewBestLapList.Count > 0)
                    {
                        var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                        if (beastLapList != null && beastLapList.Count > 0)
                        {
                            beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimerValue) && l.LapTimerValue != "--").LastOrDefault();
                        }
                    }
                    if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                    {
                        // The list is refreshed from the second lap on, because the first click
                        // records no row.
                        if (LapTimerUtils.lapCount > 1)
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
                        }
                        if (beastLap != null)
                        {
                            _currentLap.Text = beastLap.Lap;
                            _currentTimer.Text = TimeFormatter(double.Parse(beastLap.LapTimerValue) * 1000);
                        }
                        _lap.Text = LapTimerUtils.lapCount.ToString();
                        _heatValue.Text = LapTimerUtils.heat.ToString();
                    });
                    if (LapTimerUtils.lapCount == 1)
                    {
                        StartTimerEvent(TimerEventId.HeatStart);
                    }
                    else
                    {
                        // The row just inserted by the click handler is the lap being announced.
                        LapTimerUtils.laptimerswitchLap = _BestLapList[0].LapTimer;
                        StartTimerEvent(TimerEventId.EverySwitchLap);
                    }

                    if (_BestLapList.Count > 0)
                    {
                        SaveListData();
                        WriteListToFile(_BestLapList);
                    }
                    LapTimerUtils.laptimeElapsed = 0;
                }
                else
                {
                    // Stops timing and clears the running lap, so the next click starts from the
                    // beginning.
                    LapTimerUtils.StopLaptimer();
                    LapTimerUtils.CurrentLap = 0;
                    _countEverymin = 0;
                    IsCountdownTimeCompleted = false;
                    // HeatEnd is queued only when the flag shows stopwatch mode; the click handler
                    // sets CountdownTime before calling this method.
                    if (!CountdownTime)
                    {
                        StartTimerEvent(TimerEventId.HeatEnd);
                    }
                    LapTimerUtils.lapCount = 0;
                    if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                    {
                        _TextViewCurrentHeat.Text = "--";
                        _TextViewCurrentLap.Text = "--";
                        _TextViewCurrentLapTimer.Text = "--";
                        _currentTimer.Text = "--";
                        _currentLap.Text = "--";
                        _lap.Text = LapTimerUtils.lapCount.ToString();
                    });
                    if (_BestLapList.Count > 0)
                    {
                        SaveListData();
                        WriteListToFile(_BestLapList);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Stopwatch-mode step after a switch click. It counts laps up to MaxLaps, then takes one
        /// more click to record the last lap and the "**" total, after which the heat ends. For
        /// example, with MaxLaps 3, click 1 starts timing, clicks 2 to 4 record laps 1 to 3, and
        /// click 5 records the closing lap and the total and ends the heat.
        /// </summary>
        private void StopwatchLapTimer()
        {
            try
            {
                BestLap beastLap = null;
                // The first click after a finished heat starts the count again at zero.
                if (IsCountdownTimeCompleted)
                {
                    LapTimerUtils.lapCount = 0;
                    IsCountdownTimeCompleted = false;
                }
                if (LapTimerUtils.lapCount <= lap && !isMaxLapCompleted)
                {
                    LapTimerUtils.laptimeElapsed = 0;
                    if (!IsNewHeat && LapTimerUtils.lapCount == 0)
                    {
                        LapTimerUtils.heat++;
                    }
                    else
                    {
                        IsNewHeat = false;
                    }
                    // At the limit, lapCount goes to 0 and isMaxLapCompleted is set, so the
                    // running-lap view shows lap "0". On the next click, the click handler writes
                    // the total row.
                    if (LapTimerUtils.lapCount < lap)
                    {
                        LapTimerUtils.lapCount++;
                    }
                    else
                    {
                        isMaxLapCompleted = true;
                        LapTimerUtils.lapCount = 0;
                    }
                    if (_NewBestLapList.Count > 0)
                    {
                        var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                        if (beastLapList != null && beastLapList.Count > 0)
                        {
                            // Unlike the other lookups this uses Last, not LastOrDefault, so an
                            // empty match throws; the catch at the end of the method takes it.
                            beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimerValue) && l.LapTimer != "--").Last();
                        }
                    }

                    if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                    {
                        // The list and best lap are refreshed only after a row exists, that is
                        // from the second lap or on the limit click.
                        if (isMaxLapCompleted || LapTimerUtils.lapCount > 1)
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
                            if (beastLap != null)
                            {
                                _currentLap.Text = beastLap.Lap;
                                _currentTimer.Text = TimeFormatter(double.Parse(beastLap.LapTimerValue) * 1000);
                            }
                        }
                        _lap.Text = LapTimerUtils.lapCount.ToString();
                        _heatValue.Text = LapTimerUtils.heat.ToString();
                    });
                    if (LapTimerUtils.lapCount == 1)
                    {
                        StartTimerEvent(TimerEventId.HeatStart);
                    }
                    else if (_BestLapList.Count > 0)
                    {
                        LapTimerUtils.laptimerswitchLap = _BestLapList[0].LapTimer;
                        StartTimerEvent(TimerEventId.EverySwitchLap);
                    }

                    if (_BestLapList.Count > 0 || isMaxLapCompleted)
                    {
                        SaveListData();
                        // A "**" total row at the front is not written here; the heat-end branch
                        // writes it along with the lap beside it.
                        var lapData = _BestLapList[0];
                        if (lapData.Lap != "**")
                        {
                            WriteListToFile(_BestLapList);
                        }
                    }
                }
                else
                {
                    // Heat end: shows the fastest "**" total, for example 40.1 out of 42.5 and
                    // 40.1.
                    var bestLapList = _BestLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => l.Lap == "**").LastOrDefault();
                    if (bestLapList != null)
                    {
                        RunOnUiThread(() =>
                        {
                            TextTotalListLap.Text = bestLapList.Heat;
                            TextTotalListTimer.Text = TimeFormatter((double.Parse(bestLapList.LapTimerValue)) * 1000);
                        });
                    }
                    // Resets every counter and marks the heat finished, so the next click starts a
                    // new heat after HeatEnd is announced.
                    isMaxLapCompleted = false;
                    LapTimerUtils.StopLaptimer();
                    LapTimerUtils.CurrentLap = 0;
                    LapTimerUtils.laptimeElapsed = 0;
                    LapTimerUtils.lapCount = 0;
                    IsCountdownTimeCompleted = true;
                    _elapsedlapTime = "";
                    IsNewHeat = false;
                    StartTimerEvent(TimerEventId.HeatEnd);
                    if (_NewBestLapList.Count > 0)
                    {
                        var beastLapList = _NewBestLapList.Where(l => l.Heat == LapTimerUtils.heat.ToString()).ToList();
                        if (beastLapList != null && beastLapList.Count > 0)
                        {
                            beastLap = beastLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).Where((l) => !string.IsNullOrEmpty(l.LapTimerValue) && !string.IsNullOrWhiteSpace(l.LapTimerValue) && l.LapTimerValue != "--").LastOrDefault();
                        }
                    }
                    if (LapTimerUtils.IsLapTimerVisible)
                    {
                        RunOnUiThread(() =>
                        {
                            _TextViewCurrentHeat.Text = "--";
                            _TextViewCurrentLap.Text = "--";
                            _TextViewCurrentLapTimer.Text = "--";
                            if (_bestLapAdapter != null)
                            {
                                _bestLapAdapter.NotifyDataSetChanged();
                            }
                            else
                            {
                                _bestLapAdapter = new BestLapAdapter(Activity, _BestLapList);
                                _list.Adapter = _bestLapAdapter;
                            }
                            if (beastLap != null)
                            {
                                _currentLap.Text = beastLap.Lap;
                                _currentTimer.Text = TimeFormatter(double.Parse(beastLap.LapTimerValue) * 1000);
                            }
                            _lap.Text = LapTimerUtils.lapCount.ToString();
                        });

                        // The save and file write in this branch happen only while the screen is
                        // shown.
                        if (_BestLapList.Count > 0)
                        {
                            SaveListData();
                            WriteListToFile(_BestLapList);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                string a = e.Message;
            }
        }
        /// <summary>
        /// Runs on each LapTimerUtils tick. It works out countdown or stopwatch time and queues
        /// minute and final-second announcements. At expiry it ends the countdown heat. It then
        /// refreshes the clock and the running-lap views on the UI thread. Exceptions are ignored.
        /// </summary>
        private void AirWareApplication_LapTimerEvent(object sender, EventArgs e)
        {
            try
            {
                if (CountdownTime)
                {
                    // The countdown is worked out again from the model's Time on every tick, so a
                    // changed setting takes effect at once.
                    _countdownSecond = selectedModel.LapTimer.Time;
                    _countdown = (_countdownSecond * 1000) - LapTimerUtils.totallaptimeElapsed;
                    _countEverymin = LapTimerUtils.totallaptimeElapsed;
                    // Whole minutes toward zero, as a size: with _countdown 95000, timerInmin is 1
                    // and secondsTimer is 35000.
                    double timerInmin = Math.Abs(_countdown >= 0 ? Math.Floor(_countdown / 60000.0) : Math.Ceiling(_countdown / 60000.0));
                    double elapsedtimer = Math.Abs(_countEverymin >= 0 ? Math.Floor(_countEverymin / 60000.0) : Math.Ceiling(_countEverymin / 60000.0));
                    long secondsTimer = (Math.Abs(_countdown) % 60000);
                    int secondelapsedtimer = (Math.Abs(_countEverymin) % 60000);
                    // Only one clip per tick, checked in this order. Time 120 with 60000 elapsed
                    // gives EveryMinuteDown, not OneMinute. Time 90 with 30000 elapsed leaves
                    // exactly 60000 and gives OneMinute. Each test needs the elapsed time to land
                    // exactly on the boundary.
                    if ((elapsedtimer) > 0 && secondelapsedtimer == 0)
                    {
                        StartTimerEvent(TimerEventId.EveryMinuteDown);
                    }
                    else if (timerInmin == 1 && secondsTimer == 0)
                    {
                        StartTimerEvent(TimerEventId.OneMinute);
                    }
                    else if (timerInmin == 0 && secondsTimer == 30000)
                    {
                        StartTimerEvent(TimerEventId.ThirtySeconds);
                    }
                    else if (timerInmin == 0 && secondsTimer == 20000)
                    {
                        StartTimerEvent(TimerEventId.TwentySeconds);
                    }
                    else if (timerInmin == 0 && ((secondsTimer % 1000) == 0) && secondsTimer <= 10000 && secondsTimer > 0)
                    {
                        StartTimerEvent(TimerEventId.TenSectoOneSec);
                    }
                }
                else
                {
                    _stopwatchTimer = LapTimerUtils.totallaptimeElapsed;
                    double elapsedtimer = Math.Abs(_stopwatchTimer >= 0 ? Math.Floor(_stopwatchTimer / 60000.0) : Math.Ceiling(_stopwatchTimer / 60000.0));
                    int secondelapsedtimer = (Math.Abs(_stopwatchTimer) % 60000);
                    // Stopwatch: OneMinute at exactly 60000 ms, and EveryMinute at any other
                    // multiple of 60000, zero included.
                    if (elapsedtimer == 1 && secondelapsedtimer == 0)
                    {
                        StartTimerEvent(TimerEventId.OneMinute);
                    }
                    else if (secondelapsedtimer == 0)
                    {
                        StartTimerEvent(TimerEventId.EveryMinute);
                    }
                }
                // Seconds and milliseconds of the running lap joined by a dot; 12345 ms gives
                // "12.345".
                _elapsedlapTime = (LapTimerUtils.laptimeElapsed / 1000).ToString() + "." + (LapTimerUtils.laptimeElapsed % 1000).ToString();
                // Expiry: the clock is held at zero, Expiration and HeatEnd are queued in that
                // order, and the fastest row is shown as the summary.
                if ((_countdown <= 0) && CountdownTime)
                {
                    _countdown = 0;
                    _elapsedlapTime = string.Empty;
                    StartTimerEvent(TimerEventId.Expiration);
                    StartTimerEvent(TimerEventId.HeatEnd);
                    var bestLapList = _BestLapList.OrderByDescending(r => double.Parse(r.LapTimerValue)).LastOrDefault();
                    if (bestLapList != null)
                    {
                        RunOnUiThread(() =>
                        {
                            TextTotalListLap.Text = bestLapList.Heat;
                            TextTotalListTimer.Text = TimeFormatter((double.Parse(bestLapList.LapTimerValue)) * 1000);
                        });
                    }
                    // Stops timing and resets the lap count, so the next click or packet starts a
                    // new heat.
                    LapTimerUtils.StopLaptimer();
                    LapTimerUtils.CurrentLap = 0;
                    _countEverymin = 0;
                    IsCountdownTimeCompleted = false;
                    LapTimerUtils.lapCount = 0;
                    if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                    {
                        _TextViewCurrentHeat.Text = "--";
                        _TextViewCurrentLap.Text = "--";
                        _TextViewCurrentLapTimer.Text = "--";
                        _currentTimer.Text = "--";
                        _currentLap.Text = "--";
                        _lap.Text = LapTimerUtils.lapCount.ToString();
                    });
                    if (_BestLapList.Count > 0)
                    {
                        SaveListData();
                        WriteListToFile(_BestLapList);
                    }
                }

                if (LapTimerUtils.IsLapTimerVisible) RunOnUiThread(() =>
                    {
                        // Switch mode shows the running lap. Telemetry laps carry their own times,
                        // so these views stay hidden.
                        if (!IsTelemetry)
                        {
                            var laptimeCountInLap = LapTimerUtils.lapCount;
                            if (LapTimerUtils.CurrentLap != 0)
                            {
                                _TextViewCurrentHeat.Text = LapTimerUtils.heat.ToString();
                                _TextViewCurrentLap.Text = laptimeCountInLap.ToString();
                                // This is the value the click handler reads as the time of the lap
                                // it closes.
                                CurrentLapTimerValue = ((float)LapTimerUtils.CurrentLap / 1000d).ToString("0.000");
                                _TextViewCurrentLapTimer.Text = TimeFormatter(LapTimerUtils.CurrentLap);
                            }
                            // Once any row exists, only the running lap time and its label are
                            // shown.
                            if (_BestLapList.Count >= 1)
                            {
                                _TextViewCurrentHeat.Visibility = ViewStates.Gone;
                                _TextViewCurrentLap.Visibility = ViewStates.Gone;
                                _TextViewCurrentLapTimer.Visibility = ViewStates.Visible;
                                _textViewThisLapText.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                _TextViewCurrentHeat.Visibility = ViewStates.Gone;
                                _TextViewCurrentLap.Visibility = ViewStates.Gone;
                                _TextViewCurrentLapTimer.Visibility = ViewStates.Gone;
                            }

                        }
                        else
                        {
                            _TextViewCurrentHeat.Visibility = ViewStates.Gone;
                            _TextViewCurrentLap.Visibility = ViewStates.Gone;
                            _TextViewCurrentLapTimer.Visibility = ViewStates.Gone;
                            _textViewThisLapText.Visibility = ViewStates.Gone;
                        }
                        // The large clock shows time left in countdown mode and time elapsed in
                        // stopwatch mode.
                        if (CountdownTime)
                        {
                            _heat.Text = TimeFormatter(_countdown);
                        }
                        else
                        {
                            _heat.Text = TimeFormatter(_stopwatchTimer);
                        }
                    });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rewrites LapReports as a full copy of _BestLapList, newest first with "**" rows
        /// included, then runs updateList.
        /// </summary>
        private void SaveListData()
        {
            lock (lapListLock)
            {
                try
                {
                    // An empty list leaves LapReports untouched, so clearing goes through
                    // clearLapTimerList and not through this method.
                    if (_BestLapList.Count > 0)
                    {
                        if (selectedModel.LapTimer.LapReports == null)
                        {
                            selectedModel.LapTimer.LapReports = new List<ModelLib.GenericModel.BestLapModel>();
                        }
                        // Cleared and refilled, not appended, so every call leaves LapReports
                        // matching the display list.
                        selectedModel.LapTimer.LapReports.Clear();
                        foreach (var bestLap in _BestLapList)
                        {
                            _BestLapModel = new ModelLib.GenericModel.BestLapModel();
                            _BestLapModel.HeatItem = bestLap.Heat;
                            _BestLapModel.LapItem = bestLap.Lap;
                            _BestLapModel.LapTimerItem = bestLap.LapTimer;
                            _BestLapModel.LapTimerValue = bestLap.LapTimerValue;
                            selectedModel.LapTimer.LapReports.Add(_BestLapModel);
                        }
                        if (updateList != null)
                        {
                            updateList.Invoke();
                        }
                    }
                }
                catch (Exception exception)
                {
                }
            }
        }
        /// <summary>
        /// Sets LapTimerUtils.laptime to the current clock as minutes and seconds, then queues the
        /// clip for Id from the model's lap timer report.
        /// </summary>
        private void StartTimerEvent(TimerEventId Id)
        {
            ModelLib.Audio_Events.TimerReport timerReport = null;
            // Uses the first audio report whose alert type is LapTimer; if there is none, laptime
            // is still set but nothing is queued.
            timerReport = selectedModel.AudioEvent
                           .TimerReportList
                           .Find(p => p.TimertAlertType == ModelLib.Audio_Events.TimerAlertsType.LapTimer);
            // Seconds are not zero-padded: 95000 ms gives "1:35" and 65000 gives "1:5".
            if (CountdownTime)
            {
                var elapsedCountdown = Math.Abs((_countdown) >= 0 ? Math.Floor((_countdown) / 60000.0) : Math.Ceiling((_countdown) / 60000.0));
                var elapsedCountdownSecs = (Math.Abs((_countdown) % 60000) / 1000);
                LapTimerUtils.laptime = elapsedCountdown.ToString() + ":" + elapsedCountdownSecs.ToString();
            }
            else
            {
                var elapsedstopwatchTimer = Math.Abs((_stopwatchTimer) >= 0 ? Math.Floor((_stopwatchTimer) / 60000.0) : Math.Ceiling((_stopwatchTimer) / 60000.0));
                int elapsedstopwatchTimerSecs = (Math.Abs((_stopwatchTimer) % 60000) / 1000);
                LapTimerUtils.laptime = elapsedstopwatchTimer.ToString() + ":" + elapsedstopwatchTimerSecs.ToString();
            }
            if (timerReport != null)
            {
                switch (Id)
                {
                    case TimerEventId.EveryMinuteDown:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.EveryMinuteDown._IContent);
                            break;
                        }

                    case TimerEventId.OneMinute:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.oneMinute._IContent);
                            break;
                        }

                    case TimerEventId.ThirtySeconds:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.ThirtySeconds._IContent);
                            break;
                        }

                    case TimerEventId.TwentySeconds:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.TwentySeconds._IContent);
                            break;
                        }

                    case TimerEventId.TenSectoOneSec:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.TenSectoOneSec._IContent);
                            break;
                        }

                    case TimerEventId.Expiration:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.Expiration._IContent);
                            break;
                        }

                    case TimerEventId.EveryMinute:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.EveryMinute._IContent);
                            break;
                        }

                    case TimerEventId.EveryLap:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.EveryLap._IContent);
                            break;
                        }

                    case TimerEventId.EverySwitchLap:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.EverySwitchLap._IContent);
                            break;
                        }
                    case TimerEventId.HeatStart:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.HeatStart._IContent);
                            break;
                        }
                    case TimerEventId.HeatEnd:
                        {
                            AudioEventHandler.QueueInAudioEvent(timerReport.HeatEnd._IContent);
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// This appends, never rewrites, so each call adds one or two lines to the log. The lock
        /// shares lapListLock with SaveListData, so the list is not copied and written at the same time.
        /// </summary>
        public void WriteListToFile<T>(IEnumerable<T> items)
        {
            lock (lapListLock)
            {
                // Nothing is written unless a file name is set and file saving is switched on in
                // the model.
                if (selectedModel.LapTimer.FileName != string.Empty && selectedModel.LapTimer.IsFileSaverEnanled)
                {
                    // Creating and closing an empty file first means the appends below always find
                    // it.
                    if (!File.Exists(filePath))
                    {
                        File.Create(filePath).Close();
                    }
                    if (_BestLapList != null && _BestLapList.Count > 0)
                    {
                        BestLap lapData = _BestLapList[0];
                        // A "**" row is inserted right after the lap that closed the heat, so
                        // _BestLapList[1] is that lap. Both lines are written, lap first, as "Heat
                        // : 2,   Lap : 0,   Lap Timer : 00:09:000" and then the total.
                        if (lapData.Lap == "**")
                        {
                            lapData = _BestLapList[1];
                            File.AppendAllText(filePath, "Heat : " + lapData.Heat + ",   Lap : " + lapData.Lap + ",   Lap Timer : " + lapData.LapTimer + System.Environment.NewLine);
                            lapData = _BestLapList[0];
                            File.AppendAllText(filePath, "Heat : " + lapData.Heat + ",   Lap : " + lapData.Lap + ",   Lap Timer : " + lapData.LapTimer + System.Environment.NewLine);
                        }
                        else
                        {
                            File.AppendAllText(filePath, "Heat : " + lapData.Heat + ",   Lap : " + lapData.Lap + ",   Lap Timer : " + lapData.LapTimer + System.Environment.NewLine);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
