/*
 * Shows the selected model's model-start warnings on analog inputs (sticks, knob, sliders), lets
 * the user add new ones, and writes them to the generic model when the screen pauses. OnCreate
 * builds the display list from the model's stored list, adds a throttle entry when the model has
 * none, and overwrites each non-throttle entry with the comparison, event id and threshold read
 * from GetAllStickWarnings. The add button opens a pop-up list, and an entry can be picked by
 * tapping it or by moving the matching physical control, which the button-event observable
 * reports. A picked entry becomes a new item through GetType, which also appends it to the model's
 * own list. OnPause walks the display list by index, sends each model entry with SetStickWarning
 * at that index and saves the model file, while _stickSelector holds the control subscription only
 * until a pick, a cancel or OnStop disposes it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared;
using Shared.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Content.Res.Resources;
using Debug = System.Diagnostics.Debug;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    /// <summary>
    /// Not exported, so only this app can start the screen; it is fixed to landscape.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class AnalogInputWarningActivity : AirWareActivity
	{


        /// <summary>
        /// Caps both the display list and the model's list at 12 entries; the toast text repeats
        /// this number.
        /// </summary>
        private const int MAX_ITEMS = 12;
        private ListView _listview;
        private ListView _lstPopUpAnalogInput;
        /// <summary>
        /// Display list bound to the adapter. Its entries are the same objects as in the model's
        /// list (the type is a class), so edits made through the adapter change the model directly.
        /// </summary>
        private List<ModelStartAnalogInput> _lstAnalogInput;
        private ImageView _btnAdd;
        private AlertDialog _alertDialog;
        private TextView _txtTitle;
        private TextView _txtSubTitle;

        /// <summary>
        /// Row position in the pop-up equals the index here, so index 0 is the inhibit row and 1 to
        /// 6 are the controls in enum order.
        /// </summary>
        private List<AnalogInputPopUpOptions> _popUpOptionsList;
        private AnalogInputWarningAdapter _adapter;
        /// <summary>
        /// Live subscription to physical control events, set only while the pop-up is open.
        /// </summary>
        private IDisposable _stickSelector;
        /// <summary>
        /// Values are the option ids stored in _popUpOptionsList; GetShortenedName and GetType
        /// switch on them.
        /// </summary>
        public enum StickInputs
        {
            Thr = 1,
            Ail = 2,
            Ele = 3,
            Rud = 4,
            R_KNOB = 5,
            L_SLIDER = 6,
            R_SLIDER = 7,
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            // Returns before any layout or field is set; OnPause still runs later, which is why
            // SaveAnalogInputData checks _lstAnalogInput for null.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.AnalogInputWarning);
            _lstAnalogInput = new List<ModelStartAnalogInput>();
            _listview = FindViewById<ListView>(Resource.Id.lstAnalogInputWarning);
            _btnAdd = FindViewById<ImageView>(Resource.Id.imgAddAnalogInputWarning);
            GetPopupSpinnerValues();
            _btnAdd.Click += delegate
            {
                ShowAlertDialog();
            };
            int AddImageSource = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.add : Resource.Drawable.add_dark;
            _btnAdd.SetImageResource(AddImageSource);

            // Protocol slot 0 is not read here; each non-throttle entry takes the next slot in
            // turn. Example: stored [THR, AIL, RUD] gives AIL Items[1] and RUD Items[2].
            var count = 1;
            var StickData = Globals.GetGenericModel().GetAllStickWarnings(true); //this is the protocol data
            var _Model = Globals.GlobalModelCache.getSelectedModel();
            // Distinct drops repeated entries under the type's equality, and ToList makes a new
            // list, so adds to ModelStored alone would not reach the model.
            var ModelStored = _Model.AudioEvent.ModelStartWarningList.AnalogInputList.Distinct().ToList();
            // With no stored entries, a throttle entry (event id 96, threshold 10, less-than,
            // enabled) is added both to the working list and to the model's list, so the two lists
            // keep matching indexes for the save.
            if (ModelStored.Count == 0)
            {
                //add the thr event
                var thr = new ModelStartAnalogInput();
                thr.AnalogInputName = AirWare.UI.Util.Utils.GetSwitchLangValue("THR", Java.Util.Locale.Default.Language);
                thr.AssociatedAttributeAnalog.Thrashold = 10;
                thr.AssociatedAttributeAnalog.EventId = 96;
                thr.ComparableState = CompareableState.Less_Than;
                thr.Enable = true;
                ModelStored.Add(thr);
                _Model.AudioEvent.ModelStartWarningList.AnalogInputList.Add(thr);
            }

            // A lone entry is given the localized throttle label.
            if (ModelStored.Count == 1)
            {
                ModelStored[0].AnalogInputName = AirWare.UI.Util.Utils.GetSwitchLangValue("THR ", Java.Util.Locale.Default.Language);
            }

            foreach (var analogData in ModelStored)
            {
                if (analogData != null)
                {
                    // Only entries whose event id is not 96 are refreshed from the protocol data
                    // and advance count. The throttle entry keeps its stored values. The setpoint
                    // is turned from a position into a percent, which SaveAnalogInputData reverses
                    // with PercentToPosition.
                    if (analogData.AssociatedAttributeAnalog.EventId != 96)
                    {
                        analogData.ComparableState = (CompareableState)StickData.Items[count].warningType;
                        analogData.AssociatedAttributeAnalog.EventId = (int)StickData.Items[count].conditionID;
                        analogData.AssociatedAttributeAnalog.Thrashold = MathUtils.PositionToPercent(StickData.Items[count].setpoint);
                        count++;
                    }
                    _lstAnalogInput.Add(analogData);
                }
            }
            // The adapter holds _lstAnalogInput by reference, so later Add calls only need
            // NotifyDataSetChanged.
            if (_adapter == null)
            {
                _adapter = new AnalogInputWarningAdapter(this, _lstAnalogInput);
                _listview.Adapter = _adapter;
            }
            else
            {
                _adapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Stops control movements from picking pop-up entries while the screen is not visible.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            _stickSelector?.Dispose();
            _stickSelector = null;
        }

        /// <summary>
        /// Each call builds a new dialog and a newly inflated ListView, so the ItemClick handler is
        /// attached once per dialog and not stacked.
        /// </summary>
        private void ShowAlertDialog()
        {
            FindControlsAlertDialog();
            _lstPopUpAnalogInput.Adapter = new AnalogInputPopUpAdapter(this, _popUpOptionsList);
            _lstPopUpAnalogInput.ItemClick += LstPopUpAnalogInput_ItemClick;
            // Drops any earlier subscription first, so only one is ever live.
            _stickSelector?.Dispose();
            _stickSelector = Globals.cpEvents.GetButonEventObservable().Subscribe((ButtonClickEvent e) =>
            {

                // pos is an index into _popUpOptionsList: 1 is aileron, 2 elevator, 3 rudder, 4 R
                // knob, 5 L slider, 6 R slider.
                int pos = 0;
                switch (e.Button)
                {
                    case IXInterface.Constants.DEVID.JOY_ALE:
                        {
                            pos = 1;
                            break;
                        }

                    case IXInterface.Constants.DEVID.JOY_ELE:
                        {
                            pos = 2;
                            break;
                        }

                    case IXInterface.Constants.DEVID.JOY_RUD:
                        {
                            pos = 3;
                            break;
                        }


                    case IXInterface.Constants.DEVID.KNOB_LIVE_1_VALUE:
                        {
                            pos = 4;
                            break;
                        }
                    case IXInterface.Constants.DEVID.SLIDER_LIVE_1_VALUE:
                        {
                            pos = 5;
                            break;
                        }
                    case IXInterface.Constants.DEVID.SLIDER_LIVE_2_VALUE:
                        {
                            pos = 6;
                            break;
                        }
                    default:
                        // Other devices are ignored; no control maps to position 0, so moving a
                        // control never picks the inhibit row.
                        pos = -1;
                        break;
                }
                if (pos != -1)
                {
                    // The handler dismisses the dialog and changes the adapter's data, so it is
                    // posted to the UI thread. A synthetic ItemClickEventArgs carries the
                    // position, and the object sender is ignored.
                    RunOnUiThread(() => LstPopUpAnalogInput_ItemClick(new object(), new AdapterView.ItemClickEventArgs(null, null, pos, 0)));
                }
            });

        }
        private void FindControlsAlertDialog()
        {
            // _alertDialog doubles as the guard in LstPopUpAnalogInput_ItemClick: it is null once
            // a pick or a cancel has been handled.
            _alertDialog = new AlertDialog.Builder(this).Create();
            _alertDialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = _alertDialog.LayoutInflater.Inflate(Resource.Layout.SpinnerActivity, null);
            _lstPopUpAnalogInput = view.FindViewById<ListView>(Resource.Id.SpinnerOptions);
            _txtTitle = view.FindViewById<TextView>(Resource.Id.SpinnerTitle);
            _txtSubTitle = view.FindViewById<TextView>(Resource.Id.SpinnerHelpText);
            _txtTitle.Text = this.Resources.GetString(Resource.String.Options);
            _txtSubTitle.Visibility = ViewStates.Gone;
            _alertDialog.SetView(view);
            // The pop-up closes by picking an entry or by the back key; either way the stick
            // subscription is released.
            _alertDialog.SetCanceledOnTouchOutside(false);
            // Back-key cancel releases the subscription and clears the guard without adding
            // anything.
            _alertDialog.CancelEvent += (s, args) =>
            {
                _stickSelector?.Dispose();
                _stickSelector = null;
                _alertDialog = null;
            };
            _alertDialog.Show();
        }
        /// <summary>
        /// Builds one pop-up option per StickInputs value, pairing the localized label with its id.
        /// The dictionary is keyed by label text, so two labels with identical text would make the
        /// initializer throw.
        /// </summary>
        private void GetPopupSpinnerValues()
        {
            _popUpOptionsList = new List<AnalogInputPopUpOptions>();
            Dictionary<String, int> dictOptions = new Dictionary<String, int> {
                {this.Resources.GetString(Resource.String.AnalogInputWarning_Inhibit),(int)StickInputs.Thr },
                {this.Resources.GetString(Resource.String.AnalogInputWarning_Aileron),  (int)StickInputs.Ail},
                {this.Resources.GetString(Resource.String.AnalogInputWarning_Elevator), (int)StickInputs.Ele},
                {this.Resources.GetString(Resource.String.AnalogInputWarning_Rudder), (int)StickInputs.Rud},
                {this.Resources.GetString(Resource.String.AnalogInputWarning_RKNOB), (int)StickInputs.R_KNOB},
                {this.Resources.GetString(Resource.String.AnalogInputWarning_LSLIDER), (int)StickInputs.L_SLIDER},
                {this.Resources.GetString(Resource.String.AnalogInputWarning_RSLIDER), (int)StickInputs.R_SLIDER}
            };
            foreach (KeyValuePair<String, int>
               kvpOptions in dictOptions)
            {
                var spinnerOptions = new AnalogInputPopUpOptions();
                spinnerOptions.OptionId = kvpOptions.Value;
                spinnerOptions.OptionName = kvpOptions.Key.ToString();
                _popUpOptionsList.Add(spinnerOptions);

            }
        }
        /// <summary>
        /// Handles both real taps and control-driven picks.
        /// </summary>
        private void LstPopUpAnalogInput_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A null dialog means the pick was already handled, so a second tap or a control event
            // that arrives late is ignored.
            if (_alertDialog == null)
            {
                return;
            }
            _alertDialog.Dismiss();
            _alertDialog = null;
            // Row 0 (inhibit) only closes the pop-up and adds nothing.
            if (e.Position == 0)
            {
                _stickSelector?.Dispose();
                _stickSelector = null;
                return;
            }
            // Example: row 3 gives option id 4 (Rud), its short name, and a new item with event id
            // 99 from GetType.
            var spinnervalue = _popUpOptionsList[e.Position].OptionId;
            var switchkey = (StickInputs)spinnervalue;
            var switchname = GetShortenedName(switchkey);
            var item = GetType(spinnervalue, switchname);
            if (item != null)
            {
                // GetType has already appended the item to the model's list under its own cap
                // check, so this check only limits the display list.
                if (_lstAnalogInput.Count < MAX_ITEMS) 
                    _lstAnalogInput.Add(item);
                else 
                    Toast.MakeText(this, "Can't Add more than 12 warnings", ToastLength.Short).Show();
            }
            // Refreshes the list even when nothing was added.
            _adapter.NotifyDataSetChanged();
            _stickSelector?.Dispose();
            _stickSelector = null;
        }

        /// <summary>
        /// Returns an empty string for any value without a case.
        /// </summary>
        private string GetShortenedName(StickInputs name)
        {
            string desiredname = "";
            switch (name)
            {
                case StickInputs.Thr:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_31080_86940);
                    break;
                case StickInputs.Ail:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_31081_86955);
                    break;
                case StickInputs.Rud:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_20823_26288);
                    break;
                case StickInputs.Ele:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_31082_86970);
                    break;
                case StickInputs.R_KNOB:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_16429_12790);
                    break;
                case StickInputs.L_SLIDER:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_22070_28661);
                    break;
                case StickInputs.R_SLIDER:
                    desiredname = this.Resources.GetString(Resource.String.AirWare_22068_28651);
                    break;
                default:
                    break;
            }
            return desiredname;
        }
        protected override void OnPause()
        {
            // Saves before the base pause so the model file is updated whenever the screen leaves
            // the foreground.
            SaveAnalogInputData();
            base.OnPause();
        }
        /// <summary>
        /// For each display index i, copies enable, comparison, threshold and content from model
        /// entry i onto display entry i and marks it as an analog input event. It then sends a
        /// warning record for slot i and finally writes the model file once.
        /// </summary>
        private void SaveAnalogInputData()
        {
            if (_lstAnalogInput != null)
            {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                for (int i = 0; i < _lstAnalogInput.Count; i++)
                {
                    // Needs the model's list to be at least as long as the display list; the seed
                    // step in OnCreate and GetType both add to the model's list alongside the
                    // display list.
                    ModelStartAnalogInput anaItem = selectedModel.AudioEvent.ModelStartWarningList.AnalogInputList[i];
                    _lstAnalogInput[i].Enable = anaItem.Enable;
                    _lstAnalogInput[i].ComparableState = anaItem.ComparableState;
                    _lstAnalogInput[i].AssociatedAttributeAnalog.Thrashold = anaItem.AssociatedAttributeAnalog.Thrashold;
                    _lstAnalogInput[i].AnalogInputContent.data = anaItem.AnalogInputContent.data;
                    _lstAnalogInput[i].AnalogInputContent.type = anaItem.AnalogInputContent.type;
                    _lstAnalogInput[i].AssociatedAttributeAnalog.AssociatedEvent = ValidEventType.Analog_Input;
                    // The setpoint for event id 96 goes through MakeAnalogThr on the raw
                    // threshold. Other entries turn the percent threshold back into a position,
                    // reversing OnCreate's PositionToPercent.
                    Globals.GetGenericModel().SetStickWarning(
                            new IXInterface.SupportStructs.STRU_ANALOG_WARNING
                            {
                                conditionID = (IXInterface.Constants.DEVID)anaItem.AssociatedAttributeAnalog.EventId,
                                warningType = (byte)anaItem.ComparableState,
                                setpoint = ((byte)anaItem.AssociatedAttributeAnalog.EventId == 96) ? MathUtils.MakeAnalogThr((short)anaItem.AssociatedAttributeAnalog.Thrashold) : (short)MathUtils.PercentToPosition((short)anaItem.AssociatedAttributeAnalog.Thrashold)
                            }, (uint)i);
                }
                // Called once after all slots are sent, even when the list is empty.
                Util.Utils.HandleUpdateModelFile(this, selectedModel);
            }
        }

        /// <summary>
        /// Maps an option id to a new enabled less-than entry with its fixed event id (Ail 97, Ele
        /// 98, Rud 99, R_KNOB 101, L_SLIDER 102, R_SLIDER 103, and ids 8 to 12 give 55 to 59). Any
        /// other id, including Thr, returns null and changes nothing. Each new entry is also
        /// appended to the model's list while that list holds fewer than MAX_ITEMS entries.
        /// </summary>
        private ModelStartAnalogInput GetType(int val, string switchname)
        {
            ModelStartAnalogInput newItem = null;
            switch (val)
            {
                case (int)StickInputs.Ail:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 97;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case (int)StickInputs.Ele:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 98;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case (int)StickInputs.Rud:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 99;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case (int)StickInputs.R_KNOB:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 101;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case (int)StickInputs.L_SLIDER:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 102;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case (int)StickInputs.R_SLIDER:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 103;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;

                case 8:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 55;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case 9:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 56;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case 10:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 57;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case 11:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 58;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                case 12:
                    newItem = new ModelStartAnalogInput();
                    newItem.AssociatedAttributeAnalog.EventId = 59;
                    newItem.ComparableState = CompareableState.Less_Than;
                    newItem.Enable = true;
                    newItem.AnalogInputName = switchname;
                    break;
                default:
                    // Returns early so a null never reaches the model's list.
                    return newItem;
            }
            if (newItem != null)
            {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                if (selectedModel.AudioEvent.ModelStartWarningList.AnalogInputList.Count < MAX_ITEMS)
                {
                    selectedModel.AudioEvent.ModelStartWarningList.AnalogInputList.Add(newItem);
                }
            }
            return newItem;
        }
    }


}
