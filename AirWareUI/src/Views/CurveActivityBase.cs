using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Model;
using Shared;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Base of the screens that edit the curves of one model record (throttle curve, acro pitch
    /// curve, gyro curve, curve mix). The spinner picks the curve; one slider per curve point sets
    /// its Y value in percent of the full range, and the expo switch turns smoothing on. Every
    /// change is written back at once through WriteViewModel.
    /// </summary>
    public abstract class CurveActivityBase : AirWareActivity
    {
        private SevenPointCurveGraph _curveGraph;
        private AirWareSpinner _curveSpinner;
        private Switch _expoSwitch;
        private SingleSettingRowSeekBar[] _seekBars;
        private LinearLayout[] _rows;
        private IDisposable[] _seekBarSubscriptions;
        private ICurve[] _curves;
        private bool _updateInProgress;

        /// <summary>
        /// Maps the curve's Y units to slider percent: -2047 gives 0, 0 gives 50, 2047 gives 100.
        /// </summary>
        private readonly ScaleMap _yToPercentScaleMap = new ScaleMap { ToMin = 0, ToMax = 100, FromMin = -2047, FromMax = 2047 };

        protected virtual int LayoutResource => Resource.Layout.CurveActivity;

        protected abstract string GetTitle();

        /// <summary>
        /// Reads the record from the cache and returns its curves.
        /// </summary>
        protected abstract ICurve[] LoadViewModel();

        protected abstract void WriteViewModel();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(LayoutResource);
            FindViewById<HeaderBarControl>(Resource.Id.headerBar).Title = GetTitle();
            _curveGraph = FindViewById<SevenPointCurveGraph>(Resource.Id.throttleCurveGraph);
            _curveGraph.MinYPercentValue = 0;
            _curveGraph.MaxYPercentValue = 100;
            _curveGraph.MinXPercentValue = 0;
            _curveGraph.MaxXPercentValue = 100;
            _curveSpinner = FindViewById<AirWareSpinner>(Resource.Id.curveAirWareSpinner);
            _expoSwitch = FindViewById<Switch>(Resource.Id.expoEnabledSwitch);
            _seekBars = new[]
            {
                Resource.Id.throttleCurveSeekBar1, Resource.Id.throttleCurveSeekBar2, Resource.Id.throttleCurveSeekBar3,
                Resource.Id.throttleCurveSeekBar4, Resource.Id.throttleCurveSeekBar5, Resource.Id.throttleCurveSeekBar6,
                Resource.Id.throttleCurveSeekBar7
            }.Select(FindViewById<SingleSettingRowSeekBar>).ToArray();
            _rows = new[]
            {
                Resource.Id.Row1, Resource.Id.Row2, Resource.Id.Row3, Resource.Id.Row4,
                Resource.Id.Row5, Resource.Id.Row6, Resource.Id.Row7
            }.Select(FindViewById<LinearLayout>).ToArray();

            _curves = LoadViewModel();
            var options = new Dictionary<string, int>();
            for (int i = 0; i < _curves.Length; i++)
            {
                options.Add((i + 1).ToString(), i);
            }
            _curveSpinner.SetOptions(options, false);
            ShowCurve();

            _curveSpinner.ItemSelected += (sender, args) => ShowCurve();
            _expoSwitch.CheckedChange += (sender, args) =>
            {
                if (_updateInProgress) return;
                _curves[ActiveCurve].SplineActive = args.IsChecked;
                CurveChanged();
            };
            _seekBarSubscriptions = _seekBars.Select(seekBar => seekBar.FirstValueContinuousObservable.Subscribe(_ => HandleSeekBarChange())).ToArray();
        }

        protected int ActiveCurve => _curveSpinner.SelectedItem.Value;

        /// <summary>
        /// Fills the controls from the selected curve; only the rows of its points are shown.
        /// </summary>
        protected void ShowCurve()
        {
            _updateInProgress = true;
            var curve = _curves[ActiveCurve];
            _expoSwitch.Checked = curve.SplineActive;
            for (int i = 0; i < _rows.Length; i++)
            {
                _rows[i].Visibility = i < curve.Points ? ViewStates.Visible : ViewStates.Gone;
                if (i < curve.Points)
                {
                    _seekBars[i].FirstValue = _yToPercentScaleMap.Transform(curve.YValues[i]);
                }
            }
            _curveGraph.SetCurve(curve.ToSupportCurve());
            _updateInProgress = false;
        }

        private void HandleSeekBarChange()
        {
            if (_updateInProgress) return;
            var curve = _curves[ActiveCurve];
            for (int i = 0; i < curve.Points; i++)
            {
                curve.YValues[i] = _yToPercentScaleMap.InvTransform(_seekBars[i].FirstValue);
            }
            CurveChanged();
        }

        private void CurveChanged()
        {
            _curveGraph.SetCurve(_curves[ActiveCurve].ToSupportCurve());
            WriteViewModel();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_seekBarSubscriptions != null)
            {
                foreach (var subscription in _seekBarSubscriptions)
                {
                    subscription.Dispose();
                }
            }
        }
    }
}
