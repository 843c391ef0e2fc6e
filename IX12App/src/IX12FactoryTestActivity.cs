/*
 * Runs a landscape factory test of the digital switches and trims, fed by the channel processor's
 * runtime data. OnCreate reads the ops state, subscribes to runtime events (each one is copied
 * into a cache) and reads each switch's position count. It then binds the switch and trim controls
 * and starts a 200 ms timer. Each tick compares the cache with the previous tick's snapshot, posts
 * changed positions to the controls on the UI thread, and then checks whether every control is
 * complete. Trims saved on resume are written back on destroy, and the continue button writes a
 * log flag before closing.
 */
#region Using directives

using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

using IXInterface.Constants;

using Shared.Events;
using System.Threading;
using Shared;
using ModelLib.GenericModel;
using ModelLib.Common;
using OpsState = ModelLib.Common.OpsState;
using IXInterface.CPComms;
using System.Reactive.Linq;
using ModelLib;
using Java.Util;
using UseCases;
using System.Timers;
using IX12Implementation.Model;
using AirWare.UI;
using IX12Implementation;

#endregion

namespace IX12App
{
    /// <summary>
    /// Not exported, so only this app can start it; the screen is locked to landscape.
    /// </summary>
    [Activity(
        Exported = false,
        ScreenOrientation = ScreenOrientation.Landscape)]
    public class IX12FactoryTestActivity : AirWareActivity
    {
        /// <summary>
        /// Subscription to the runtime event stream; disposed in OnDestroy.
        /// </summary>
        IDisposable _runtimeSubscription = null;
        /// <summary>
        /// Latest runtime event, replaced by a copy on every notification; the timer copies it
        /// again so that each tick works on one event.
        /// </summary>
        AirRuntimeDataEvent _runtimeCache = new AirRuntimeDataEvent();
        /// <summary>
        /// Runtime values from the previous tick; null until the first tick, which forces every
        /// control to get its starting position.
        /// </summary>
        AirRuntimeDataEvent _runtimeSnapshot = null;
        private System.Timers.Timer _posCheckTimer = null;
        /// <summary>
        /// When true the continue button is shown from the start; when false CheckForCompleteness
        /// shows it only after every control reports complete.
        /// </summary>
        bool _internalTest = true;

        FrameLayout _btnlayout = null;
        Button _continueBtn = null;
        /// <summary>
        /// Set once all controls are complete; after that CheckForCompleteness does nothing.
        /// </summary>
        bool _testComplete = false;

        AirWare.UI.Controls.SwitchTestControl[] _switchControls;
        AirWare.UI.Controls.TrimTestControl[] _trimControls;

        /// <summary>
        /// One byte per digital input, read at create; GetNumPositions takes each switch's position
        /// count from here.
        /// </summary>
        byte [] _initialSwitchInfo = null;
        /// <summary>
        /// Ops state read at create; it decides the roll/yaw trim mapping and whether trims are
        /// saved and restored.
        /// </summary>
        byte _curCpState = 0;

        /// <summary>
        /// Trims captured in OnResume outside FRONT_END and written back in OnDestroy.
        /// </summary>
        RuntimeTrims _savedTrims;

        /// <summary>
        /// Order matters: the ops state must be read before FindControls picks the trim mapping,
        /// and SubscribeToRuntimeObservable must fill _initialSwitchInfo before FindControls asks
        /// for position counts. The timer starts last, once every control has its switch ID or trim
        /// index.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.IX12FactoryTest_01);

            _curCpState = Globals.ixCp.GetCPField<byte>(OpsState.FieldData());

            SubscribeToRuntimeObservable();

            FindControls();

            StartPositionCheckTimer();
        }

        protected override void OnDestroy()
        {
            // Stopped first so no further ticks post control updates while the activity is torn
            // down.
            _posCheckTimer?.Stop();
            base.OnDestroy();

            _runtimeSubscription?.Dispose();

            // Writes the captured trims to trim subgroup 7, only if they were captured and the
            // channel processor is still present.
            if (_savedTrims!=null && Globals.ixCp != null)
            {
                FieldDataX trimsCfgFld = new FieldDataX()
                {
                    GroupId = (byte)ConfigGroup.TRIM,
                    SubGroupId = (byte)7
                };

                Globals.ixCp.SetField(trimsCfgFld, _savedTrims);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Trims are captured only outside FRONT_END, so in that state OnDestroy restores
            // nothing.
            if (_curCpState != OpsState.FRONT_END)
            {
                _savedTrims = Globals.GetGenericModel().GetRuntimeTrims();
            }
        }

        void SubscribeToRuntimeObservable()
        {
            if (Globals.cpEvents != null)
            {
                IObservable<AirRuntimeDataEvent> observable = 
                                Globals.cpEvents.GetRuntimeEventObservable();
                // The callback stores a copy of each event, so the cache holds its own object
                // apart from evt.
                _runtimeSubscription = observable.Subscribe((evt) =>
                {
                    _runtimeCache = evt.Copy();
                });

                // Switch info is read only when an event source exists.
                _initialSwitchInfo = GetSwitchInfo();
            }
        }
        /// <summary>
        /// Reads NumDigitals bytes from the switches group's digital-value subgroup at index 0,
        /// with retries, and returns the buffer as the read left it.
        /// </summary>
        public byte[] GetSwitchInfo()
        {
            byte[] rec = new byte[Globals.CPCache.NumDigitals];

            FieldDataX fld = new FieldDataX()
            {
                GroupId = (byte)ConfigGroup.SWITCHES,
                GroupIndex = 0x00,
                SubGroupId = (byte)SwitchConfigGroup.DIGITAL_VALUE,
                SubGroupIndex = 0x00
            };

            int result = Globals.ixCp.ReadBytesWithRetry(fld, rec);

            return rec;
        }

        public void StartPositionCheckTimer()
        {
            // Ticks every 200 ms on a thread-pool thread, which is why HandleTimerElapsed posts
            // every view change to the UI context.
            _posCheckTimer = new System.Timers.Timer(200);
            _posCheckTimer.Elapsed += HandleTimerElapsed;
            _posCheckTimer.Start();
        }
        void FindControls()
        {
            _switchControls = GetSwitchControls();
            _trimControls = GetTrimControls();

            // Nine switch controls are bound in layout order; the ninth gets SWITCH_DGI_11 rather
            // than the next ID in sequence.
            LocateSwitchControl(DEVID.SWITCH_DGI_1, Resource.Id.switchTestControl0);
            LocateSwitchControl(DEVID.SWITCH_DGI_2, Resource.Id.switchTestControl1);
            LocateSwitchControl(DEVID.SWITCH_DGI_3, Resource.Id.switchTestControl2);
            LocateSwitchControl(DEVID.SWITCH_DGI_4, Resource.Id.switchTestControl3);
            LocateSwitchControl(DEVID.SWITCH_DGI_5, Resource.Id.switchTestControl4);
            LocateSwitchControl(DEVID.SWITCH_DGI_6, Resource.Id.switchTestControl5);
            LocateSwitchControl(DEVID.SWITCH_DGI_7, Resource.Id.switchTestControl6);
            LocateSwitchControl(DEVID.SWITCH_DGI_8, Resource.Id.switchTestControl7);
            LocateSwitchControl(DEVID.SWITCH_DGI_11, Resource.Id.switchTestControl8);

            AddTrimControl(4, Resource.Id.trimTestControl0); // DES index is zero based so trim axis 4 is DES
            AddTrimControl(5, Resource.Id.trimTestControl1); // AUX
            AddTrimControl(0, Resource.Id.trimTestControl2); // COL
            AddTrimControl(2, Resource.Id.trimTestControl3); // PIT

            // Roll and yaw swap between states: in FRONT_END control 4 reads trim 3 and control 5
            // reads trim 1, otherwise control 4 reads trim 1 and control 5 reads trim 3.
            if (_curCpState == OpsState.FRONT_END)
            {
                AddTrimControl(3, Resource.Id.trimTestControl4); // ROL =3 on fe
                AddTrimControl(1, Resource.Id.trimTestControl5); // YAW =1 on fe
            }
            else
            {
                AddTrimControl(1, Resource.Id.trimTestControl4); // ROL =3 on fe
                AddTrimControl(3, Resource.Id.trimTestControl5); // YAW =1 on fe
            }

            _btnlayout = FindViewById<FrameLayout>(Resource.Id.continueButtonLayout);
            // With _internalTest true the button is visible from the start.
            if (_internalTest)
            {
                _btnlayout.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnlayout.Visibility = ViewStates.Gone;
            }

            _continueBtn = FindViewById<Button>(Resource.Id.continueButton);
            // Writes 1 to FADEC log subgroup 2, then closes the activity.
            _continueBtn.Click += (sender, args) =>
            {
                FieldDataX dtaXFld = new FieldDataX()
                {
                    GroupId = (byte)ConfigGroup.FADEC_LOG,
                    SubGroupId = (byte)2,
                };
                Globals.ixCp.SetField(dtaXFld, (uint)1);
                this.Finish();
            };
        }

        AirWare.UI.Controls.SwitchTestControl[] GetSwitchControls()
        {
            int[] swIds = new int[] {
                Resource.Id.switchTestControl0,
                Resource.Id.switchTestControl1,
                Resource.Id.switchTestControl2,
                Resource.Id.switchTestControl3,
                Resource.Id.switchTestControl4,
                Resource.Id.switchTestControl5,
                Resource.Id.switchTestControl6,
                Resource.Id.switchTestControl7,
                Resource.Id.switchTestControl8
            };
            // An ID missing from the layout gives a null entry, which the tick and completeness
            // loops skip.
            return swIds.Select(FindViewById<AirWare.UI.Controls.SwitchTestControl>).ToArray();
        }
        AirWare.UI.Controls.TrimTestControl[] GetTrimControls()
        {
            int[] ids = new int[]
            {
                Resource.Id.trimTestControl0, // AftDesControl (trim 4)
                Resource.Id.trimTestControl1, // AidControl (trim 5)
                Resource.Id.trimTestControl2, // ColControl (trim 0)
                Resource.Id.trimTestControl3, // AileronControl (trim 2)
                Resource.Id.trimTestControl4, // RudderControl (trim 3)
                Resource.Id.trimTestControl5 // ElevControl (trim1)
            };
            return ids.Select(FindViewById<AirWare.UI.Controls.TrimTestControl>).ToArray();

        }

        void LocateSwitchControl(DEVID switchID, int resourceId)
        {
            int numPos = GetNumPositions(switchID);
            ConfigureSwitchControl(switchID, resourceId, numPos);
        }

        void ConfigureSwitchControl(DEVID switchID, int resourceId, int numPos)
        {
            var switchControl = GetSwitchControl(resourceId);
            if (switchControl != null)
            {
                switchControl.DevId = switchID;
                switchControl.SetNumPositions(numPos);
            }
        }

        /// <summary>
        /// Returns the control whose view ID matches, or null, in which case the caller leaves that
        /// switch unconfigured.
        /// </summary>
        AirWare.UI.Controls.SwitchTestControl GetSwitchControl(int resourceId)
        {
            // handle potential missing control.
            for (int i = 0; i < _switchControls.Length; ++i)
            {
                AirWare.UI.Controls.SwitchTestControl switchControl = _switchControls[i];
                if (switchControl.Id == resourceId)
                {
                    return switchControl;
                }
            }
            return null;
        }

        AirWare.UI.Controls.TrimTestControl GetTrimControl(int resourceId)
        {
            for (int i = 0; i < _trimControls.Length; ++i)
            {
                AirWare.UI.Controls.TrimTestControl trimControl = _trimControls[i];
                if (trimControl.Id == resourceId)
                {
                    return trimControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets which TrimPositions entry the control shows and resets it to button 0 until the
        /// first tick posts the real position.
        /// </summary>
        void AddTrimControl(byte trimIndex, int resourceId)
        {
            var trimControl = GetTrimControl(resourceId);
            if (trimControl != null)
            {
                trimControl.Index = trimIndex;
                trimControl.SetActiveButton(0);
            }
        }

        /// <summary>
        /// The offset of switchID from SWITCH_DGI_1 indexes _initialSwitchInfo. For example, an ID
        /// two above SWITCH_DGI_1 reads byte 2, and an offset outside 0..NumDigitals-1 gives 0
        /// positions.
        /// </summary>
        int GetNumPositions(DEVID switchID)
        {
            int index = switchID - DEVID.SWITCH_DGI_1;
            if (index >= 0 && index < Globals.CPCache.NumDigitals)
            {
                return _initialSwitchInfo[index];
            }
            return 0;
        }

        /// <summary>
        /// Each tick compares one copied event with the previous snapshot, posts new positions to
        /// the controls that changed, saves the copy as the next snapshot and runs the completeness
        /// check if anything changed.
        /// </summary>
        void HandleTimerElapsed(object sender, EventArgs args)
        {

            try
            {
                int switchIndex;
                bool runtimeHasChanged;
                bool stateHasChanged = false;
                bool testComplete = false;

                AirRuntimeDataEvent rtCopy = _runtimeCache.Copy();
                // On the first tick the snapshot equals the copy, so nothing differs;
                // stateHasChanged forces every control to take its current value.
                if (_runtimeSnapshot == null)
                {
                    _runtimeSnapshot = rtCopy.Copy();
                    stateHasChanged = true; // get trim init values
                }

                // update switches
                for (int i = 0; i < _switchControls.Length; ++i)
                {
                    AirWare.UI.Controls.SwitchTestControl swCtrl = _switchControls[i];
                    if (swCtrl != null)
                    {
                        DEVID switchId = swCtrl.DevId;
                        // Only switches from SWITCH_DGI_1 to SWITCH_DGI_30 are compared; any other
                        // DevId is skipped.
                        if (switchId >= DEVID.SWITCH_DGI_1 && switchId <= DEVID.SWITCH_DGI_30)
                        {
                            switchIndex = switchId - DEVID.SWITCH_DGI_1;
                            // For example, if this switch's position was 0 last tick and is 2 now,
                            // the control is told to show button 2.
                            runtimeHasChanged = (rtCopy.SwitchPositions[switchIndex] != _runtimeSnapshot.SwitchPositions[switchIndex]);
                            if (runtimeHasChanged || stateHasChanged)
                            {
                                byte newPos = rtCopy.SwitchPositions[switchIndex];
                                // The new value is captured in newPos so that the UI thread uses
                                // this tick's value and not a later one.
                                Application.SynchronizationContext.Post(_ =>
                                {
                                    swCtrl.SetActiveButton(newPos);
                                }, null);
                                // Marks that at least one control was updated, so completeness is
                                // checked only on ticks that changed something.
                                testComplete = true;
                            }
                        }
                    }
                }
                // update trims
                for (int i = 0; i < _trimControls.Length; ++i)
                {
                    AirWare.UI.Controls.TrimTestControl trimCtrl = _trimControls[i];
                    if (trimCtrl != null)
                    {
                        byte trimIndex = trimCtrl.Index;
                        // Only trim indices 0 to 9 are read from TrimPositions.
                        if (trimIndex <= 9)
                        {
                            runtimeHasChanged = (rtCopy.TrimPositions[trimIndex] != _runtimeSnapshot.TrimPositions[trimIndex]);
                            if (runtimeHasChanged || stateHasChanged)
                            {
                                byte newPos = rtCopy.TrimPositions[trimIndex];
                                Application.SynchronizationContext.Post(_ =>
                                {
                                    trimCtrl.SetActiveButton(newPos);
                                }, null);
                                testComplete = true;
                            }
                        }
                    }
                }

                // Stored as a fresh copy so that the next tick compares against this tick's
                // values.
                _runtimeSnapshot = rtCopy.Copy();
                if (testComplete)
                {
                    CheckForCompleteness();
                }
            }
            catch(Exception e)
            {
                Console.WriteLine($"HandleTimerElapsed: Exception: {e}");
            }

        }

        /// <summary>
        /// Treats null entries as done; any non-null control whose IsComplete is false keeps
        /// allDone false.
        /// </summary>
        void CheckForCompleteness()
        {
            // see if all controls are done
            if (_testComplete == false)
            {
                bool allDone = true;
                for (int i = 0; i < _switchControls.Length; ++i)
                {
                    AirWare.UI.Controls.SwitchTestControl control = _switchControls[i];
                    if (control != null && control.IsComplete() == false)
                    {
                        allDone = false;
                    }
                }
                for (int i = 0; i < _trimControls.Length; ++i)
                {
                    AirWare.UI.Controls.TrimTestControl control = _trimControls[i];
                    if (control != null && control.IsComplete() == false)
                    {
                        allDone = false;
                    }
                }
                _testComplete = allDone;
                // When _internalTest is false, the button layout is shown once all controls are
                // done, with the change made on the UI thread.
                if (_internalTest == false)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        _btnlayout.Visibility = allDone ? ViewStates.Visible : ViewStates.Gone;
                    }, null);
                }
            }
        }
    }
}
