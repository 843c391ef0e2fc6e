/*
 * Binds a list of flight-mode start warnings to rows, one per entry, and writes edits straight
 * back into those entries. GetView inflates a new row on each call and fills the name label. It
 * then wires the voice-alert control so that a spinner choice sets the entry's report type and
 * typed text sets its report data. The caller sees the changes through the objects it passed in.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using AirWare;
using ModelLib.GenericModel;
using ModelLib.Audio_Events;
using AirWare.UI.Controls;

namespace AirWare.UI.Views.Model_Start_Warnings
{
	public class FlightModeWarningAdapter : BaseAdapter<ModelStartFlightMode>
	{
		private Activity context;
		private List<ModelStartFlightMode> list;

		public FlightModeWarningAdapter(Activity context, List<ModelStartFlightMode> _list)
		{
			this.context = context;
			list = _list;
		}

		public override int Count { get { return list.Count; } }
		public override ModelStartFlightMode this[int index] { get { return list[index]; } }

		/// <summary>
		/// Returns the position itself, boxed as a Java object, rather than the entry; the typed
		/// indexer is what yields the ModelStartFlightMode.
		/// </summary>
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
			convertView = context.LayoutInflater.Inflate(Resource.Layout.ListRow_FlightModeWarning, parent, false);

			ModelStartFlightMode mFlightMode = this[position];

			TextView flightModeWarningNameTextView = convertView.FindViewById<TextView>(Resource.Id.lblFlightModeWarningName);
			ReportVoiceAlertControl flightModeReportVoiceAlertControl = convertView.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlFlightModeWarning);
            var rvaVoiceAlertAirWareSpinner = flightModeReportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
			var rvaVoiceAlertEditText = flightModeReportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

            // Rows without a display name fall back to a numbered label, so FlightModeNumber 2
            // shows "Flight Mode 2".
            if (!string.IsNullOrEmpty(list[position].FlightModeDisplayName))
            {
                flightModeWarningNameTextView.Text = list[position].FlightModeDisplayName;
            }
            else
            {
                flightModeWarningNameTextView.Text = "Flight Mode " + list[position].FlightModeNumber.ToString();
            }

			// The handlers capture position, so each row's edits land on the entry it was built
			// for.
			flightModeReportVoiceAlertControl.SelectedSpinnerChanged += (object sender, KeyValuePair<string, int> e) =>
			{
				list[position].FlightModeReports.type = (WarningReportTypes)e.Value;
			};

			// Turns the report type into its underlying int through its enum name, so the spinner
			// is selected by the same int the handler above casts back.
			int val = (int)Enum.Parse(typeof(WarningReportTypes), list[position].FlightModeReports.type.ToString());
			flightModeReportVoiceAlertControl.SetSelectedSpinner(val);

			rvaVoiceAlertEditText.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
			{
				list[position].FlightModeReports.data = e.Text.ToString();
			};

			flightModeReportVoiceAlertControl.SetSelectedText(list[position].FlightModeReports.data);

			return convertView;
		}
	}
}
