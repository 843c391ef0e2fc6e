/*
 * Screen for editing one stepping report of the selected model's audio events: the switch that
 * drives it, its active positions, an auto-cycle flag and a list of report rows. OnCreate reads
 * the report index from the intent, finds the views, wires the control handlers and subscriptions,
 * then builds one row per stored report. Every edit is written straight into the shared model from
 * Globals.GlobalModelCache, and switch changes or added rows then call InitializeEvents on the
 * model's audio events. Each row's views carry its position in the SReports list as their Tag, and
 * deleting a row renumbers the remaining tags and labels so they keep matching the list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using System;
using System.Collections.Generic;
using Android.Graphics;
using ModelLib.Audio_Events;
using Shared.ViewModels;
using AirWare.UI.Controls;
using Android.Preferences;
using Shared;
using Newtonsoft.Json;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared.Events;
using AirWare.UI.Util;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Concurrency;

namespace AirWare.UI.Views.Audio_Events
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    //Activity used to report aircraft audio events when selecyed switch suitable for stepping
    public class AudioEventSelectedSteppingActivity: AirWareActivity
    {
        /// <summary>
        /// Position in model.AudioEvent.SteppingReports of the report being edited, read from the
        /// "RptPos" intent extra and defaulting to 0; every model read and write in this class
        /// indexes with it.
        /// </summary>
        int RptIndex;
        public ModelType AircraftType;
        SwitchSelectorControl _switchSelector;
        LinearLayout _btnAdd;
        Switch _modulationSwitch;
        /// <summary>
        /// Recreated on each add click, so it only ever holds the view model for the row from the
        /// latest click.
        /// </summary>
        List<AudioEventsViewModel> _listAudioEventsModel;
        /// <summary>
        /// Holds the SelectedSwitchChanged subscription so OnResume can tell whether it still
        /// exists and OnDestroy can detach it.
        /// </summary>
        IDisposable switchSubscription;
        IDisposable buttonSubscription;
        TextView txt;
        LinearLayout _container;
        /// <summary>
        /// Row counter shared by the add and delete handlers: reset to the SReports count on each
        /// add click, incremented after the add and decremented on each delete.
        /// </summary>
        int count;
        /// <summary>
        /// Active stepping positions loaded from the report; only passed to the switch selector
        /// when present.
        /// </summary>
        int[] activePosition;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops right after the base call when the splash flag is not set, so no layout,
            // controls or model data are set up in that case.
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.AudioEventSelectedSteppingReport);
            AircraftType = Globals.CPCache.AircraftType;
            var selectedSwitch = DEVID.Undefined;
            RptIndex = Intent.GetIntExtra("RptPos", 0);
            // Order matters here: the controls must be found before handlers are attached to them,
            // and the handlers are attached before LoadReportData sets the auto-cycle switch.
            FindControl();
            InitializeControls();
            RegisterEventHandlers();
            Model model = Globals.GlobalModelCache.getSelectedModel();

            // With no SteppingReports, selectedSwitch stays DEVID.Undefined, which is what the
            // label update in UpdateSwitchSelectorText checks for.
            if ((model.AudioEvent.SteppingReports != null))
                selectedSwitch = (DEVID)model.AudioEvent.SteppingReports[RptIndex].AssociatedSteppingSwitch.EventId;
            _switchSelector.SetSelectedSwitch(selectedSwitch);
            // A model with no SteppingReports leaves activePosition null here.
            activePosition = model.AudioEvent.SteppingReports?[RptIndex].ActiveSteppingPos;
            if (activePosition != null)
            {
                _switchSelector.ActivePositions = activePosition;
            }
            LoadReportData();
            UpdateSwitchSelectorText();
      }

      /// <summary>
      /// Changes the selector label only while no switch is chosen, and only for ModelType.H and
      /// ModelType.S aircraft; other types keep the default text.
      /// </summary>
      void UpdateSwitchSelectorText()
        {
            if (IsHeli() && (_switchSelector.SelectedSwitch == DEVID.Undefined))
                _switchSelector.UpdateLableTextForHeli();
            if (IsSail() && (_switchSelector.SelectedSwitch == DEVID.Undefined))
                _switchSelector.UpdateLableTextForSail();
        }

        private bool IsHeli()
        {
            return AircraftType == ModelType.H;
        }
        private bool IsSail()
        {
            return AircraftType == ModelType.S;
        }

        private bool IsAnalogInput(DEVID id)
        {
            return SwitchSelectorData.IsStickKnobSlider(id) || SwitchSelectorData.IsThrottleOut(id);
        }

      protected override void OnResume()
      {
        base.OnResume();

        // RegisterEventHandlers already subscribes during OnCreate, so this check keeps the first
        // resume from adding a second handler; it only subscribes again when the field is null.
        if ((null == switchSubscription))
          InitializeSwitchSelectorSubscription();
      }

      protected override void OnDestroy()
      {
        base.OnDestroy();
        // Disposing the Rx subscription removes the handler from SelectedSwitchChanged, and
        // nulling the field matches the null check used in OnResume.
        switchSubscription?.Dispose();
        switchSubscription = null;
        buttonSubscription?.Dispose();
        buttonSubscription = null;
        // The null-conditional covers the case where OnCreate returned early and no selector was
        // found.
        _switchSelector?.UnsubscribeSwitchEvent();
      }

        void FindControl()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _btnAdd = FindViewById<LinearLayout>(Resource.Id.imageButtonPlusLayout);
            _modulationSwitch = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);
            _container = (LinearLayout)FindViewById(Resource.Id.container);
            ImageView imgButtonAdd = FindViewById<ImageView>(Resource.Id.imageButtonPlus);

            if (Globals.Theme == AppTheme.Dark)
                imgButtonAdd.SetImageResource(Resource.Drawable.add);

            else
                imgButtonAdd.SetImageResource(Resource.Drawable.add_dark);
            
        }

        void RegisterEventHandlers()
        {

            InitializeSwitchSelectorSubscription();

            buttonSubscription =
                Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            // Each time the screen opens, the associated event of the report's stepping switch is
            // reset to AudioOutputNone, provided the model has stepping reports.
            if (Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports != null)
                Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].AssociatedSteppingSwitch.AssociatedEvent = ValidEventType.AudioOutputNone;
        }

        void InitializeSwitchSelectorSubscription()
        {
            // FromEventPattern turns the selector's SelectedSwitchChanged event into an
            // observable; subscribing adds the handler and disposing the subscription removes it.
            switchSubscription =
                Observable.FromEventPattern(handler => _switchSelector.SelectedSwitchChanged += handler,
                    handler => _switchSelector.SelectedSwitchChanged -= handler)
                    .Subscribe(_ =>
                    {
                        UpdateSwitchSelectorText();
                        Model model = Globals.GlobalModelCache.getSelectedModel();
                       
                        // Writes the new switch id only when it differs from the stored one or
                        // when SReports is missing, and creates an empty SReports list so later
                        // add clicks can read its Count.
                        if ((model.AudioEvent.SteppingReports[RptIndex].SReports == null )||
                            ((model.AudioEvent.SteppingReports[RptIndex].AssociatedSteppingSwitch.EventId) !=
                            (int)(_switchSelector.SelectedSwitch)))
                        {
                            model.AudioEvent.SteppingReports[RptIndex].AssociatedSteppingSwitch.EventId = (int)(_switchSelector.SelectedSwitch);
                            if ((model.AudioEvent.SteppingReports[RptIndex].SReports == null))
                                model.AudioEvent.SteppingReports[RptIndex].SReports = new List<IContent>();
                        }
                        // Runs on every switch change, even when the stored id already matched.
                        ReInitializeEvents();
                    });
        }


      void OnButtonEvent(Shared.Events.ButtonClickEvent buttonClick)
      {
        // Receives each event from the button observable subscribed in RegisterEventHandlers; it
        // reads the pressed button and the selected switch into locals.
        DEVID theButton = buttonClick.Button;
        DEVID selectedSwitch = _switchSelector.SelectedSwitch;
      }

      void InitializeControls()
      {
        _switchSelector.ActivePositionsChanged += (senderSwitch, argsSwitch) =>
        {
            // Copies the selector's ActivePositions array into the report whenever it reports a
            // change.
            Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].ActiveSteppingPos = _switchSelector.ActivePositions;
        };

        _modulationSwitch.CheckedChange += (senderSwitch, argsSwitch) =>
        {
          // Keeps the report's AutoCycleSwitch equal to the toggle's checked state.
          if (argsSwitch.IsChecked)
          {
                Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].AutoCycleSwitch = true;
          }
          else
          {
                Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].AutoCycleSwitch = false;
          }
        };

        // Adds one report row, with its view and an empty IContent appended to SReports. The row's
        // tag is the SReports count taken before the append, so it equals the index of the new
        // item; with 2 stored reports the tag is 2 and the new IContent lands at index 2.
        _btnAdd.Click += (sender, args) =>
          {


              AudioEventsViewModel audioEvents = new AudioEventsViewModel();
              View view = LayoutInflater.Inflate(Resource.Layout.AudioEventSelectedSteppingListLayout, null);
              view.SetPadding(0, 0, 0, 10);

              _listAudioEventsModel = new List<AudioEventsViewModel>();
              txt = view.FindViewById<TextView>(Resource.Id.lblReport);

              ReportVoiceAlertControl _reportVoiceAlertControl = (ReportVoiceAlertControl)view.FindViewById(Resource.Id.rvaAlertControl);
              AirWareSpinner _airwareSpinner = _reportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
              EditText _textView = _reportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

              Model model = Globals.GlobalModelCache.getSelectedModel();
              // Reads SReports.Count directly, so SReports must already exist, either from the
              // stored model or from a switch change in InitializeSwitchSelectorSubscription.
              count = model.AudioEvent.SteppingReports[RptIndex].SReports.Count;
              
              { 
                _airwareSpinner.Tag = count;
                _textView.Tag = count;

                ImageView img = (ImageView)view.FindViewById(Resource.Id.imgviewDelete);
                img.Tag = count;

                view.Tag = count;

                // The handler reads the Tag when the event fires instead of capturing count, so
                // after a deletion renumbers the tags it still writes to the right SReports entry.
                _textView.TextChanged += (sender1, args1) => 
                {
                    EditText sndr = (EditText)sender1;
                    int position = (int)sndr.Tag;

                    // Stores the edit text under the currently selected spinner value in the
                    // item's dictionary, then also saves the raw text as data.
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].dictValueStorage
                      [_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].data = sndr.Text;
                };
                _airwareSpinner.ItemSelected += (sender1, args1) =>
                {
                    AirWareSpinner sndr = (AirWareSpinner)sender1;
                    int position = (int)sndr.Tag;

                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].dictValueStorage
                       [_reportVoiceAlertControl.GetSpinnerValue.Value] = _reportVoiceAlertControl.GetEditTextValue;
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].type = (WarningReportTypes)sndr.SelectedItem.Value;
                };
                // Finds the row whose root view Tag equals the button's Tag; if no row matches,
                // nothing is removed from the view or the model.
                img.Click += (sender1, args1) =>
                {
                    count = count - 1;
                    ImageView btn = (ImageView)sender1;
                    int position = (int)btn.Tag;
                    View destroyView = null;

                    for (int i = 0; i < _container.ChildCount; i++)
                    {
                        View screen = _container.GetChildAt(i);
                        if ((int)screen.Tag == position)
                        {
                            destroyView = screen;
                            break;
                        }
                    }
                    if (destroyView == null)
                        return;

                    _container.RemoveView(destroyView);
                    var modelRef = Globals.GlobalModelCache.getSelectedModel();
                    // The count check keeps RemoveAt within range when the list is already shorter
                    // than the row's tag.
                    if (modelRef.AudioEvent.SteppingReports[RptIndex].SReports.Count > position)
                    {
                        modelRef.AudioEvent.SteppingReports[RptIndex].SReports.RemoveAt(position);
                        //refresh the remaining report indices to clarify positions
                        for (int loopCount = 0; loopCount < _container.ChildCount; loopCount++)
                        {
                            View screen = _container.GetChildAt(loopCount);
                            TextView lblReport = screen.FindViewById<TextView>(Resource.Id.lblReport);
                            ReportVoiceAlertControl alertControl = (ReportVoiceAlertControl)screen.FindViewById(Resource.Id.rvaAlertControl);
                            AirWareSpinner spinner = alertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                            EditText editText = alertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

                            alertControl.Tag = loopCount;
                            spinner.Tag = loopCount;
                            editText.Tag = loopCount;
                            lblReport.Tag = loopCount;
                            screen.Tag = loopCount;
                            screen.FindViewById<ImageView>(Resource.Id.imgviewDelete).Tag = loopCount;
                            lblReport.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (loopCount + 1).ToString();
                        }
                    }
                };
                if (Globals.Theme == AppTheme.Dark)
                    img.SetImageResource(Resource.Drawable.delete);

                else
                    img.SetImageResource(Resource.Drawable.delete_dark);

                count = count + 1;
                // The label number is the row count before AddView plus one, so with 2 rows
                // already shown the new row reads "... 3".
                txt.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (_container.ChildCount + 1).ToString();
                audioEvents.Steps = txt.Text;
                IContent reportItem = new IContent();
                // Appends the empty report item at the index used as the row tag above, keeping
                // view tags and list positions aligned.
                model.AudioEvent.SteppingReports[RptIndex].SReports.Add(reportItem);

                _listAudioEventsModel.Add(audioEvents);
                _container.AddView(view);
                // Runs after the new item is in SReports and the row is in the container.
                ReInitializeEvents();
              }
          };


      }

        /// <summary>
        /// Builds one row per stored report, with tags equal to the list index, fills each row's
        /// control from the stored dictionary, type and text, then attaches the same kind of edit
        /// and delete handlers the add button uses.
        /// </summary>
        void LoadReportData()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();
            // With no SteppingReports or no SReports the list is null and no rows are built.
            List<IContent> _lstReports = model.AudioEvent.SteppingReports?[RptIndex].SReports;
            if (_lstReports != null)
            {
                for (int loopCount = 0; loopCount < _lstReports.Count; loopCount++)
                {
                    View view = LayoutInflater.Inflate(Resource.Layout.AudioEventSelectedSteppingListLayout, null);
                    view.SetPadding(0, 0, 0, 10);

                    // The row is added to the container before its controls are filled, so the
                    // deletion loop can find it by its root Tag.
                    _container.AddView(view);

                    TextView txt = view.FindViewById<TextView>(Resource.Id.lblReport);
                    ReportVoiceAlertControl _reportVoiceAlertControl = (ReportVoiceAlertControl)view.FindViewById(Resource.Id.rvaAlertControl);
                    AirWareSpinner _airwareSpinner = _reportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                    EditText _textView = _reportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

                    _airwareSpinner.Tag = loopCount;
                    _textView.Tag = loopCount;
                    view.Tag = loopCount;

                    // The control is filled before the TextChanged handler below is attached, so
                    // loading the stored text does not go through that handler.
                    _reportVoiceAlertControl.SetDictionary(model.AudioEvent.SteppingReports[RptIndex].SReports[loopCount].dictValueStorage);
                    _reportVoiceAlertControl.SetSelectedSpinner((int)model.AudioEvent.SteppingReports[RptIndex].SReports[loopCount].type);
                    _reportVoiceAlertControl.SetSelectedText(_lstReports[loopCount].data);

                    txt.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (loopCount + 1).ToString();

                    _textView.TextChanged += (sender, args) =>
                  {
                      EditText sndr = (EditText)sender;
                      int position = (int)sndr.Tag;

                      // Loaded rows write only the text into data; the dictionary entry is not
                      // updated here, unlike rows created by the add button.
                      Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].data = sndr.Text;

                  };
                    _airwareSpinner.ItemSelected += (sender, args) =>
                    {
                        AirWareSpinner sndr = (AirWareSpinner)sender;
                        int position = (int)sndr.Tag;
                        Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[RptIndex].SReports[position].type = (WarningReportTypes)sndr.SelectedItem.Value;
                    };

                    ImageView img = (ImageView)view.FindViewById(Resource.Id.imgviewDelete);
                    img.Tag = loopCount;

                    // Same removal and renumbering as the add button's delete handler, except that
                    // it uses the model captured when the rows were loaded instead of looking it
                    // up again.
                    img.Click += (sender, args) =>
                    {
                        count = count - 1;
                        ImageView btn = (ImageView)sender;
                        int position = (int)btn.Tag;
                        View destroyView = null;

                        for (int i = 0; i < _container.ChildCount; i++)
                        {
                            View screen = _container.GetChildAt(i);
                            if ((int)screen.Tag == position)
                            {
                                destroyView = screen;
                                break;
                            }
                        }
                        if (destroyView == null)
                            return;

                        _container.RemoveView(destroyView);
                        if (model.AudioEvent.SteppingReports[RptIndex].SReports.Count > position)
                        {
                            model.AudioEvent.SteppingReports[RptIndex].SReports.RemoveAt(position);
                            //refresh the remaining report indices to clarify positions
                            for (int index = 0; index < _container.ChildCount; index++)
                            {
                                View screen = _container.GetChildAt(index);
                                TextView lblReport = screen.FindViewById<TextView>(Resource.Id.lblReport);
                                ReportVoiceAlertControl alertControl = (ReportVoiceAlertControl)screen.FindViewById(Resource.Id.rvaAlertControl);
                                AirWareSpinner spinner = alertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                                EditText editText = alertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

                                alertControl.Tag = index;
                                spinner.Tag = index;
                                editText.Tag = index;
                                lblReport.Tag = index;
                                screen.Tag = index;
                                screen.FindViewById<ImageView>(Resource.Id.imgviewDelete).Tag = index;
                                lblReport.Text = Resources.GetString(Resource.String.AirWare_22101_28809) + " " + (index + 1).ToString();
                            }
                        }
                    };

                }
            }
            // Setting Checked can raise CheckedChange, whose handler from InitializeControls
            // writes the same value back into AutoCycleSwitch.
            if (_modulationSwitch != null && model.AudioEvent.SteppingReports != null)
            {
                _modulationSwitch.Checked = model.AudioEvent.SteppingReports[RptIndex].AutoCycleSwitch;

            }

        }


        /// <summary>
        /// Looks up the selected model and calls InitializeEvents on its audio events with the
        /// shared Globals.ixCp and Globals.cpEvents objects; called after a switch change and after
        /// a row is added.
        /// </summary>
        public void ReInitializeEvents()
        {

            Model model = Globals.GlobalModelCache.getSelectedModel();
            model.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);

        }
   
  }
}
