/*
 * Binds each analog-input warning to an editable list row and writes every edit straight back into
 * the shared ModelStartAnalogInput objects. GetView reuses rows through
 * AnalogInputWarningViewHolder and stores the row's current index in holder.position, so handlers
 * read the item when they fire rather than when they were attached. The percentage box clamps the
 * threshold to -100..100, the type spinner sets the comparison state, and the voice-alert control
 * sets the report type and text. A delete removes the warning from the selected model's
 * AnalogInputList and from this adapter's list, then ReconcileWarnings compacts the generic
 * model's stick-warning array before the list refreshes.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Java.Util;
using ModelLib.Audio_Events;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Android.OS;
using IXInterface.SupportStructs;
using IXInterface.CPComms;
using IXInterface.Constants;

namespace AirWare.UI.Views.Adapters
{
	public class AnalogInputWarningAdapter : BaseAdapter<ModelStartAnalogInput>
	{
		Context mContext;
		/// <summary>
		/// Shared by every row's delete handler, so a delete on any row blocks further deletes on
		/// all rows for 400 ms.
		/// </summary>
		private long mLastClickTime = 0;
		public List<ModelStartAnalogInput> _listAnalogInputWarningType;
		private const int MAX_PERCENTAGE = 100;
		private const int MIN_PERCENTAGE = -100;

		public AnalogInputWarningAdapter(Context _context, List<ModelStartAnalogInput> listAnalogInputWarningType)
		{
			mContext = _context;
			_listAnalogInputWarningType = listAnalogInputWarningType;
		}

        public override int Count
        {
			get
            {
				return _listAnalogInputWarningType.Count;
			}
		}

		public override bool IsEnabled(int position)
		{
			return base.IsEnabled(position);
		}

		public override ModelStartAnalogInput this[int position]
		{
			get
			{
				return _listAnalogInputWarningType[position];
			}
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			AnalogInputWarningViewHolder holder = null;
			View row = convertView;

			// Controls are looked up and the type spinner is filled only when a row is first
			// inflated; recycled rows get them from the holder kept in row.Tag.
			if (row == null)
			{
				row = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.Listrow_AnalogInputWarning, parent, false);

				holder = new AnalogInputWarningViewHolder();
				holder.TypeAirWareSpinner = row.FindViewById<AirWareSpinner>(Resource.Id.listAnalogInputSpinner);
				holder.TypeAirWareSpinner.Title = mContext.Resources.GetString(Resource.String.Options);
				holder.reportVoiceAlertControl = row.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaControlForListRowAnalogInput);
				holder.rvaEditText = holder.reportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
				holder.DeleteRow = row.FindViewById<ImageView>(Resource.Id.imgDeleteAnalogInputWarning);
				holder.percentEditText = row.FindViewById<EditText>(Resource.Id.txtPercentageAnalogInputListRow);
				holder.txtSwitchLabel = row.FindViewById<TextView>(Resource.Id.lblAnalogSwitch);
				holder.rowlayout = row.FindViewById<LinearLayout>(Resource.Id.spinnerSectionAnalogInput);
				int resource = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
				holder.DeleteRow.SetImageResource(resource);

				InitializeInputWarningTypeSpinner(holder.TypeAirWareSpinner);

				row.Tag = holder;
			}
			else
			{
				holder = (AnalogInputWarningViewHolder)row.Tag;
			}

			// Refreshed on every bind because a recycled row may now show another item, and the
			// handlers below index the list through this field.
			holder.position = position;
			holder.reportVoiceAlertControl.SetDictionary(ref _listAnalogInputWarningType[holder.position].AnalogInputContent.dictValueStorage);
			holder.txtSwitchLabel.Text = _listAnalogInputWarningType[holder.position].AnalogInputName;
			holder.percentEditText.Text = _listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.Thrashold.ToString();

			//Set the attributes 
			int selectedPosition =
			(int)Enum.Parse(typeof(WarningReportTypes), _listAnalogInputWarningType[holder.position].AnalogInputContent.type.ToString());

			// Converting the stored report type through its enum name yields its underlying int,
			// which is passed as the control's spinner selection.
			holder.reportVoiceAlertControl.SetSelectedSpinner(selectedPosition);

			// The comparison state becomes its enum int the same way, matching the values given to
			// the spinner in InitializeInputWarningTypeSpinner.
			holder.TypeAirWareSpinner.SetSelectedItem(
				(int)Enum.Parse(
					typeof(CompareableState),
					_listAnalogInputWarningType[holder.position].ComparableState.ToString()),
					true);

			// A four-character limit lets the box hold "-100", the longest value within
			// MIN_PERCENTAGE..MAX_PERCENTAGE.
			holder.percentEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });
			holder.percentEditText.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				var value = e.Text.ToString();
				if(!string.IsNullOrEmpty(value))
				{
					// A lone minus sign is not stored, so the user can go on to type a negative
					// number.
					if(value.Equals("-"))
					{
						return;
					}
					// Text that does not parse, such as "5-", leaves the stored threshold
					// unchanged.
					if(int.TryParse((value).ToString(), out int number1))
					{
						//check for the max & min limits
						if (number1 > MAX_PERCENTAGE)
						{
							// Typing 150 stores 100 and rewrites the box to "100", which raises
							// TextChanged again and then stores 100 as an in-range value.
							_listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.Thrashold = MAX_PERCENTAGE;
							holder.percentEditText.Text = MAX_PERCENTAGE.ToString();
						}
						else 
						if (number1 < MIN_PERCENTAGE)
                        {
							_listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.Thrashold = MIN_PERCENTAGE;
							holder.percentEditText.Text = MIN_PERCENTAGE.ToString();
						}
						else
                        {
							_listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.Thrashold = number1;
						}
					}
				}
				else
                {
					// An emptied box counts as a threshold of 0.
					_listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.Thrashold = 0;
				}
			};

			holder.TypeAirWareSpinner.ItemSelected += delegate (object sender, KeyValuePair<string, int> e)
			{
				_listAnalogInputWarningType[holder.position].ComparableState = (CompareableState)e.Value;
			};

			holder.reportVoiceAlertControl.SetSelectedText(Utils.GetSwitchLangValue(
				_listAnalogInputWarningType[holder.position].AnalogInputContent.data, Locale.Default.Language));

			holder.reportVoiceAlertControl.SelectedSpinnerChanged += delegate (object sender, KeyValuePair<string, int> e)
			{
				_listAnalogInputWarningType[holder.position].AnalogInputContent.type = (WarningReportTypes)e.Value;
			};

			// The voice-alert text handler is attached once per holder; because it reads
			// holder.position when it fires, a recycled row writes to whichever item it currently
			// shows.
			if (!holder.HasRVAEditTextChanged)
			{
				holder.HasRVAEditTextChanged = true;
				holder.rvaEditText.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
				{
					_listAnalogInputWarningType[holder.position].AnalogInputContent.data = (e.Text).ToString();
				};
			}

			// Warnings tied to the flight-warning event show no delete icon, so only the other
			// rows can be removed here.
			if (_listAnalogInputWarningType[holder.position].AssociatedAttributeAnalog.EventId == (int)GlobalDevices.FLIGHT_WARNING)
            {
				holder.DeleteRow.Visibility = ViewStates.Gone;
			}
			else
            {
				holder.DeleteRow.Visibility = ViewStates.Visible;
			}

			if (!holder.HasDeleteRowClick)
			{
				holder.HasDeleteRowClick = true;
				holder.DeleteRow.Click += delegate
				{
					if (SystemClock.ElapsedRealtime() - mLastClickTime < 400)
					{
						return;
					}
					mLastClickTime = SystemClock.ElapsedRealtime();
					// The item goes from the selected model's list first, because once the adapter
					// list shrinks holder.position would point at the following item.
					Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.AnalogInputList.Remove(_listAnalogInputWarningType[holder.position]);

					_listAnalogInputWarningType.Remove(_listAnalogInputWarningType[holder.position]);

					//offset left the indices appending remaining array
					int newCount = ReconcileWarnings(holder.position);

					NotifyDataSetChanged();

				};
			}

			return row;
		}

		/// <summary>
		/// Closes the gap a deleted stick warning leaves: from Pos on, each slot takes the
		/// condition, setpoint and type of the next slot until the next slot is unset or the last
		/// pair is reached, and the slot reached is then cleared. With slots A,B,C,D,unset and Pos
		/// 1, C and D move into slots 1 and 2, the loop stops at i = 3 and slot 3 is cleared,
		/// giving A,C,D,cleared,unset. If Pos is at or past count - 1, nothing shifts and slot Pos
		/// is cleared. Returns the cleared index.
		/// </summary>
		private int ReconcileWarnings(int Pos)
		{
			int count = Globals.GetGenericModel().GetAllStickWarnings(false).Items.Length;
			StickWarningArray updatedAnalogWarnings = Globals.GetGenericModel().GetAllStickWarnings(false);
			int i = 0;
			if (count > updatedAnalogWarnings.Items.Length)
			{
				count = updatedAnalogWarnings.Items.Length;
			}
			for (i = Pos; i < (count - 1); i++)
			{
				if (((i + 1) == count) || (updatedAnalogWarnings.Items[(i + 1)].conditionID == DEVID.NOT_SET))
				{
					break;
				}
				updatedAnalogWarnings.Items[i].conditionID = updatedAnalogWarnings.Items[(i + 1)].conditionID;
				updatedAnalogWarnings.Items[i].setpoint = updatedAnalogWarnings.Items[(i + 1)].setpoint;
				updatedAnalogWarnings.Items[i].warningType = updatedAnalogWarnings.Items[(i + 1)].warningType;
			}
			// The shifted array is copied over the model's cached stick warnings before the
			// cleared slot is written through SetStickWarning.
			Array.Copy(updatedAnalogWarnings.Items, (Globals.GetGenericModel()._warningsCache.sticks).Items, updatedAnalogWarnings.Items.Length);
			Globals.GetGenericModel().SetStickWarning(new STRU_ANALOG_WARNING() { conditionID = (DEVID)0, warningType = 0, setpoint = 0 }, (uint)i);
			return i;
		}

		private void InitializeInputWarningTypeSpinner(AirWareSpinner spinner)
		{
			// Keys are the localized labels shown to the user; values are the CompareableState
			// members that the ItemSelected handler casts back.
			Dictionary<string, int> spinnerList = new Dictionary<string, int>
			{
				{mContext.Resources.GetString(Resource.String.Inhibit)			, (int)CompareableState.kInhibit},
				{mContext.Resources.GetString(Resource.String.AnalogInput_Under), (int)CompareableState.kActiveWhenSignalIsUnder},
				{mContext.Resources.GetString(Resource.String.AnalogInput_Over) , (int)CompareableState.kActiveWhenSignalIsOver}
			};

			spinner.SetOptions(spinnerList, true);
		}

	}

	/// <summary>
	/// Derives from Java.Lang.Object so it can be stored in a view's Tag; HasRVAEditTextChanged and
	/// HasDeleteRowClick record which handlers the row's controls already have.
	/// </summary>
	public class AnalogInputWarningViewHolder : Java.Lang.Object
	{
		public AirWareSpinner TypeAirWareSpinner;
		public EditText percentEditText;
		public TextView txtSwitchLabel;
		public ReportVoiceAlertControl reportVoiceAlertControl;
		public ImageView DeleteRow;
		public EditText rvaEditText;
		public LinearLayout rowlayout;
		public int position;
		public bool HasRVAEditTextChanged = false;
		public bool HasPercentEditTextChanged = false;
		public bool HasDeleteRowClick = false;

	}
}
