/*
 * Builds one list row per stepping-report view model, showing the report text and an on/off switch
 * that enables or disables the arrow and delete icons. A switch change writes ToggleSwitch on the
 * view model and Enable on the model report at the same position. The row and the arrow open the
 * stepping editor with that position, and delete removes the entry from both lists before
 * refreshing. Every handler captures position, so the view-model list and SteppingReports must
 * stay in the same order.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using Android.OS;
using Microsoft.AppCenter.Analytics;

namespace AirWare.UI.Views.Adapters
{
    /// <summary>
    /// Rows for stepping reports; list positions must match AudioEvent.SteppingReports indexes.
    /// </summary>
    public class AudioEventSteppingAdapter : BaseAdapter<Shared.ViewModels.AudioEventsSwitchChangedViewModel>
	{
		private Activity context;
		private List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> list;
		/// <summary>
		/// Reassigned on every GetView, so it only holds the layout of the most recently built row;
		/// each click handler is attached to its own row's layout when that row is built.
		/// </summary>
		private RelativeLayout rowlayout;
		public AudioEventSteppingAdapter(Activity context, List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> _list)
		{
			this.context = context;
			this.list = _list;
		}


        /// <summary>
        /// The item is the boxed position and the id equals the position, so ids shift when a row
        /// above is deleted.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
			return position;
		}

        public override long GetItemId(int position)
        {
			return position;
		}

        public override Shared.ViewModels.AudioEventsSwitchChangedViewModel this[int index]
        {
			get { return list[index]; }
		}

        public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;

			// Each row is inflated fresh, so click and switch handlers attach once per view.
			view = context.LayoutInflater.Inflate(Resource.Layout.AudioEventSteppingListLayout, parent, false);

			Shared.ViewModels.AudioEventsSwitchChangedViewModel item = this[position];
			TextView textLabel = view.FindViewById<TextView>(Resource.Id.lblReport);
			textLabel.Text = item.ReportText;
			int listID = item.Id;
			
			ImageView SetSwitch = view.FindViewById<ImageView>(Resource.Id.imgviewArrow);
			ImageView DeleteRow = view.FindViewById<ImageView>(Resource.Id.imgviewDelete);
			rowlayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);

			Switch displaySwitch = view.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

			// The initial Checked value is set before CheckedChange is attached, so binding a row
			// does not write Enable back into the model.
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

			displaySwitch.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
			{
				if (switchArgs.IsChecked)
				{
					SetSwitch.Enabled = true;
                    DeleteRow.Enabled = true;
					item.ToggleSwitch = true;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[position] as GenericReport).Enable = true;
				}
				else
				{
					SetSwitch.Enabled = false;
                    DeleteRow.Enabled = false;
					item.ToggleSwitch = false;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports[position] as GenericReport).Enable = false;
				}

			};

			// A row tap opens the editor only when the report is on.
			rowlayout.Click += (sender, args) =>
			{
				if (item.ToggleSwitch)
				{
					Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedSteppingActivity));
					// The index is passed under the "RptPos" key and names the right report only
					// while the view-model list and SteppingReports share the same order.
					intent.PutExtra("RptPos", position);
					context.StartActivity(intent);
				}

			};

			// Unlike the row tap, this handler does not check ToggleSwitch.
			SetSwitch.Click += (sender, args) =>
			{
				Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedSteppingActivity));
				intent.PutExtra("RptPos", position);
				context.StartActivity(intent);
			};

			DeleteRow.Click += (sender, args) =>
			{
				// The view list and the model list are removed at the same index so they stay
				// aligned.
				list.RemoveAt(position);
				// For example, deleting row 1 of three leaves two entries in each list, with the
				// old row 2 now at index 1. The refresh rebuilds every row, so its handlers
				// capture the new positions.
				Globals.GlobalModelCache.getSelectedModel().AudioEvent.SteppingReports.RemoveAt(position);
				NotifyDataSetChanged();

			};

			int deleteIcon = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
			DeleteRow.SetImageResource(deleteIcon);

			return view;
		}
		public override int Count
		{
			get { return list.Count; }
		}
	}
}
