/*
 * Shows one preview of each available gauge style so the user can pick one for a single cell of a
 * gauge panel. The cell is found from the intent indices, the preview size is worked out from the
 * screen width, and the previews are queued and laid out in centered rows of at most three.
 * Tapping a preview writes its type into the cell and closes the screen. Every preview gauge is
 * kept in a list so that OnDestroy can dispose it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls.Telemetry;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class GaugeSelectionActivity : AirWareActivity
    {
        public const string INTENT_PANEL_INDEX = "PanelIndex";
        public const string INTENT_ROW_INDEX = "RowIndex";
        public const string INTENT_COL_INDEX = "ColumnIndex";

        private Dictionary<GaugeType, System.Type> _typeToTypeMapping;

        /// <summary>
        /// _margin comes from the StandardMargin dimension, and _gaugeDimension is the side of each
        /// square preview holder.
        /// </summary>
        private int _screenWidth;
        private int _margin;
        private int _gaugeDimension;

        private SensorGaugeModel _gaugeModel;

        private List<Gauge> _gauges;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            _gauges = new List<Gauge>();

            int panelIndex = Intent.GetIntExtra(INTENT_PANEL_INDEX, -1);
            int rowIndex = Intent.GetIntExtra(INTENT_ROW_INDEX, -1);
            int columnIndex = Intent.GetIntExtra(INTENT_COL_INDEX, -1);

            if ((panelIndex == -1) || (rowIndex == -1) || (columnIndex == -1))
            {
                SollazaLogger.WriteLine(string.Format("Gauge selection - invalid intent value {0} {1} {2}", panelIndex, rowIndex, columnIndex));
                // Finish does not stop this method, so return right after it.
                Finish();
                return;
            }

            TelemetryPanelGroup<SensorGaugeModel> gaugePanelGroup = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.GaugePanel;
            if (panelIndex >= gaugePanelGroup.Panels.Count)
            {
                SollazaLogger.WriteLine(string.Format("Gauge selection - Panel index ({0}) greater than panel count ({1})", panelIndex, gaugePanelGroup.Panels.Count));
                Finish();
                return;
            }

            _gaugeModel = gaugePanelGroup.Panels[panelIndex].CellMap[columnIndex, rowIndex];

            _typeToTypeMapping = new Dictionary<GaugeType, System.Type>()
            {
                { GaugeType.GaugeQuarterSweep, typeof(SweepGauge) },
                { GaugeType.GaugeQuarterUpSweep, typeof(UpsweepGauge) },
                { GaugeType.GaugeFullBar, typeof(BarGauge) },
                { GaugeType.GaugeQuarterRadial, typeof(QuarterRadialGauge) },
                { GaugeType.GaugeFullRadial, typeof(FullRadialGauge) },
            };

            // The smart gauge is offered only when the feature flag allows it.
            if (Globals.Features.SmartGaugeSupported)
            {
                _typeToTypeMapping.Add(GaugeType.GaugeSmart, typeof(SmartGauge));
            }

            SetContentView(Resource.Layout.GaugeSelectionActivity);

            // Compute gauge dimension
            _margin = (int)Resources.GetDimension(Resource.Dimension.StandardMargin);
            _screenWidth = GetWidth();

            // Example: a width of 800 with a margin of 16 gives 800 − 96 = 704, then 704 / 3 =
            // 234, and with a density of 2.0 a holder size of 468.
            int availableWidthDips = _screenWidth - 6 * _margin; // 3 items, 3 gaps (2 external, 1 internal)
            int itemWidthInDips = availableWidthDips / 3;

            _gaugeDimension = (int)(itemWidthInDips * Resources.DisplayMetrics.Density);

            LinearLayout rowContainer = FindViewById<LinearLayout>(Resource.Id.rowContainer);

            // Add gauges
            Queue<View> gaugeViews = new Queue<View>();
            // The previews are queued in the dictionary's enumeration order, which sets their
            // order on screen.
            foreach (GaugeType type in _typeToTypeMapping.Keys)
            {
                gaugeViews.Enqueue(MakeGaugeView(type));
            }

            while (gaugeViews.Count > 0)
            {
                // Rows take three previews until fewer remain. Six types make two full rows; five
                // make a row of three and a centered row of two.
                int itemsInRow = gaugeViews.Count >= 3 ? 3 : gaugeViews.Count;
                LinearLayout rowLayout = new LinearLayout(this);
                LinearLayout.LayoutParams rowParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                rowLayout.Orientation = Orientation.Horizontal;
                rowLayout.SetGravity(GravityFlags.CenterHorizontal);

                for (int i = 0; i < itemsInRow; i++)
                {
                    rowLayout.AddView(gaugeViews.Dequeue());
                }

                rowContainer.AddView(rowLayout);
            }
        }

        protected override void OnDestroy()
        {
            // _gauges stays null if OnCreate returned before creating it.
            if (_gauges != null)
            {
                foreach (Gauge gauge in _gauges)
                {
                    if (gauge != null)
                    {
                        gauge.Dispose();
                    }
                }
            }
            base.OnDestroy();
        }

        private int GetWidth()
        {
            var displayMetrics = Resources.DisplayMetrics;
            // Width in density-independent pixels: the pixel width divided by the density,
            // truncated to an integer.
            int dpWidth = (int)(displayMetrics.WidthPixels / displayMetrics.Density);
            int dpHeight = (int)(displayMetrics.HeightPixels / displayMetrics.Density);

            return dpWidth;
        }

        private View MakeGaugeView(GaugeType which)
        {
            System.Type gaugeType = _typeToTypeMapping[which];
            // Preview gauges get only the activity as a constructor argument, unlike the
            // configuration preview, which also receives the cell model.
            Gauge gauge = (Gauge) System.Activator.CreateInstance(gaugeType, this);

            LinearLayout gaugeLayout = new LinearLayout(this);


            LinearLayout.LayoutParams gaugeLayoutParams = new LinearLayout.LayoutParams(_gaugeDimension, _gaugeDimension);
            // The left and right margins on three holders are the six margins subtracted from the
            // width above.
            gaugeLayoutParams.SetMargins(_margin, _margin, _margin, _margin);

            gaugeLayout.LayoutParameters = gaugeLayoutParams;
            gaugeLayout.SetBackgroundResource(Resource.Drawable.border_box_black_unfilled);
            gaugeLayout.AddView(gauge);

            gaugeLayout.Click += (s, e) =>
            {
                // Stores the captured type in the cell. The configuration screen rebuilds its
                // preview from this value when it resumes.
                _gaugeModel.Gauge = which;
                Finish();
            };

            _gauges.Add(gauge);

            return gaugeLayout;
        }
    }
}
