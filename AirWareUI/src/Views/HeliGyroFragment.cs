/*
 * Fragment that edits a governor or gyro record for its host activity. The host fills it through
 * ApplyViewModelForGovernor and then listens to its events. User edits raise
 * SelectedSwitchChanged, ValueChanged for one position, and SelectedChannelChanged followed by
 * RefreshServoMonitor. Of the five position rows, only as many as the selected switch has
 * positions are shown. A flag suppresses every event while the controls are filled from the
 * record, so a load is never reported back as an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Editor of a helicopter gyro or governor record (IGovGyro), hosted by its activity: the
    /// switch, one value in percent per switch position, and the output channel. It only reports
    /// the edits; the activity writes them into the record.
    /// </summary>
    class HeliGyroFragment : AirWareFragment
    {
        /// <summary>
        /// Matches the five seekbars and five rows looked up by id.
        /// </summary>
        private const int NumPositions = 5;
        private SwitchSelectorControl _switchSelector;
        private SingleSettingRowSeekBar[] _positionSeekBars;
        private LinearLayout[] _rows;
        private AirWareSpinner _channelSpinner;
        private IDisposable[] _seekBarSubscriptions;
        private bool _isUIUpdating;

        public event EventHandler<DEVID> SelectedSwitchChanged;
        public event EventHandler<GyroValueChangeEventArgs> ValueChanged;
        public event EventHandler RefreshServoMonitor;
        public event EventHandler<int> SelectedChannelChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.HeliGyroFragment, null);
            _switchSelector = view.FindViewById<SwitchSelectorControl>(Resource.Id.heliGyroSwitchSelector);
            _channelSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.heliGyroChannelSpinner);
            // The seekbar and row arrays are in the same order, so index i is switch position i in
            // both.
            _positionSeekBars = new[]
            {
                Resource.Id.Position0Setting, Resource.Id.Position1Setting, Resource.Id.Position2Setting,
                Resource.Id.Position3Setting, Resource.Id.Position4Setting
            }.Select(view.FindViewById<SingleSettingRowSeekBar>).ToArray();
            _rows = new[] { Resource.Id.Row0, Resource.Id.Row1, Resource.Id.Row2, Resource.Id.Row3, Resource.Id.Row4 }
                .Select(view.FindViewById<LinearLayout>).ToArray();
            // Filled once when the view is made, from the servo names at that moment.
            _channelSpinner.SetOptions(GetChannelOptions(), false);

            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // Rows follow the switch even during a load; only the event is suppressed.
                UpdateVisibleRows();
                if (!_isUIUpdating) SelectedSwitchChanged?.Invoke(this, _switchSelector.SelectedSwitch);
            };
            _seekBarSubscriptions = new IDisposable[NumPositions];
            for (int i = 0; i < NumPositions; i++)
            {
                // Copied so each subscription keeps its own position, since the for-loop variable
                // is shared across iterations.
                int position = i;
                // Each position's value runs from 0 to 100 percent.
                _positionSeekBars[i].SetFirstRange(0, 100);
                _seekBarSubscriptions[i] = _positionSeekBars[i].FirstValueContinuousObservable.Subscribe(value =>
                {
                    if (!_isUIUpdating) ValueChanged?.Invoke(this, new GyroValueChangeEventArgs((short)value, position));
                });
            }
            _channelSpinner.ItemSelected += (sender, args) =>
            {
                if (_isUIUpdating) return;
                SelectedChannelChanged?.Invoke(this, args.Value);
                // A channel change also asks the host to refresh the servo monitor.
                RefreshServoMonitor?.Invoke(this, EventArgs.Empty);
            };
            UpdateBkgColorForTheme(view, Resource.Id.HeliGyroFragRootLayout);
            return view;
        }

        /// <summary>
        /// The outputs are channel 5 and up, by their short channel names; the first is "off".
        /// </summary>
        private Dictionary<string, int> GetChannelOptions()
        {
            // The off entry maps to NO_OUTPUT, so an unassigned output still has a selectable
            // option.
            var options = new Dictionary<string, int> { { ChannelNameUtils.GetShortNameById(Resources, ChName.CH_OFF), (int)DEVID.NO_OUTPUT } };
            // Index 4 is the fifth channel; the loop stops at the lesser of the supported count
            // and 20, e.g. indexes 4 to 11 with 12 channels.
            for (int i = 4; i < Math.Min(Globals.Features.MaxChannelsSupported, 20); i++)
            {
                var name = ChannelNameUtils.GetShortName(Resources, Globals.CPCache.GetServo((uint)i));
                // Since the name is the dictionary key, empty names and repeated names are
                // skipped; the first servo with a given name wins.
                if (!string.IsNullOrEmpty(name) && !options.ContainsKey(name))
                    options.Add(name, (int)GuiMixTable.MixTable[i + 1].OutputId);
            }
            return options;
        }

        /// <summary>
        /// Fills the controls from the record. Returns true when the switch selector replaced the
        /// stored switch or the stored output is not offered, both corrected in the record, so the
        /// caller saves it.
        /// </summary>
        public bool ApplyViewModelForGovernor(IGovGyro viewModel)
        {
            _isUIUpdating = true;
            bool modified = false;
            // The selector may settle on a different switch than the one asked for; that switch is
            // written into the record.
            var selectedSwitch = _switchSelector.SetSelectedSwitch(viewModel.ConditionId);
            if (selectedSwitch != viewModel.ConditionId)
            {
                viewModel.ConditionId = selectedSwitch;
                modified = true;
            }
            for (int i = 0; i < NumPositions; i++)
            {
                _positionSeekBars[i].FirstValue = viewModel.Fpct[i];
            }
            if (!_channelSpinner.ContainsValue((int)viewModel.OutChan))
            {
                // An output missing from the options falls back to off.
                viewModel.OutChan = DEVID.NO_OUTPUT;
                modified = true;
            }
            _channelSpinner.SetSelectedItem((int)viewModel.OutChan, false);
            UpdateVisibleRows();
            _isUIUpdating = false;
            return modified;
        }

        private void UpdateVisibleRows()
        {
            // E.g. a switch with 3 positions shows rows 0 to 2 and hides rows 3 and 4.
            var positions = SwitchSelectorData.GetSwitchPositions(_switchSelector.SelectedSwitch);
            for (int i = 0; i < NumPositions; i++)
            {
                // A switch with one position (or none) still shows the first row.
                _rows[i].Visibility = i < Math.Max(1, positions) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The null checks cover OnDestroy running when OnCreateView never did.
            _switchSelector?.UnsubscribeSwitchEvent();
            if (_seekBarSubscriptions != null)
            {
                foreach (var subscription in _seekBarSubscriptions)
                    subscription?.Dispose();
            }
        }
    }
}
