/*
 * Supplies one ChannelNamesControl per channel row: one for each of the model's monitor channels,
 * plus eight more when EnableXPlusAccess is 1. Controls are created lazily in GetView, cached in a
 * fixed array by position and returned again on later calls, so convertView is never used. The
 * host forwards lifecycle calls through Pause, Resume and Destroy, which reach only the controls
 * already created. The constructor calls Resume, so the adapter starts active.
 */
using System;
using AirWare.UI.Controls;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Adapters
{
    class ChannelNamesAdapter : Android.Widget.BaseAdapter
    {
        private readonly Android.Content.Context _context;
        private readonly int _monitorChannelCount;
        /// <summary>
        /// Sized once in the constructor; each entry stays null until its row is first shown.
        /// </summary>
        private ChannelNamesControl[] _controls;

        public override int Count => _controls.Length;
        public bool IsActive { get; protected set; }

        public ChannelNamesAdapter(Android.Content.Context context)
        {
            _context = context;

            var model = Globals.GlobalModelCache.getSelectedModel();
            // The model's value must fit in a 16-bit signed integer.
            _monitorChannelCount = Convert.ToInt16(model.MonitorChannelCount);


            var count = _monitorChannelCount;
            if (model.EnableXPlusAccess == 1)
                count += 8;
            
            _controls = new ChannelNamesControl[count];
            Resume();
        }

        /// <summary>
        /// While paused, the adapter reports that not all items are enabled.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return IsActive;
        }


        public void Destroy()
        {
            foreach (var control in _controls)
            {
                // The null check skips positions whose control was never built.
                control?.Destroy();
            }
        }

        public void Pause()
        {
            IsActive = false;
            foreach (var control in _controls)
            {
                control?.Pause();
            }
        }

        public void Resume()
        {
            IsActive = true;
            foreach (var control in _controls)
            {
                control?.Resume();
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView,
            Android.Views.ViewGroup parent)
        {
            // Unlike ChannelViewAdapter, this adapter does not call Resume on a newly built
            // control.
            if (_controls[position] == null)
            {
                var control = new ChannelNamesControl(_context, GetChannelNumberFromPosition(position));
                _controls[position] = control;
            }

            return _controls[position];
        }

        /// <summary>
        /// Positions below the monitor count map straight to their channel number, and the extra
        /// eight rows map past them. Example with 6 monitor channels: position 6 gives 6 - 6 + 13 -
        /// 1 = 12, and position 13 gives 19.
        /// </summary>
        protected virtual int GetChannelNumberFromPosition(int position)
        {
            if (position < _monitorChannelCount)
                return position;

            var number = position - _monitorChannelCount;
            number += 13;
            number--; //zero base the channel number
            return number;
        }
    }
}
