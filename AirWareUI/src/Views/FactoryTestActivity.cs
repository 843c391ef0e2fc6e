using System;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Widget;

using Shared;
using IXInterface;
using IXInterface.Constants;
using ModelLib.Common;
using IXInterface.CPComms;

using AirWare;
using AirWare.ChannelProcessor;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using AirWare.UI.Models;
using Shared.Events;

namespace AirWare.UI.Views
{
   [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
   public class FactoryTestActivity : AirWareActivity
   {
      // Control processor operating state for flight mode.
      private const byte OPS_FLIGHT = 2;

      // Switch device ids handled here run from SWITCH_A_POS up to this offset.
      private const int MaxSwitchOffset = 29;

      // Highest trim index handled by the test.
      private const byte MaxTrimIndex = 9;

      public FactoryTestActivity() { }

      private IDisposable _runtimeSubscription;

      // Cache the latest runtime event when Observable notifies
      private AirRuntimeDataEvent _runtimeCache = new AirRuntimeDataEvent();

      // Coming here is an internal test, like after test completion
      // when pressing the internal test button.
      private bool _internalTest = true;

      // This saves a point-in-time copy of the runtime event data.
      private AirRuntimeDataEvent _runtimeSnapshot;

      private System.Timers.Timer _posCheckTimer;

      private FrameLayout _btnlayout;
      private Button _continueBtn;
      private bool _testComplete;

      private SwitchTestControl[] _switchControls;
      private TrimTestControl[] _trimControls;

      private byte[] _initialSwitchInfo;
      private byte _curCpState;

      private RuntimeTrims _savedTrims;

      /// <summary>
      /// Returns before any view, subscription or timer is set up when the splash has not started,
      /// so every later step must tolerate those fields being null.
      /// </summary>
      protected override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);

         if (!Globals.IsSplashStarted)
            return;

         SetContentView(Resource.Layout.FactoryTestActivity);

         // Read once on entry. The trim mapping in FindControls and the trim saving in OnResume
         // both depend on whether this equals OPS_FLIGHT.
         _curCpState = Globals.ixCp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());

         // Must run before FindControls, because it fills _initialSwitchInfo, which
         // GetNumPositions reads while the switch controls are configured.
         SubscribeToRuntimeObservable();
         FindControls();
         // Started last, so the first tick finds the controls already located and their device ids
         // and trim indexes assigned.
         StartPositionCheckTimer();
      }

      protected override void OnDestroy()
      {
         // Stopped first, so no further tick posts UI updates while the activity is being torn
         // down.
         _posCheckTimer?.Stop();

         base.OnDestroy();

         _runtimeSubscription?.Dispose();

         if (!Globals.IsSplashStarted)
            return;

         // Set the trims back in the control processor
         if ((_savedTrims != null) && (Globals.ixCp != null))
         {
            // Writes back the trims captured in OnResume. Nothing is written in flight mode,
            // because _savedTrims is then never set.
            Globals.ixCp.SetField(new FieldDataX
            {
               GroupId = (byte)CpField.Trim,
               SubGroupId = (byte)CpSubField.Invalid
            }, _savedTrims);
         }
      }

      protected override void OnResume()
      {
         base.OnResume();

         // Runs on every resume, but only the first resume saves the trims, so those present
         // before the test are kept.
         if (_curCpState != OPS_FLIGHT && _savedTrims == null)  //  Flight mode?
         {
            // These are the values before entering the factory test. They will be restored at exit
            _savedTrims = Globals.GetGenericModel().GetRuntimeTrims();
         }
      }

      private void SubscribeToRuntimeObservable()
      {
         ICPEvents cpEvents = Globals.cpEvents;
         if (cpEvents != null)
         {
            IObservable<AirRuntimeDataEvent> runtimeObservable =
               cpEvents.GetRuntimeEventObservable();

            _runtimeSubscription =
               runtimeObservable.Subscribe(runtimeEvent =>
               {
                  _runtimeCache = runtimeEvent.Copy();
               });

            // The position counts are read once here. Switches whose position count changes later
            // keep the count read at this point.
            _initialSwitchInfo = GetSwitchInfo();
         }
      }

      public byte[] GetSwitchInfo()
      {
         // The buffer holds one byte per digital input, indexed from SWITCH_A_POS. GetNumPositions
         // relies on that layout.
         byte[] data = new byte[Globals.CPCache.NumDigitals];

         int readBytes = Globals.ixCp.ReadBytesWithRetry(new FieldDataX
         {
            GroupId = (byte)CpField.NumPositionsDig,
            GroupIndex = 0,
            SubGroupId = (byte)CpSubField.NumPositions,
            SubGroupIndex = 0
         }, data);

         return data;
      }

      public void StartPositionCheckTimer()
      {
         // Fires every 200 ms on a thread pool thread. All widget changes in the handler are
         // therefore posted to the main thread.
         _posCheckTimer = new System.Timers.Timer(200);
         _posCheckTimer.Elapsed += HandleTimerElapsed;
         // This can be raised from the threadpool rather than the main thread.
         // so must get main thread to test widget visibility.
         _posCheckTimer.Start();
      }

      private void FindControls()
      {
         _switchControls = GetSwitchControls();
         _trimControls = GetTrimControls();

         LocateSwitchControl(DEVID.SWITCH_A_POS, Resource.Id.SwitchAControl);
         LocateSwitchControl(DEVID.SWITCH_B_POS, Resource.Id.SwitchBControl);
         LocateSwitchControl(DEVID.SWITCH_C_POS, Resource.Id.SwitchCControl);
         LocateSwitchControl(DEVID.SWITCH_D_POS, Resource.Id.SwitchDControl);
         LocateSwitchControl(DEVID.SWITCH_E_POS, Resource.Id.SwitchEControl);
         LocateSwitchControl(DEVID.SWITCH_F_POS, Resource.Id.SwitchFControl);
         LocateSwitchControl(DEVID.SWITCH_G_POS, Resource.Id.SwitchGControl);
         LocateSwitchControl(DEVID.SWITCH_H_POS, Resource.Id.SwitchHControl);
         LocateSwitchControl(DEVID.SWITCH_I_POS, Resource.Id.SwitchIControl);

         AddTrimControl(4, Resource.Id.TrimLTControl);
         AddTrimControl(5, Resource.Id.TrimRTControl);
         AddTrimControl(0, Resource.Id.TrimLVControl);
         AddTrimControl(2, Resource.Id.TrimRVControl);

         // In flight mode the left and right horizontal trims swap indexes, 3 and 1 instead of 1
         // and 3, so each on-screen trim follows the physical lever.
         if (_curCpState == OPS_FLIGHT)
         {
            AddTrimControl(3, Resource.Id.TrimLHControl);
            AddTrimControl(1, Resource.Id.TrimRHControl);
         }
         else
         {
            AddTrimControl(1, Resource.Id.TrimLHControl);
            AddTrimControl(3, Resource.Id.TrimRHControl);
         }

         _btnlayout = FindViewById<FrameLayout>(Resource.Id.ButtonLayout);

         // if internal test, always show the CONTINUE button regardless of test completion
         if (_internalTest)
            _btnlayout.Visibility = Android.Views.ViewStates.Visible;

         // If it's a production test then hide the CONTINUE button
         // until the test is complete.
         else
            _btnlayout.Visibility = Android.Views.ViewStates.Gone;

         _continueBtn = FindViewById<Button>(Resource.Id.ContinueButton);
         _continueBtn.Click += (sender, args) =>
         {
            // Signal to control processor that factory test ended in a "success" state.
            // This is so the control processor knows when / if you try to power-down if you should
            // be able to, or if you went thru the test and cancelled out.
            Globals.ixCp.SetField<uint>(new FieldDataX
            {
               GroupId = (byte)CpField.LogRequest,
               SubGroupId = (byte)CpSubField.LrPeriod
            }, (uint)1);

            Finish();
         };
      }

      private SwitchTestControl[] GetSwitchControls()
      {
         int[] resourceIds = new[]
         {
            Resource.Id.SwitchAControl,
            Resource.Id.SwitchBControl,
            Resource.Id.SwitchCControl,
            Resource.Id.SwitchDControl,
            Resource.Id.SwitchEControl,
            Resource.Id.SwitchFControl,
            Resource.Id.SwitchGControl,
            Resource.Id.SwitchHControl,
            Resource.Id.SwitchIControl
         };

         // FindViewById gives null for an id absent from the layout. Every loop over this array
         // therefore skips null entries.
         return resourceIds.Select(FindViewById<SwitchTestControl>).ToArray();
      }

      private TrimTestControl[] GetTrimControls()
      {
         int[] resourceIds = new[]
         {
            Resource.Id.TrimLVControl,
            Resource.Id.TrimRVControl,
            Resource.Id.TrimLHControl,
            Resource.Id.TrimRHControl,
            Resource.Id.TrimLTControl,
            Resource.Id.TrimRTControl
         };

         return resourceIds.Select(FindViewById<TrimTestControl>).ToArray();
      }

      private void LocateSwitchControl(DEVID switchID, int resourceId)
      {
         int numPos = GetNumPositions(switchID);
         ConfigureSwitchControl(switchID, resourceId, numPos);
      }

      private void ConfigureSwitchControl(DEVID switchID, int resourceId, int numPos)
      {
         SwitchTestControl switchControl = GetSwitchControl(resourceId);
         if (switchControl != null)
         {
            switchControl.DevId = switchID;
            switchControl.SetNumPositions(numPos);
         }
      }

      private SwitchTestControl GetSwitchControl(int resourceId)
      {
         for (int index = 0; index < _switchControls.Length; index++)
         {
            var s = _switchControls[index];
            if (s != null && s.Id == resourceId)
               return s;
         }

         return null;
      }

      private TrimTestControl GetTrimControl(int resourceId)
      {
         for (int index = 0; index < _trimControls.Length; index++)
         {
            var t = _trimControls[index];
            if (t != null && t.Id == resourceId)
               return t;
         }

         return null;
      }

      private void AddTrimControl(byte trimIndex, int resourceId)
      {
         TrimTestControl trimControl = GetTrimControl(resourceId);
         if (trimControl != null)
         {
            trimControl.Index = trimIndex;
            trimControl.SetActiveButton(0);
         }
      }

      private int GetNumPositions(DEVID switchID)
      {
         // Example: SWITCH_C_POS gives an index of 2. Any id outside 0 to NumDigitals - 1 reports
         // 0 positions.
         int switchIndex = (int)switchID - (int)DEVID.SWITCH_A_POS;
         if (switchIndex >= 0 && switchIndex < Globals.CPCache.NumDigitals)
            return _initialSwitchInfo[switchIndex];

         return 0;
      }

      // The custom control manages its display state to reflect test results.
      private void HandleTimerElapsed(object sender, EventArgs args)
      {
         try
         {
            bool firstTime = false;
            bool changed = false;
            bool anyChanges = false;

            // Works on a copy, so a runtime event arriving during this tick cannot change the
            // values being compared.
            AirRuntimeDataEvent newData = _runtimeCache.Copy();

            // Save the initial state for comparison.
            if (_runtimeSnapshot == null)
            {
               _runtimeSnapshot = newData.Copy();
               firstTime = true;
            }

            for (int index = 0; index < _switchControls.Length; index++)
            {
               var swCtrl = _switchControls[index];

               if (swCtrl != null)
               {
                  DEVID devId = swCtrl.DevId;
                  // Accepts switch indexes 0 to 29 only. SwitchPositions must be at least 30 long
                  // for this guard to keep the read in range.
                  if (devId >= DEVID.SWITCH_A_POS && (int)devId <= (int)DEVID.SWITCH_A_POS + MaxSwitchOffset)
                  {
                     int switchIndex = (int)devId - (int)DEVID.SWITCH_A_POS;

                     changed = newData.SwitchPositions[switchIndex] != _runtimeSnapshot.SwitchPositions[switchIndex];

                     if (firstTime || changed)
                     {
                        // Captured per iteration, so the posted callback shows the value read on
                        // this tick even if it runs later.
                        byte newPos = newData.SwitchPositions[switchIndex];

                        // can't touch the UI if not on the main thread. So use sync context
                        // instead of directly changing the control position.
                        Application.SynchronizationContext.Post(_ =>
                        {
                           swCtrl.SetActiveButton(newPos);

                        }, null);

                        anyChanges = true;
                     }
                  }
               }
            }

            for (int index = 0; index < _trimControls.Length; index++)
            {
               var trimCtrl = _trimControls[index];

               if (trimCtrl != null)
               {
                  byte trimDevIndex = trimCtrl.Index;
                  // Trim indexes 0 to 9 are read. The indexes assigned in FindControls are all 0
                  // to 5, so every trim control passes.
                  if (trimDevIndex <= MaxTrimIndex)
                  {
                     changed = newData.TrimPositions[trimDevIndex] != _runtimeSnapshot.TrimPositions[trimDevIndex];

                     if (firstTime || changed)
                     {
                        byte newPos = newData.TrimPositions[trimDevIndex];

                        Application.SynchronizationContext.Post(_ =>
                        {
                           trimCtrl.SetActiveButton(newPos);

                        }, null);

                        anyChanges = true;
                     }
                  }
               }
            }

            // Save the new data in the snapshot.
            _runtimeSnapshot = newData.Copy();

            if (anyChanges)
            {
               // Completeness can only change after a control moves, so it is checked only on
               // ticks where something changed.
               CheckForCompleteness();
            }
         }
         catch (Exception ex)
         {
            SollazaLogger.WriteLine($@"HandleTimerElapsed: Exception: {ex}");
         }
      }

      private void CheckForCompleteness()
      {
         // Once complete, the result is kept and the check never runs again, even if controls
         // report otherwise later.
         if (_testComplete)
            return;

         // If any control is not complete then not complete.
         bool allDone = true;

         for (int index = 0; index < _switchControls.Length; index++)
         {
            var swCtrl = _switchControls[index];

            if (swCtrl != null)
            {
                  if (!swCtrl.IsComplete())
                    allDone = false;
            }
         }

         for (int index = 0; index < _trimControls.Length; index++)
         {
            var trimCtrl = _trimControls[index];

            if (trimCtrl != null)
            {
                  if (!trimCtrl.IsComplete())
                    allDone = false;
            }
         }

         // A missing control counts as done, because null entries are skipped above.
         _testComplete = allDone;

         // For an internal test the button is already visible from FindControls, so only the
         // production case toggles it.
         if (!_internalTest)
         {
            // Enable the CONTINUE button if all done.

            Application.SynchronizationContext.Post(_ =>
            {
               _btnlayout.Visibility = allDone ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            }, null);
         }
      }
   }
}
