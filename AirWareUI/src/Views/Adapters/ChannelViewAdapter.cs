/*
 * Generic form of the channel list adapter: a factory delegate builds the control of type T for
 * each channel number. Each control is cached by position, so GetView returns the same view for a
 * row every time. The row count is fixed at construction: the model's monitor channel count, plus
 * eight when EnableXPlusAccess is 1. Pause, Resume and Destroy fan out to the controls built so
 * far. IsActive starts false because the constructor does not call Resume.
 */
using System;
using AirWare.UI.Controls;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Adapters
{
    class ChannelViewAdapter<T> : Android.Widget.BaseAdapter where T : ControlWithChannelMonitor
    {
        private readonly Android.Content.Context _context;
        private readonly int _monitorChannelCount;
        private T[] _controls;
        /// <summary>
        /// Called with the context and a zero-based channel number. The result must be an Android
        /// View, since GetView casts it to one.
        /// </summary>
        private readonly Func<Android.Content.Context, int, T> _controlConstructor;

        public override int Count => _controls.Length;
        public bool IsActive { get; protected set; }

        public ChannelViewAdapter(Android.Content.Context context, Func<Android.Content.Context, int, T> createChannelControl)
        {
            _context = context;
            _controlConstructor = createChannelControl;

            var model = Globals.GlobalModelCache.getSelectedModel();
            _monitorChannelCount = Convert.ToInt16(model.MonitorChannelCount);


            var count = _monitorChannelCount;
            if (model.EnableXPlusAccess == 1)
                count += 8;
            
            // All slots start null and are filled when their row is first displayed.
            _controls = new T[count];
        }

        public override bool AreAllItemsEnabled()
        {
            // Reports false until Resume has been called, and again after Pause.
            return IsActive;
        }

        public void Destroy()
        {
            foreach (var control in _controls)
            {
                (control as ControlWithChannelMonitor)?.Destroy();
            }
        }

        public void Pause()
        {
            IsActive = false;
            foreach (var control in _controls)
            {
                (control as ControlWithChannelMonitor)?.Pause();
            }
        }

        public void Resume()
        {
            IsActive = true;
            foreach (var control in _controls)
            {
                (control as ControlWithChannelMonitor)?.Resume();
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

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            if (_controls[position] == null)
            {
                var control = _controlConstructor(_context, GetChannelNumberFromPosition(position));
                (control as ControlWithChannelMonitor)?.Resume();
                _controls[position] = control;
            }

            return (Android.Views.View)_controls[position];
        }

        /// <summary>
        /// Example with 8 monitor channels: positions 0 to 7 return 0 to 7, and position 8 returns
        /// 8 - 8 + 13 - 1 = 12, so the eight extra rows cover 12 to 19. Subclasses can override
        /// this mapping.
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
