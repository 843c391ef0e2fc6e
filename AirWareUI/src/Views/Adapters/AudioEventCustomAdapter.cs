/*
 * Shows the selected model's custom audio reports as list rows, each with a label, an enable
 * switch, an edit arrow and a delete icon. The adapter's list and the model's
 * AudioEvent.CustomReports share the same order, so the switch, edit and delete handlers use the
 * bound position as the index into both. Editing opens AudioEventSelectedCustomActivity with the
 * report index as the "RptPos" extra, and deleting removes the entry from both lists before the
 * list refreshes.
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
    class AudioEventCustomAdapter : BaseAdapter<Shared.ViewModels.AudioEventsSwitchChangedViewModel>
	{
		private Activity context;
		private List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> list;
		private RelativeLayout rowlayout;
		public AudioEventCustomAdapter(Activity context, List<Shared.ViewModels.AudioEventsSwitchChangedViewModel> _list)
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

			// Each call inflates a fresh view, so the handlers below belong to this view alone and
			// capture this row's position.
			view = context.LayoutInflater.Inflate(Resource.Layout.AudioEventCustomReportListLayout, parent, false);

			Shared.ViewModels.AudioEventsSwitchChangedViewModel item = this[position];
			TextView textLabel = view.FindViewById<TextView>(Resource.Id.lblReport);
			textLabel.Text = item.ReportText;
			ImageView SetSwitch = view.FindViewById<ImageView>(Resource.Id.imgviewArrow);
			rowlayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);
			ImageView DeleteRow = view.FindViewById<ImageView>(Resource.Id.imgviewDelete);

			Switch displaySwitch = view.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);

			// Checked is set before CheckedChange is subscribed, so binding the row does not write
			// to the model; while the switch is off, the arrow and delete icon are disabled.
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

			// Keeps the view model's ToggleSwitch and the model report's Enable flag in step with
			// the switch, and enables the arrow and delete icon only while it is on.
			displaySwitch.CheckedChange += delegate (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs)
			{
				if (switchArgs.IsChecked)
				{
					SetSwitch.Enabled = true;
                    DeleteRow.Enabled = true;
					item.ToggleSwitch = true;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.CustomReports[position] as GenericReport).Enable = true;
				}
				else
				{
					SetSwitch.Enabled = false;
                    DeleteRow.Enabled = false;
					item.ToggleSwitch = false;
					(Globals.GlobalModelCache.getSelectedModel().AudioEvent.CustomReports[position] as GenericReport).Enable = false;
				}

			};


			SetSwitch.Click += (sender, args) =>
			{
				Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedCustomActivity));
				intent.PutExtra("RptPos", position);
				context.StartActivity(intent);
			};

			// Tapping the row body opens the editor only while the report is enabled.
			rowlayout.Click += (sender, args) =>
			{
				if (item.ToggleSwitch)
				{
					Intent intent = new Intent(context, typeof(AirWare.UI.Views.Audio_Events.AudioEventSelectedCustomActivity));
					intent.PutExtra("RptPos", position);
					context.StartActivity(intent);
				}

			};

			// A report's RepeatEvent, when present, is disposed before the report leaves
			// CustomReports; the refresh then rebinds the rows, so later positions shift down by
			// one.
			DeleteRow.Click += (sender, args) =>
			{
				list.RemoveAt(position);

				AudioEvents audioEvent = Globals.GlobalModelCache.getSelectedModel().AudioEvent;
                if (audioEvent.CustomReports[position].RepeatEvent != null)
                {
					audioEvent.CustomReports[position].RepeatEvent.Dispose();
				}
				audioEvent.CustomReports.RemoveAt(position);

				NotifyDataSetChanged();

			};

			int deleteIcon = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
			DeleteRow.SetImageResource(deleteIcon);

			return view;
		}

    }

}
