/*
 * Adapts a list of ModelStartServoOutput entries to list rows. Each row has an input device
 * spinner, a comparison spinner, a percent threshold box, a report/voice alert control and a
 * delete icon. GetView inflates or reuses a row and keeps a view holder in the view's Tag. It
 * fills the widgets from the entry and hooks handlers that write edits straight back into the
 * entry at holder.position. Entry fields and input spinner values are translated by ChangeTrimType
 * and GetTrimType, which shift by one. Deleting a row removes the entry from the selected model's
 * ServoOutputList, shifts the generic model's servo warning slots with ReconcileWarnings, removes
 * the entry from this list and refreshes.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.SupportStructs;
using IXInterface.CPComms;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared;

namespace AirWare.UI.Views.Adapters
{
    /// <summary>
    /// Servo output warning adapter.
    /// </summary>
    public class ServoOutputWarningAdapter : BaseAdapter<ModelStartServoOutput>
    {
        /// <summary>
        /// The m context.
        /// </summary>
        private Context mContext;
        /// <summary>
        /// The list servo output warning.
        /// </summary>
        public List<ModelStartServoOutput> _listServoOutputWarning;
        /// <summary>
        /// The selected model.
        /// </summary>
        private Model selectedModel;
        /// <summary>
        /// The m last click time.
        /// </summary>
        private long mLastClickTime;

        /// <summary>
        /// Servo Warning view holder.
        /// </summary>
        public class ServoWarningViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// The input device air ware spinner.
            /// </summary>
            public AirWareSpinner InputDeviceAirWareSpinner;
            /// <summary>
            /// The type air ware spinner.
            /// </summary>
            public AirWareSpinner TypeAirWareSpinner;
            /// <summary>
            /// The percent edit text.
            /// </summary>
            public EditText percentEditText;
            /// <summary>
            /// The report voice alert control.
            /// </summary>
            public ReportVoiceAlertControl reportVoiceAlertControl;
            /// <summary>
            /// The delete row.
            /// </summary>
            public ImageView DeleteRow;
            /// <summary>
            /// The rv a edit text.
            /// </summary>
            public EditText rvaEditText;
            /// <summary>
            /// The position.
            /// </summary>
            public int position;
            /// <summary>
            /// A value indicating whether this instance has RV a edit text changed.
            /// </summary>
            public bool HasRVAEditTextChanged;
            /// <summary>
            /// A value indicating whether this instance has percent edit text changed.
            /// </summary>
            public bool HasPercentEditTextChanged;
            /// <summary>
            /// A value indicating whether this instance has delete row click.
            /// </summary>
            public bool HasDeleteRowClick;
        }

        /// <summary>
        /// Clamp bounds for the threshold percent typed into a row.
        /// </summary>
        const int MAX_PERCENTAGE = 100;
        const int MIN_PERCENTAGE = -100;

        /// <summary>
        /// Initializes a new instance of the <see cref="AirWare.UI.Views.Adapters.ServoOutputWarningAdapter"/> class.
        /// </summary>
        /// <param name="_context">The context.</param>
        /// <param name="listServoOutputWarning">The servo output warning.</param>
        public ServoOutputWarningAdapter(Context _context, List<ModelStartServoOutput> listServoOutputWarning)
        {
            mContext = _context;
            // Keeps the caller's list instance, so edits and deletions made here are seen by
            // whoever passed it in.
            _listServoOutputWarning = listServoOutputWarning;
            // Captures the selected model once at construction; the delete handler fetches the
            // selected model again when it runs.
            selectedModel = GetModel();
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public override int Count
        {
            get
            {
                return _listServoOutputWarning.Count;
            }
        }

        /// <summary>
        /// Isenabled the specified position.
        /// </summary>
        /// <returns>The enabled.</returns>
        /// <param name="position">Position.</param>
        public override bool IsEnabled(int position)
        {
            return base.IsEnabled(position);
        }

        /// <summary>
        /// Gets the <see cref="AirWare.UI.Views.Adapters.ServoOutputWarningAdapter"/> with the specified position.
        /// </summary>
        /// <param name="position">Position.</param>
        public override ModelStartServoOutput this[int position]
        {
            get
            {
                return _listServoOutputWarning[position];
            }
        }
        /// <param name="position">Position.</param>
        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, converted to a Java object, rather than the entry; the
            // indexer gives the entry.
            return position;
        }


        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            // Ids are positions, so they shift after a deletion.
            return position;
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ServoWarningViewHolder holder = null;
            View view = convertView;
            if (view == null)
            {
                // Inflates without attaching, because the list adds the returned view itself.
                view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.ListRow_ServoOutputWarning, parent, false);
                holder = new ServoWarningViewHolder();
                holder.InputDeviceAirWareSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.listServoOutputSpinner1);
                holder.InputDeviceAirWareSpinner.Title = mContext.Resources.GetString(Resource.String.Options);
                holder.TypeAirWareSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.listServoOutputSpinner2);
                holder.TypeAirWareSpinner.Title = mContext.Resources.GetString(Resource.String.Options);
                holder.reportVoiceAlertControl = view.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlForListRowServoOutput);
                holder.rvaEditText = holder.reportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
                holder.DeleteRow = view.FindViewById<ImageView>(Resource.Id.imgDeleteServoOutputWarning);
                holder.percentEditText = view.FindViewById<EditText>(Resource.Id.txtPercentageServoOutputListRow);
                // Theme value 0 selects the delete icon; any other value selects delete_dark.
                int setres = (int)AirWare.UI.Globals.Theme == 0 ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
                holder.DeleteRow.SetImageResource(setres);
                // Options are set once per inflated row; reused rows keep them.
                InitializeInputWarningTypeSpinner(holder.TypeAirWareSpinner);
                InitializeTrimTypeSpinner(holder.InputDeviceAirWareSpinner);
                // Kept in Tag so a recycled view brings its holder back.
                view.Tag = holder;
            }
            else
            {
                holder = (ServoWarningViewHolder)view.Tag;
            }

            // Updated on every bind and before the texts below are set. On a reused row, the
            // existing TextChanged handler fires on that assignment and writes to the entry at
            // holder.position, so the index must already point at this row.
            holder.position = position;
            // Passes the entry's dictValueStorage field by reference, so the control works on that
            // field itself.
            holder.reportVoiceAlertControl.SetDictionary(ref _listServoOutputWarning[holder.position].ServoOutputContent.dictValueStorage);
            holder.percentEditText.Text = _listServoOutputWarning[holder.position].AssociatedAttributeServo.Thrashold.ToString();
            // EventId is turned into its string form and parsed into InputDeviceId; Enum.Parse
            // accepts a member name or a number and throws ArgumentException for anything else.
            // ChangeTrimType then adds one, so EventId 2 selects spinner value 3.
            int selectedDevice = (int)Enum.Parse(typeof(InputDeviceId), _listServoOutputWarning[holder.position].AssociatedAttributeServo.EventId.ToString());
            int inputTrimType = ChangeTrimType(selectedDevice);
            holder.InputDeviceAirWareSpinner.SetSelectedItem(inputTrimType, true);
            holder.reportVoiceAlertControl.SetSelectedSpinner((int)_listServoOutputWarning[holder.position].ServoOutputContent.type);
            // Yields the numeric value of the entry's ComparableState, used as the comparison
            // spinner's selection.
            int itemSelected = (int)Enum.Parse(typeof(CompareableState), _listServoOutputWarning[holder.position].ComparableState.ToString());

            // Four characters are enough for -100.
            holder.percentEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });

            // Handlers guarded by these flags are attached only once per holder. They read
            // holder.position when they fire, so a reused row updates whichever entry it currently
            // shows.
            if (holder.HasPercentEditTextChanged == false)
            {
                holder.HasPercentEditTextChanged = true;
                holder.percentEditText.TextChanged += (sender, e) =>
                {
                    string ParsePercent = e.Text.ToString();
                    if (!String.IsNullOrEmpty(ParsePercent))
                    {
                        // A lone minus sign is left as it is so a negative number can be typed.
                        if (ParsePercent.Equals("-"))
                        {
                            return;
                        }
                        int varPercent;
                        // Text that does not parse is ignored and the stored threshold stays
                        // unchanged.
                        if (int.TryParse(ParsePercent, out varPercent))
                        {
                            // Out-of-range input is clamped: typing 150 stores 100 and rewrites
                            // the box to "100". That rewrite raises TextChanged again, which
                            // stores the same 100.
                            if (varPercent > MAX_PERCENTAGE)
                            {
                                _listServoOutputWarning[holder.position].AssociatedAttributeServo.Thrashold = 100F;
                                holder.percentEditText.Text = MAX_PERCENTAGE.ToString();
                                return;
                            }
                            if (varPercent < MIN_PERCENTAGE)
                            {
                                _listServoOutputWarning[holder.position].AssociatedAttributeServo.Thrashold = -100f;
                                holder.percentEditText.Text = MIN_PERCENTAGE.ToString();
                                return;
                            }
                            _listServoOutputWarning[holder.position].AssociatedAttributeServo.Thrashold = varPercent;
                        }
                    }
                    else
                    {
                        // An emptied box stores a threshold of 0.
                        _listServoOutputWarning[holder.position].AssociatedAttributeServo.Thrashold = 0F;
                    }
                };
            }
            holder.TypeAirWareSpinner.SetSelectedItem(itemSelected, true);
            holder.InputDeviceAirWareSpinner.ItemSelected += (sender, e) =>
            {
                // Maps the spinner value back with GetTrimType, so the Aileron option, value 3,
                // stores EventId 2. The option's label is stored as the name.
                _listServoOutputWarning[holder.position].AssociatedAttributeServo.EventId = GetTrimType(e.Value);
                _listServoOutputWarning[holder.position].ModelStartServoName = e.Key;
            };
            holder.reportVoiceAlertControl.SetSelectedText(_listServoOutputWarning[holder.position].ServoOutputContent.data);
            if (holder.HasRVAEditTextChanged == false)
            {
                holder.HasRVAEditTextChanged = true;
                holder.rvaEditText.TextChanged += (sender, e) =>
                {
                    _listServoOutputWarning[holder.position].ServoOutputContent.data = e.Text.ToString();
                };
            }
            holder.reportVoiceAlertControl.SelectedSpinnerChanged += (sender, e) =>
            {
                // The alert spinner's value is cast directly to WarningReportTypes.
                _listServoOutputWarning[holder.position].ServoOutputContent.type = (WarningReportTypes)e.Value;
            };
            holder.TypeAirWareSpinner.ItemSelected += (sender, e) =>
            {
                // Comparison spinner values 0 to 2 are cast directly to CompareableState.
                _listServoOutputWarning[holder.position].ComparableState = (CompareableState)e.Value;
            };

            if (holder.HasDeleteRowClick == false)
            {
                holder.HasDeleteRowClick = true;
                holder.DeleteRow.Click += (sender, e) =>
                {
                    // Ignores a delete tap within 400 ms of the previous one. mLastClickTime is
                    // shared by all rows, so taps on different rows count too. ElapsedRealtime is
                    // monotonic, so wall-clock changes do not affect it.
                    if (SystemClock.ElapsedRealtime() - mLastClickTime < 400L)
                    {
                        return;
                    }
                    mLastClickTime = SystemClock.ElapsedRealtime();
                    // The entry is looked up by holder.position here and in the next two steps, so
                    // removing it from this list comes last, while the index still points at it.
                    Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.ServoOutputList.Remove(_listServoOutputWarning[holder.position]);
                    ReconcileWarnings(holder.position);
                    _listServoOutputWarning.Remove(_listServoOutputWarning[holder.position]);
                    // Rebinding the rows reassigns holder.position for the entries that moved up.
                    this.NotifyDataSetChanged();
                };
            }
            return view;
        }

        /// <summary>
        /// Reconcile warnings.
        /// </summary>
        /// <returns>The warnings.</returns>
        int ReconcileWarnings(int Pos)
        {
            // The row position is used directly as the servo warning slot index.
            int existingServoWarning = Globals.GetGenericModel().GetAllServoWarnings(false).Items.Length;
            ServoWarningArray OriginalServoWarnings = Globals.GetGenericModel().GetAllServoWarnings(false);
            int index = 0;
            // Caps the loop bound at the length of the array being shifted.
            if (existingServoWarning > OriginalServoWarnings.Items.Length)
            {
                existingServoWarning = OriginalServoWarnings.Items.Length;
            }
            // Shifts each later slot down by one and stops when the next slot is DEVID_UNUSED.
            // index ends on the last slot still holding a used entry, or on length minus one if no
            // unused slot follows. Example: [A, B, C, unused] with Pos 0 copies B and C down and
            // stops at index 2.
            for (index = Pos; index < existingServoWarning - 1; index++)
            {
                if ((int)OriginalServoWarnings.Items[index + 1].conditionID == (int)Constants.DEVID.DEVID_UNUSED)
                {
                    break;
                }

                OriginalServoWarnings.Items[index].conditionID = OriginalServoWarnings.Items[index + 1].conditionID;
                OriginalServoWarnings.Items[index].setpoint = OriginalServoWarnings.Items[index + 1].setpoint;
                OriginalServoWarnings.Items[index].warningType = OriginalServoWarnings.Items[index + 1].warningType;
            }
            // Copies the shifted array into the generic model's warnings cache; Array.Copy throws
            // ArgumentException if the destination is shorter.
            Array.Copy(OriginalServoWarnings.Items, Globals.GetGenericModel()._warningsCache.servos.Items, OriginalServoWarnings.Items.Length);
            // Clears the slot at index, so the example ends as [B, C, unused, unused]. With Pos 2
            // the loop stops at once and only slot 2 is cleared.
            Globals.GetGenericModel().SetServoWarning(new IXInterface.SupportStructs.STRU_ANALOG_WARNING()
            {
                conditionID = Constants.DEVID.DEVID_UNUSED,
                warningType = 0,
                setpoint = 0
            }, (uint)index);

            // The result is the index of the cleared slot.
            return index;
        }

        /// <summary>
        /// Initializes the input warning type spinner.
        /// </summary>
        /// <param name="spinner2">Spinner2.</param>
        void InitializeInputWarningTypeSpinner(AirWareSpinner spinner2)
        {
            // The labels map to values 0 to 2, which the ItemSelected handler in GetView casts to
            // CompareableState. Two labels with the same translated text would make the
            // initializer throw on a duplicate key.
            Dictionary<string, int> options2 = new Dictionary<string, int>()
            {
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Inhibit), 0},
                { mContext.Resources.GetString(Resource.String.AnalogInput_Under), 1},
                { mContext.Resources.GetString(Resource.String.AnalogInput_Over), 2}
            };
            spinner2.SetOptions(options2, true);
        }

        /// <summary>
        /// Initializes the trim type spinner.
        /// </summary>
        /// <param name="spinner">Spinner.</param>
        void InitializeTrimTypeSpinner(AirWareSpinner spinner)
        {
            // Values start at 1 because they are EventId plus one, as ChangeTrimType produces, so
            // no option has value 0.
            Dictionary<string, int> options = new Dictionary<string, int>()
            {
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Inhibit), 1},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Throttle), 2},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aileron), 3},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Elevator), 4},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Rudder), 5},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Gear), 6},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux1), 7},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux2), 8},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux3), 9},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux4), 10},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux5), 11},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux6), 12},
                { mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux7), 13}
            };
            // Aux8 and Aux9, with values 14 and 15, appear only when more than 12 channels are
            // displayed.
            if (Utils.MaxChannelsDisplayed > 12)
            {
                options.Add(mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux8), 14);
                options.Add(mContext.Resources.GetString(Resource.String.AnalogInputWarning_Aux9), 15);
            }
            spinner.SetOptions(options, true);
        }

        /// <summary>
        /// Gets the type of the warning report.
        /// </summary>
        /// <returns>The warning report type.</returns>
        /// <param name="val">Value.</param>
        WarningReportTypes GetWarningReportType(int val)
        {
            // Values 1 to 12 select a report type; any other value, 0 included, gives
            // WRT_Servo_Output_Warning.
            WarningReportTypes requiredType = WarningReportTypes.WRT_Servo_Output_Warning;
            switch (val)
            {
                case 1:
                    requiredType = WarningReportTypes.WRT_SubText_Alert;
                    break;

                case 2:
                    requiredType = WarningReportTypes.WRT_Text_Information_Report;
                    break;

                case 3:
                    requiredType = WarningReportTypes.WRT_Text_Warning_Report;
                    break;

                case 4:
                    requiredType = WarningReportTypes.WRT_Voice_Information_Report;
                    break;

                case 5:
                    requiredType = WarningReportTypes.WRT_Voice_Warning_Report;
                    break;

                case 6:
                    requiredType = WarningReportTypes.WRT_Vario_Tone_Pattern;
                    break;

                case 7:
                    requiredType = WarningReportTypes.WRT_Startup_Tone;
                    break;

                case 8:
                    requiredType = WarningReportTypes.WRT_CustomTone_Event_1;
                    break;

                case 9:
                    requiredType = WarningReportTypes.WRT_CustomTone_Event_2;
                    break;

                case 10:
                    requiredType = WarningReportTypes.WRT_CustomTone_Event_3;
                    break;

                case 11:
                    requiredType = WarningReportTypes.WRT_CustomTone_Event_4;
                    break;

                case 12:
                    requiredType = WarningReportTypes.WRT_Servo_Output_Warning;
                    break;
            }
            return requiredType;
        }

        /// <summary>
        /// Gets the type of the trim.
        /// </summary>
        /// <returns>The trim type.</returns>
        /// <param name="val">Value.</param>
        int GetTrimType(int val)
        {
            // Turns a spinner value into an EventId by subtracting one for values 1 to 15, so 3
            // gives 2. Any other value gives 0, the same as value 1.
            int requiredType = 0;
            switch (val)
            {
                case 1:
                    requiredType = 0;
                    break;

                case 2:
                    requiredType = 1;
                    break;

                case 3:
                    requiredType = 2;
                    break;

                case 4:
                    requiredType = 3;
                    break;

                case 5:
                    requiredType = 4;
                    break;

                case 6:
                    requiredType = 5;
                    break;

                case 7:
                    requiredType = 6;
                    break;

                case 8:
                    requiredType = 7;
                    break;

                case 9:
                    requiredType = 8;
                    break;

                case 10:
                    requiredType = 9;
                    break;

                case 11:
                    requiredType = 10;
                    break;

                case 12:
                    requiredType = 11;
                    break;

                case 13:
                    requiredType = 12;
                    break;

                case 14:
                    requiredType = 13;
                    break;
                case 15:
                    requiredType = 14;
                    break;
            }
            return requiredType;
        }
        int ChangeTrimType(int val)
        {
            // Reverses GetTrimType: EventId 0 to 14 becomes that value plus one, so 13 gives 14.
            // Anything else gives 0, which matches no trim spinner option.
            int requiredType = 0;
            switch (val)
            {
                case 0:
                    requiredType = 1;
                    break;

                case 1:
                    requiredType = 2;
                    break;

                case 2:
                    requiredType = 3;
                    break;

                case 3:
                    requiredType = 4;
                    break;

                case 4:
                    requiredType = 5;
                    break;

                case 5:
                    requiredType = 6;
                    break;

                case 6:
                    requiredType = 7;
                    break;

                case 7:
                    requiredType = 8;
                    break;

                case 8:
                    requiredType = 9;
                    break;

                case 9:
                    requiredType = 10;
                    break;

                case 10:
                    requiredType = 11;
                    break;

                case 11:
                    requiredType = 12;
                    break;

                case 12:
                    requiredType = 13;
                    break;

                case 13:
                    requiredType = 14;
                    break;
                case 14:
                    requiredType = 15;
                    break;            
            }
            return requiredType;
        }

        /// <summary>
        /// Gets the type of the comparable state.
        /// </summary>
        /// <returns>The comparable state type.</returns>
        /// <param name="val">Value.</param>
        CompareableState GetComparableStateType(int val)
        {
            // 0, 1 and 2 select equal, less than and greater than; any other value falls back to
            // greater than.
            CompareableState requiredType = CompareableState.InputGreaterthanThrashold;
            switch (val)
            {
                case 0:
                    requiredType = CompareableState.InputIsEqualtoThreshold;
                    break;
                case 1:
                    requiredType = CompareableState.InputLessThanThreshold;
                    break;
                case 2:
                    requiredType = CompareableState.InputGreaterthanThrashold;
                    break;
            }
            return requiredType;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <returns>The model.</returns>
        public Model GetModel()
        {
            // Reads the selected model from the global cache at the moment of the call.
            Model model = Globals.GlobalModelCache.getSelectedModel();
            return model;
        }

    }
}
