/*
 * Lists the spoken flight-mode reports, with one row per SpokenFlightMode showing the mode's
 * localized display name and a voice-alert control. The control is given the item's
 * FlightModeReports value dictionary by reference, and its spinner and text box write the report
 * type and spoken text back into the same list entry. Rows are rebuilt on each call, so the
 * handlers capture the position they were bound for.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using Android.Content;
using Android.App;
using Android.Text;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Newtonsoft.Json;
using IXInterface.Constants;
using IXInterface.SupportStructs;
using Android.OS;
using Microsoft.AppCenter.Analytics;

namespace AirWare.UI.Views.Adapters
{
    public class AudioEventsSpokenFlightModeAdapter : BaseAdapter<SpokenFlightMode>
    {
		private Activity context;
		public List<SpokenFlightMode> list;

		public AudioEventsSpokenFlightModeAdapter(Activity context, List<SpokenFlightMode> _list)
		{
			this.context = context;
			list = _list;
		}

        public override int Count
        {
			get
            {
				return list.Count;
			}
		}

        public override SpokenFlightMode this[int index]
        {
			get { return list[index]; }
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
			View view = convertView;

			// A new view is inflated on every call, replacing convertView rather than reusing it.
			view = context.LayoutInflater.Inflate(Resource.Layout.AudioEventSpokenFlightModeListLayout, parent, false);
			SpokenFlightMode item = this[position];
			TextView textLabel = view.FindViewById<TextView>(Resource.Id.lblBinding);
			ReportVoiceAlertControl rvaControl = view.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControl);
            // Passing by ref lets the control reach the item's own dictValueStorage field rather
            // than a copy of its value.
            rvaControl.SetDictionary(ref list[position].FlightModeReports.dictValueStorage);
			AirWareSpinner rvaSpinner = rvaControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
			EditText rvaEditText = rvaControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
			textLabel.Text = Utils.GetFlightModeLangValue(list[position].FlightModeDisplayName, Java.Util.Locale.Default.Language);

			rvaControl.SelectedSpinnerChanged += delegate (object sender, KeyValuePair<string, int> e)
			{
				list[position].FlightModeReports.type = (WarningReportTypes)e.Value;
			};

			// The stored report type goes through its enum name to its underlying int, which
			// becomes the control's spinner selection.
			int selectionPositionRva =
				(int)Enum.Parse(typeof(WarningReportTypes), list[position].FlightModeReports.type.ToString());

			rvaControl.SetSelectedSpinner(selectionPositionRva);

			// Every text change stores the whole current text as the report's spoken data.
			rvaEditText.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e)
			{
				list[position].FlightModeReports.data = (e.Text).ToString();
			};

			rvaControl.SetSelectedText(list[position].FlightModeReports.data);

			return view;
		}

    }
}
