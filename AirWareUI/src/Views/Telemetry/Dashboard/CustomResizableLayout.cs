using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls.Telemetry;
using AirWare.UI.Util;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// One page of a telemetry panel group: the panel's columns side by side, each as wide as its
    /// column weight, each cell as tall as its share of the column. Between Resume and Pause the
    /// cells read their telemetry four times a second. A long press starts resizing (dragging moves
    /// the nearest column or cell border) and another ends it; PanelResizing tells which, and the
    /// new sizes are saved with the model when resizing ends.
    /// </summary>
    public abstract class ResizablePanelLayout<DataType> : LinearLayout where DataType : class, ICloneable
    {
        private const int UpdateIntervalMs = 250;
        private const float MinimumShare = 0.1f;

        public event EventHandler<bool> PanelResizing;

        private readonly TelemetryPanel<DataType> _panel;
        private readonly List<LinearLayout> _columns = new List<LinearLayout>();
        private readonly List<TelemetryView> _cells = new List<TelemetryView>();
        private System.Timers.Timer _updateTimer;
        private bool _isResizing;
        // The border being dragged: a column border (after column _dragColumn) or, when _dragRow
        // is not -1, the border after that row in column _dragColumn.
        private int _dragColumn = -1;
        private int _dragRow = -1;

        protected ResizablePanelLayout(Context context, TelemetryPanel<DataType> panel) : base(context)
        {
            _panel = panel;
            Orientation = Orientation.Horizontal;
            LongClickable = true;
            LongClick += (s, e) => SetResizing(!_isResizing);

            for (int col = 0; col < _panel.ColumnCount; col++)
            {
                var column = new LinearLayout(context) { Orientation = Orientation.Vertical };
                for (int row = 0; row < _panel.RowCount; row++)
                {
                    View cell = _panel.CellMap[col, row] == null ? new View(context) : CreateCellView(_panel.CellMap[col, row]);
                    if (cell is TelemetryView telemetryView)
                    {
                        _cells.Add(telemetryView);
                    }
                    column.AddView(cell, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, _panel.ColumnHeightArray[col, row]));
                }
                _columns.Add(column);
                AddView(column, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, _panel.ColumnWeightList[col]));
            }
        }

        /// <summary>
        /// The view that shows one configured cell.
        /// </summary>
        protected abstract View CreateCellView(DataType item);

        public void Resume()
        {
            _updateTimer = new System.Timers.Timer(UpdateIntervalMs);
            _updateTimer.Elapsed += (s, e) => UpdateCells();
            _updateTimer.Start();
        }

        public void Pause()
        {
            _updateTimer?.Stop();
            _updateTimer?.Dispose();
            _updateTimer = null;
            SetResizing(false);
        }

        /// <summary>
        /// Runs on the timer's thread, so the cells are redrawn with PostInvalidate.
        /// </summary>
        private void UpdateCells()
        {
            bool telemetryActive = Globals.ixCp != null && Globals.ixCp.IsRecievingTelemetryData();
            foreach (var cell in _cells)
            {
                if (cell is SmartGauge smartGauge)
                {
                    smartGauge.isTelemetryActive = telemetryActive;
                    smartGauge.ProcessGraph();
                }
                if (cell.ProcessTelemetry() || cell is SmartGauge)
                {
                    cell.PostInvalidate();
                }
            }
        }

        private void SetResizing(bool resizing)
        {
            if (_isResizing == resizing)
            {
                return;
            }
            _isResizing = resizing;
            _dragColumn = -1;
            PanelResizing?.Invoke(this, resizing);
            if (!resizing)
            {
                Utils.HandleUpdateModelFile(Context, Globals.GlobalModelCache.getSelectedModel());
            }
        }

        /// <summary>
        /// While resizing, the panel takes the touches from its cells.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return _isResizing;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            bool handled = base.OnTouchEvent(e);
            if (!_isResizing || Width <= 0 || Height <= 0)
            {
                return handled;
            }

            float x = e.GetX() / Width;
            float y = e.GetY() / Height;
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    PickBorder(x, y);
                    break;
                case MotionEventActions.Move:
                    MoveBorder(x, y);
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    _dragColumn = -1;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Picks the border nearest the touch (x and y as shares of the panel): the nearest column
        /// border, or the nearest cell border in the touched column if that is closer.
        /// </summary>
        private void PickBorder(float x, float y)
        {
            _dragColumn = -1;
            _dragRow = -1;
            float best = float.MaxValue;
            float left = 0;
            int touchedColumn = 0;
            for (int col = 0; col < _panel.ColumnCount; col++)
            {
                float right = left + _panel.ColumnWeightList[col];
                if (x >= left)
                {
                    touchedColumn = col;
                }
                if (col < _panel.ColumnCount - 1 && Math.Abs(x - right) < best)
                {
                    best = Math.Abs(x - right);
                    _dragColumn = col;
                }
                left = right;
            }

            float top = 0;
            for (int row = 0; row < _panel.RowCount - 1; row++)
            {
                top += _panel.ColumnHeightArray[touchedColumn, row];
                if (Math.Abs(y - top) < best)
                {
                    best = Math.Abs(y - top);
                    _dragColumn = touchedColumn;
                    _dragRow = row;
                }
            }
        }

        /// <summary>
        /// Moves the picked border to the touch; the two shares beside it keep their sum, and
        /// neither goes below a tenth of the panel.
        /// </summary>
        private void MoveBorder(float x, float y)
        {
            if (_dragColumn < 0)
            {
                return;
            }

            if (_dragRow < 0)
            {
                float start = _panel.ColumnWeightList.Take(_dragColumn).Sum();
                float pair = _panel.ColumnWeightList[_dragColumn] + _panel.ColumnWeightList[_dragColumn + 1];
                float first = Math.Min(Math.Max(x - start, MinimumShare), pair - MinimumShare);
                _panel.ColumnWeightList[_dragColumn] = first;
                _panel.ColumnWeightList[_dragColumn + 1] = pair - first;
                ((LinearLayout.LayoutParams)_columns[_dragColumn].LayoutParameters).Weight = first;
                ((LinearLayout.LayoutParams)_columns[_dragColumn + 1].LayoutParameters).Weight = pair - first;
            }
            else
            {
                float start = 0;
                for (int row = 0; row < _dragRow; row++)
                {
                    start += _panel.ColumnHeightArray[_dragColumn, row];
                }
                float pair = _panel.ColumnHeightArray[_dragColumn, _dragRow] + _panel.ColumnHeightArray[_dragColumn, _dragRow + 1];
                float first = Math.Min(Math.Max(y - start, MinimumShare), pair - MinimumShare);
                _panel.ColumnHeightArray[_dragColumn, _dragRow] = first;
                _panel.ColumnHeightArray[_dragColumn, _dragRow + 1] = pair - first;
                var column = _columns[_dragColumn];
                ((LinearLayout.LayoutParams)column.GetChildAt(_dragRow).LayoutParameters).Weight = first;
                ((LinearLayout.LayoutParams)column.GetChildAt(_dragRow + 1).LayoutParameters).Weight = pair - first;
            }
            RequestLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _updateTimer?.Dispose();
                _updateTimer = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A gauge panel page (panel numbers count from 1): each cell is the gauge its model names.
    /// </summary>
    public class CustomResizableLayout : ResizablePanelLayout<SensorGaugeModel>
    {
        private static readonly Dictionary<GaugeType, Type> GaugeTypes = new Dictionary<GaugeType, Type>()
        {
            { GaugeType.GaugeQuarterSweep, typeof(SweepGauge) },
            { GaugeType.GaugeQuarterUpSweep, typeof(UpsweepGauge) },
            { GaugeType.GaugeFullBar, typeof(BarGauge) },
            { GaugeType.GaugeQuarterRadial, typeof(QuarterRadialGauge) },
            { GaugeType.GaugeFullRadial, typeof(FullRadialGauge) },
            { GaugeType.GaugeSmart, typeof(SmartGauge) }
        };

        public CustomResizableLayout(Context context, int panelNumber)
            : base(context, Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.GaugePanel.Panels[panelNumber - 1])
        {
        }

        /// <summary>
        /// A gauge type with no gauge view leaves its cell empty.
        /// </summary>
        protected override View CreateCellView(SensorGaugeModel item)
        {
            if (!GaugeTypes.TryGetValue(item.Gauge, out var type))
            {
                return new View(Context);
            }
            var gauge = (Gauge)Activator.CreateInstance(type, new object[] { Context, item, false });
            gauge.SetStyle(item.OverlayStyle);
            return gauge;
        }
    }

    /// <summary>
    /// A telemetry dashboard page (panel numbers count from 1): each cell shows its sensor's
    /// value as text.
    /// </summary>
    public class CustomDashboardResizableLayout : ResizablePanelLayout<SensorConfigurationModel>
    {
        public CustomDashboardResizableLayout(Context context, int panelNumber)
            : base(context, Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.TelemetryDashboard.Panels[panelNumber - 1])
        {
        }

        protected override View CreateCellView(SensorConfigurationModel item)
        {
            return new TelemetryTextView(Context, item);
        }
    }
}
