/*
 * Builds one list row per switch-change report view model, showing the report text and an on/off
 * switch that enables or disables the arrow and delete icons. A switch change writes ToggleSwitch
 * on the view model and Enable on the SwitchReports entry at the same position. The row and the
 * arrow open the switch-change editor with that position, and delete removes the entry from both
 * lists. Every handler captures the row's position, so both lists must stay in the same order for
 * the right report to be changed.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using Newtonsoft.Json;
using Android.OS;
using Microsoft.AppCenter.Analytics;

namespace AirWare.UI.Views.Adapters
{
    /// <summary>
    /// Rows for switch-change reports; list positions must match AudioEvent.SwitchReports indexes.
    /// </summary>
    public class AudioEventSwitchChangeAdapter : BaseAdapter<Shared.ViewModels.AudioEventsSwitchChangedViewModel>
	{
		private Activity context;
		private List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> list;
		/// <summary>
		/// Reassigned on every GetView, so after a refresh it holds only the last row's layout;
		/// each click handler is attached to its own row's layout when that row is built.
		/// </summary>
		private RelativeLayout rowlayout;
		public AudioEventSwitchChangeAdapter(Activity context, List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> _list)
		{
			this.context = context;
			this.list = _list;
		}

		public override int Count
		{
			get { return list.Count; }
		}

        public override Shared.ViewModels.AudioEventsSwitchChangedViewModel this[int index]
        {
			get { return list[index]; }
		}

        /// <summary>
        /// The item is the boxed position and the id equals the position, so ids change whenever an
        /// earlier row is deleted.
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
			View view = convertView;

			// convertView is never reused: each call inflates a new row, so every handler is
			// attached once to a fresh view.
			view = context.LayoutInflater.Inflate(Resource.Layout.AudioEventSwitchChangeListLayout, parent, false);

			Shared.ViewModels.AudioEventsSwitchChangedViewModel item = this[position];

			TextView textLabel = view.FindViewById<TextView>(Resource.Id.lblReport);
			textLabel.Text = item.ReportText;
			ImageView SetSwitch = view.FindViewById<ImageView>(Resource.Id.imgviewArrow);
			ImageView DeleteRow = view.FindViewById<ImageView>(Resource.Id.imgviewDelete);
			rowlayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);

			Switch displaySwitch = view.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

			// The initial Checked value is set before CheckedChange is attached, so binding a row
			// does not write Enable back into the model report.
			displaySwitch.Checked = item.ToggleSwitch;
			if (displaySwitch.Checked)
			{
				SetSwitch.Enabled = true;
                DeleteRow.Enabled = true;
			}
			else
			{
				SetSwitch.Enabled = false;
                DeleteRow.Enabled = false;
			}

			// Turning the switch on or off updates both the view model and the model report at the
			// same position.
			displaySwitch.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
			{
				if (switchArgs.IsChecked)
				{
					SetSwitch.Enabled = true;
                    DeleteRow.Enabled = true;
					item.ToggleSwitch = true;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.SwitchReports[position] as GenericReport).Enable = true;
				}
				else
				{
					SetSwitch.Enabled = false;
                    DeleteRow.Enabled = false;
					item.ToggleSwitch = false;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.SwitchReports[position] as GenericReport).Enable = false;
				}

			};



			SetSwitch.Click += (sender, args) =>
			{
				Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedSwitchChangeActivity));
				// The row index is passed under the "RptPos" key; it identifies the report only
				// while both lists share the same order.
				intent.PutExtra("RptPos", position);
				context.StartActivity(intent);
			};

			// A row tap opens the editor only when the report is on; the arrow always opens it.
			rowlayout.Click += (sender, args) =>
			{
				if (item.ToggleSwitch)
				{
					Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedSwitchChangeActivity));
					intent.PutExtra("RptPos", position);
					context.StartActivity(intent);
				}

			};

			// The report's session is marked inactive before it is removed from SwitchReports, and
			// the view-model list is trimmed at the same index.
			DeleteRow.Click += (sender, args) =>
			{
				// For example, deleting row 0 of two leaves one entry in each list, and the old
				// row 1 becomes index 0. The refresh rebuilds the rows, so the remaining handlers
				// capture the new index.
				list.RemoveAt(position);
                AudioEvents audioEvent = Globals.GlobalModelCache.getSelectedModel().AudioEvent;
                (audioEvent.SwitchReports[position] as GenericReport).SessionActive = false;
                audioEvent.SwitchReports.RemoveAt(position);
				NotifyDataSetChanged();
			};

			// The delete icon follows the app theme: one drawable for Light and the dark variant
			// otherwise.
			int deleteIcon = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
			DeleteRow.SetImageResource(deleteIcon);

			return view;
		}
	}
}
