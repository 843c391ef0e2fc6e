/*
 * Lets the user choose a switch for one audio switch report of the selected model and set a
 * voice-alert entry for each of that switch's positions, up to ten. OnCreate reads the report
 * index from the intent and takes the switch from the stored report, or flight mode if there are
 * no reports. It then shows only the rows that switch has and fills the per-position controls from
 * the stored reports. SaveReportData, called from OnResume, copies the controls back into the
 * report held by Globals.GlobalModelCache, replacing or growing its list to fit the switch, and
 * then rebuilds the model's audio events. Two Rx subscriptions, to the selector's change event and
 * to the global button event stream, refresh the rows and highlight; OnDestroy disposes them and
 * passes the model to Utils.HandleUpdateModelFile. Positions are kept as parallel fields indexed 0
 * to 9, so report index i always pairs with _positionI, _lblpositionI, _rowI and _rowHighlightI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Xml.Serialization;
using IXInterface.Constants;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Xamarin.Essentials;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.Events;
using Shared.ViewModels;
using static ModelLib.Audio_Events.AudioEvents;

// ReSharper disable ForCanBeConvertedToForeach

namespace AirWare.UI.Views.Audio_Events
{
   #region AudioEventSwitchChangedActivity
   /// <summary>
   /// Landscape-only, non-exported screen for editing the per-position reports of the switch report
   /// chosen by the "RptPos" intent extra.
   /// </summary>
   [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
   public class AudioEventSelectedSwitchChangeActivity : AirWareActivity
   {
      #region Variables

      
      private List<AudioEventsSwitchChangedViewModel> _list = new List<AudioEventsSwitchChangedViewModel>();
      /// <summary>
      /// Index into the model's AudioEvent.SwitchReports, read once from the "RptPos" extra (0 if
      /// absent); every load and save uses this one report.
      /// </summary>
      private int _rptIndex;
      /// <summary>
      /// Source of the selected switch, its current Position (used for the highlight) and its
      /// AvailablePositions (used to size the report list on save).
      /// </summary>
      private SwitchSelectorControl _switchSelector;
      /// <summary>
      /// Per-position editors: _positionN shows and collects the report type (spinner) and text for
      /// position N of the switch.
      /// </summary>
      private ReportVoiceAlertControl _position0;
      private ReportVoiceAlertControl _position1;
      private ReportVoiceAlertControl _position2;
      private ReportVoiceAlertControl _position3;
      private ReportVoiceAlertControl _position4;
      private ReportVoiceAlertControl _position5;
      private ReportVoiceAlertControl _position6;
      private ReportVoiceAlertControl _position7;
      private ReportVoiceAlertControl _position8;
      private ReportVoiceAlertControl _position9;
      /// <summary>
      /// Caption for each position row; the text comes from flight mode display names or from fixed
      /// string resources, depending on the switch.
      /// </summary>
      private TextView _lblposition0;
      private TextView _lblposition1;
      private TextView _lblposition2;
      private TextView _lblposition3;
      private TextView _lblposition4;
      private TextView _lblposition5;
      private TextView _lblposition6;
      private TextView _lblposition7;
      private TextView _lblposition8;
      private TextView _lblposition9;
      /// <summary>
      /// Whole row for each position; set to Gone when the selected switch has no such position, so
      /// the layout collapses around it.
      /// </summary>
      private LinearLayout _row0;
      private LinearLayout _row1;
      private LinearLayout _row2;
      private LinearLayout _row3;
      private LinearLayout _row4;
      private LinearLayout _row5;
      private LinearLayout _row6;
      private LinearLayout _row7;
      private LinearLayout _row8;
      private LinearLayout _row9;
      /// <summary>
      /// Highlight frame per row; only the one matching the selector's Position is Visible, the
      /// others are Invisible so they keep their space.
      /// </summary>
      private FrameLayout _rowHighlight0;
      private FrameLayout _rowHighlight1;
      private FrameLayout _rowHighlight2;
      private FrameLayout _rowHighlight3;
      private FrameLayout _rowHighlight4;
      private FrameLayout _rowHighlight5;
      private FrameLayout _rowHighlight6;
      private FrameLayout _rowHighlight7;
      private FrameLayout _rowHighlight8;
      private FrameLayout _rowHighlight9;
      /// <summary>
      /// Subscription that re-lays out the rows when the selector raises SelectedSwitchChanged;
      /// null means none is active, which OnResume checks.
      /// </summary>
      private IDisposable _switchSubscription;
      /// <summary>
      /// Subscription to the global button event stream, disposed in OnDestroy.
      /// </summary>
      private IDisposable _buttonSubscription;
      /// <summary>
      /// Switch the screen opens with; it defaults to FLIGHT_MODE and is replaced by the stored
      /// report's switch. LoadReportData reads this value, not the selector.
      /// </summary>
      private DEVID _switchId;
      /// <summary>
      /// Model captured once in OnCreate and used for labels and loading; saving and the
      /// AssociatedEvent reset read the model from Globals.GlobalModelCache again.
      /// </summary>
      private Model _selectedModel;

      #endregion

      #region "OnCreate / OnResume / OnDestroy"

      protected override void OnCreate(Bundle savedInstanceState)
      {
         base.OnCreate(savedInstanceState);
         
         // Without the splash start nothing is set up: no layout, controls or subscriptions.
         // OnDestroy checks the same flag before releasing them.
         if (!Globals.IsSplashStarted)
            return;
         
         SetContentView(Resource.Layout.AudioEventSelectedSwitchChange);
         _selectedModel = Globals.GlobalModelCache.getSelectedModel();
         _switchId = DEVID.FLIGHT_MODE;
         // Which switch report to edit; with no extra, report 0 is used.
         _rptIndex = Intent.GetIntExtra("RptPos", 0);
         // Controls must be bound before the selector and position fields are used below.
         FindControls();
         
         // The stored report's EventId is cast to DEVID. The default FLIGHT_MODE stays only when
         // the model has no SwitchReports list at all.
         if (_selectedModel.AudioEvent.SwitchReports != null)
            _switchId = (DEVID) _selectedModel.AudioEvent.SwitchReports[_rptIndex].AssociatedSwitch.EventId;

         // The selector is set before the layout and load steps, since UpdateVisiblePosFields
         // reads SelectedSwitch and Position from it.
         _switchSelector.SetSelectedSwitch(_switchId);
         UpdateVisiblePosFields();
         LoadReportData();
         RegisterEventHandlers();
      }

      protected override void OnResume()
      {
         base.OnResume();
         // Writes the current control values into the cached model and rebuilds its audio events.
         // On the first resume after OnCreate this writes back the values LoadReportData just put
         // in the controls.
         SaveReportData();

         // The subscription is created in RegisterEventHandlers and cleared only in OnDestroy; the
         // null check keeps a resume from adding a second handler.
         if (_switchSubscription is null) InitializeSwitchSelectorSubscription();
      }

      protected override void OnDestroy()
      {
         base.OnDestroy();

         if (!Globals.IsSplashStarted)
            return;
         
         // Disposing the Rx subscriptions detaches the SelectedSwitchChanged handler and stops
         // button events. Nulling them keeps the OnResume check accurate.
         _switchSubscription?.Dispose();
         _switchSubscription = null;
         _buttonSubscription?.Dispose();
         _buttonSubscription = null;
         
         // Hands the cached selected model to the shared update routine when the activity goes
         // away.
         if (Globals.GlobalModelCache != null)
            Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());

         // Null-conditional because FindControls may not have bound the selector.
         _switchSelector?.UnsubscribeSwitchEvent();
      }

      #endregion

      #region FindControls

      /// <summary>
      /// Binds each view by resource id into its indexed field. The fields 0 to 9 of each group
      /// must line up, since every other method pairs them by the same index.
      /// </summary>
      private void FindControls()
      {
         _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchAirWareSpinner);
         _position0 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position0Setting);
         _position1 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position1Setting);
         _position2 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position2Setting);
         _position3 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position3Setting);
         _position4 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position4Setting);
         _position5 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position5Setting);
         _position6 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position6Setting);
         _position7 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position7Setting);
         _position8 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position8Setting);
         _position9 = FindViewById<ReportVoiceAlertControl>(Resource.Id.Position9Setting);

         _lblposition0 = FindViewById<TextView>(Resource.Id.lblPosition0);
         _lblposition1 = FindViewById<TextView>(Resource.Id.lblPosition1);
         _lblposition2 = FindViewById<TextView>(Resource.Id.lblPosition2);
         _lblposition3 = FindViewById<TextView>(Resource.Id.lblPosition3);
         _lblposition4 = FindViewById<TextView>(Resource.Id.lblPosition4);
         _lblposition5 = FindViewById<TextView>(Resource.Id.lblPosition5);
         _lblposition6 = FindViewById<TextView>(Resource.Id.lblPosition6);
         _lblposition7 = FindViewById<TextView>(Resource.Id.lblPosition7);
         _lblposition8 = FindViewById<TextView>(Resource.Id.lblPosition8);
         _lblposition9 = FindViewById<TextView>(Resource.Id.lblPosition9);

         _row0 = FindViewById<LinearLayout>(Resource.Id.Row0);
         _row1 = FindViewById<LinearLayout>(Resource.Id.Row1);
         _row2 = FindViewById<LinearLayout>(Resource.Id.Row2);
         _row3 = FindViewById<LinearLayout>(Resource.Id.Row3);
         _row4 = FindViewById<LinearLayout>(Resource.Id.Row4);
         _row5 = FindViewById<LinearLayout>(Resource.Id.Row5);
         _row6 = FindViewById<LinearLayout>(Resource.Id.Row6);
         _row7 = FindViewById<LinearLayout>(Resource.Id.Row7);
         _row8 = FindViewById<LinearLayout>(Resource.Id.Row8);
         _row9 = FindViewById<LinearLayout>(Resource.Id.Row9);

         _rowHighlight0 = FindViewById<FrameLayout>(Resource.Id.RowHighlight0);
         _rowHighlight1 = FindViewById<FrameLayout>(Resource.Id.RowHighlight1);
         _rowHighlight2 = FindViewById<FrameLayout>(Resource.Id.RowHighlight2);
         _rowHighlight3 = FindViewById<FrameLayout>(Resource.Id.RowHighlight3);
         _rowHighlight4 = FindViewById<FrameLayout>(Resource.Id.RowHighlight4);
         _rowHighlight5 = FindViewById<FrameLayout>(Resource.Id.RowHighlight5);
         _rowHighlight6 = FindViewById<FrameLayout>(Resource.Id.RowHighlight6);
         _rowHighlight7 = FindViewById<FrameLayout>(Resource.Id.RowHighlight7);
         _rowHighlight8 = FindViewById<FrameLayout>(Resource.Id.RowHighlight8);
         _rowHighlight9 = FindViewById<FrameLayout>(Resource.Id.RowHighlight9);
      }

      #endregion

      #region RegisterEventHandlers

      private void RegisterEventHandlers()
      {
         // Listens to the selector's change event so the rows follow a newly picked switch.
         InitializeSwitchSelectorSubscription();

         // Each emitted ButtonClickEvent goes to OnButtonEvent, which filters for the selected
         // switch.
         _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
         // Clears the associated event type of the edited report on the cached model each time the
         // screen is set up.
         Globals.GlobalModelCache.getSelectedModel().AudioEvent.SwitchReports[_rptIndex].AssociatedSwitch.AssociatedEvent = ValidEventType.Neither;
      }

      /// <summary>
      /// FromEventPattern attaches the handler on subscribe and detaches it on dispose. Every raise
      /// of SelectedSwitchChanged re-runs UpdateVisiblePosFields; the event arguments are ignored.
      /// </summary>
      private void InitializeSwitchSelectorSubscription()
      {
         _switchSubscription = Observable.FromEventPattern(
            handler => _switchSelector.SelectedSwitchChanged += handler,
            handler => _switchSelector.SelectedSwitchChanged -= handler)
            .Subscribe(_ => UpdateVisiblePosFields());
      }

      /// <summary>
      /// Only events whose Button equals the currently selected switch matter. Those refresh the
      /// layout so the highlight follows the selector's new Position.
      /// </summary>
      private void OnButtonEvent(ButtonClickEvent buttonClick)
      {
         // RunOnUiThread marshals the update, since it sets view visibility and text and the event
         // stream's thread is not fixed here.
         if (buttonClick.Button == _switchSelector.SelectedSwitch)
            RunOnUiThread(UpdateVisiblePosFields);
      }

      #endregion

      protected override void OnPause()
      {
         base.OnPause();
      }

      /// <summary>
      /// Updates the layout so that only the toggle positions with available switches are visible
      /// </summary>
      private void UpdateVisiblePosFields()
      {
         var selectedSwitch = _switchSelector.SelectedSwitch;
         // The resource ids a switch supports decide which rows show. For example, ids
         // SwitchValue0 to SwitchValue2 show rows 0 to 2 and hide rows 3 to 9.
         var positionResourceIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(selectedSwitch);
         // Position is the index of the row to highlight. A value outside 0 to 9 leaves every
         // highlight Invisible.
         var rowPosition = _switchSelector.Position;

         // Position 2, for example, makes only _rowHighlight2 Visible.
         _rowHighlight0.Visibility = rowPosition == 0 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight1.Visibility = rowPosition == 1 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight2.Visibility = rowPosition == 2 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight3.Visibility = rowPosition == 3 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight4.Visibility = rowPosition == 4 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight5.Visibility = rowPosition == 5 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight6.Visibility = rowPosition == 6 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight7.Visibility = rowPosition == 7 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight8.Visibility = rowPosition == 8 ? ViewStates.Visible : ViewStates.Invisible;
         _rowHighlight9.Visibility = rowPosition == 9 ? ViewStates.Visible : ViewStates.Invisible;

         // Gone, not Invisible, so rows the switch lacks take no space.
         _row0.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue0) ? ViewStates.Visible : ViewStates.Gone;
         _row1.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue1) ? ViewStates.Visible : ViewStates.Gone;
         _row2.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue2) ? ViewStates.Visible : ViewStates.Gone;
         _row3.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue3) ? ViewStates.Visible : ViewStates.Gone;
         _row4.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue4) ? ViewStates.Visible : ViewStates.Gone;
         _row5.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue5) ? ViewStates.Visible : ViewStates.Gone;
         _row6.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue6) ? ViewStates.Visible : ViewStates.Gone;
         _row7.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue7) ? ViewStates.Visible : ViewStates.Gone;
         _row8.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue8) ? ViewStates.Visible : ViewStates.Gone;
         _row9.Visibility = positionResourceIds.Contains(Resource.Id.SwitchValue9) ? ViewStates.Visible : ViewStates.Gone;

         // Flight mode positions are labelled with the model's own display names, keyed by
         // position index 0 to 9.
         if (selectedSwitch == DEVID.FLIGHT_MODE)
         {
            // A missing key leaves that label's current text in place, which may be a string set
            // earlier for another switch.
            if (_selectedModel.FlightModeDisplayName.ContainsKey(0))
               _lblposition0.Text = _selectedModel.FlightModeDisplayName[0];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(1))
               _lblposition1.Text = _selectedModel.FlightModeDisplayName[1];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(2))
               _lblposition2.Text = _selectedModel.FlightModeDisplayName[2];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(3))
               _lblposition3.Text = _selectedModel.FlightModeDisplayName[3];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(4))
               _lblposition4.Text = _selectedModel.FlightModeDisplayName[4];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(5))
               _lblposition5.Text = _selectedModel.FlightModeDisplayName[5];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(6))
               _lblposition6.Text = _selectedModel.FlightModeDisplayName[6];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(7))
               _lblposition7.Text = _selectedModel.FlightModeDisplayName[7];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(8))
               _lblposition8.Text = _selectedModel.FlightModeDisplayName[8];
            if (_selectedModel.FlightModeDisplayName.ContainsKey(9))
               _lblposition9.Text = _selectedModel.FlightModeDisplayName[9];
         }
         else
         {
            // Any other switch gets the same fixed string resources for positions 0 to 9.
            _lblposition0.Text = Resources.GetString(Resource.String.AirWare_15503_22449);
            _lblposition1.Text = Resources.GetString(Resource.String.AirWare_15507_11191);
            _lblposition2.Text = Resources.GetString(Resource.String.AirWare_15531_31269);
            _lblposition3.Text = Resources.GetString(Resource.String.AirWare_24571_46491);
            _lblposition4.Text = Resources.GetString(Resource.String.AirWare_24573_46506);
            _lblposition5.Text = Resources.GetString(Resource.String.AirWare_26930_56234);
            _lblposition6.Text = Resources.GetString(Resource.String.AirWare_26933_56264);
            _lblposition7.Text = Resources.GetString(Resource.String.AirWare_26936_56294);
            _lblposition8.Text = Resources.GetString(Resource.String.AirWare_26939_56324);
            _lblposition9.Text = Resources.GetString(Resource.String.AirWare_26942_56354);
         }
      }

      /// <summary>
      /// Copies the position controls into the report at _rptIndex on the cached model, then
      /// rebuilds its audio events. The list is first made to hold at least AvailablePositions
      /// entries.
      /// </summary>
      private void SaveReportData()
      {
         var model = Globals.GlobalModelCache.getSelectedModel();
         
         // A missing list or a different switch than the one stored means the old entries no
         // longer fit. The switch id is then rewritten and the list rebuilt from empty entries.
         if (model.AudioEvent.SwitchReports[_rptIndex].Reports == null
            || model.AudioEvent.SwitchReports[_rptIndex].AssociatedSwitch.EventId != (int) _switchSelector.SelectedSwitch)
         {
            model.AudioEvent.SwitchReports[_rptIndex].AssociatedSwitch.EventId = (int) _switchSelector.SelectedSwitch;
            // Replacing the list drops every earlier entry for this report. For example, changing
            // from a three-position switch to a five-position one yields five new IContent items.
            model.AudioEvent.SwitchReports[_rptIndex].Reports = new List<IContent>();
            
            for (int i = 0; i < _switchSelector.AvailablePositions; i++)
            {
               model.AudioEvent.SwitchReports[_rptIndex].Reports.Add(new IContent());
            }
         }

         // Grows a shorter list without touching its existing entries. For example, with 3 entries
         // and 5 positions, entries 3 and 4 are appended. A longer list is not trimmed.
         if (_switchSelector.AvailablePositions > model.AudioEvent.SwitchReports[_rptIndex].Reports.Count)
         {
            var startIndex = model.AudioEvent.SwitchReports[_rptIndex].Reports.Count;

            for (int i = startIndex; i < _switchSelector.AvailablePositions; i++)
            {
               model.AudioEvent.SwitchReports[_rptIndex].Reports.Add(new IContent());
            }
         }

         // Only indexes below AvailablePositions are written, and only 0 to 9 have a control, so
         // any higher index matches no case.
         for (int i = 0; i < _switchSelector.AvailablePositions; i++)
         {
            if (model.AudioEvent.SwitchReports[_rptIndex].Reports.Count <= i) continue;
            
            switch (i)
            {
               case 0:
               {
                  // The spinner value is stored as the report type and the text as its data. The
                  // text is also kept in dictValueStorage under that spinner value, so each type
                  // keeps its own text.
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position0.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position0.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position0.GetSpinnerValue.Value] = _position0.GetEditTextValue;
                  break;
               }
               case 1:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position1.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position1.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position1.GetSpinnerValue.Value] = _position1.GetEditTextValue;
                  break;
               }
               case 2:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position2.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position2.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position2.GetSpinnerValue.Value] = _position2.GetEditTextValue;
                  break;
               }
               case 3:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position3.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position3.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position3.GetSpinnerValue.Value] = _position3.GetEditTextValue;
                  break;
               }
               case 4:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position4.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position4.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position4.GetSpinnerValue.Value] = _position4.GetEditTextValue;
                  break;
               }
               case 5:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position5.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position5.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position5.GetSpinnerValue.Value] = _position5.GetEditTextValue;
                  break;
               }
               case 6:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position6.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position6.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position6.GetSpinnerValue.Value] = _position6.GetEditTextValue;
                  break;
               }
               case 7:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position7.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position7.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position7.GetSpinnerValue.Value] = _position7.GetEditTextValue;
                  break;
               }
               case 8:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position8.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position8.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position8.GetSpinnerValue.Value] = _position8.GetEditTextValue;
                  break;
               }
               case 9:
               {
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].type = (WarningReportTypes) _position9.GetSpinnerValue.Value;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].data = _position9.GetEditTextValue;
                  model.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage[_position9.GetSpinnerValue.Value] = _position9.GetEditTextValue;
                  break;
               }
            }
         }

         // Rebuilt after every save so the model's audio events are set up again from the reports
         // just written.
         ReInitializeEvents();
      }

      /// <summary>
      /// Fills the position controls from the report at _rptIndex. Only indexes that exist both for
      /// _switchId and in the stored list are filled; other controls keep their state.
      /// </summary>
      private void LoadReportData()
      {
         var positionResourceIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchId);
         for (int i = 0; i < positionResourceIds.Length; i++)
         {
            // A null Reports list counts as empty. For example, a three-position switch with two
            // stored entries loads positions 0 and 1 and skips 2.
            if ((_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports?.Count ?? 0) <= i) continue;
            switch (i)
            {
               case 0:
               {
                  // Each control is given the report's per-type text dictionary first, then its
                  // type as the spinner selection, then its stored data as the text.
                  _position0.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position0.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position0.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 1:
               {
                  _position1.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position1.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position1.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 2:
               {
                  _position2.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position2.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position2.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 3:
               {
                  _position3.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position3.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position3.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 4:
               {
                  _position4.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position4.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position4.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 5:
               {
                  _position5.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position5.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position5.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 6:
               {
                  _position6.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position6.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position6.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 7:
               {
                  _position7.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position7.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position7.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 8:
               {
                  _position8.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position8.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position8.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
               case 9:
               {
                  _position9.SetDictionary(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].dictValueStorage);
                  _position9.SetSelectedSpinner((int) _selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].type);
                  _position9.SetSelectedText(_selectedModel.AudioEvent.SwitchReports[_rptIndex].Reports[i].data);
                  break;
               }
            }
         }
      }
      
      /// <summary>
      /// Public so callers outside SaveReportData can also rebuild the selected model's audio
      /// events from the cached model, using the global ixCp and cpEvents instances.
      /// </summary>
      public void ReInitializeEvents()
      {
         Globals.GlobalModelCache.getSelectedModel().AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
      }
   }
   #endregion
}
