/*
 * Shows the minimum and maximum recorded for eight telemetry quantities, one row each: voltage,
 * RPM, temperature, altitude, speed, current, BEC temperature and BEC voltage. OnCreate reads the
 * unit labels once, and OnCreateView binds the row views by resource id and clears them. UpdateUI
 * posts a fill of all rows from TelemetryHandler's oMinMax to the application's synchronization
 * context. It runs on resume, when the menu becomes visible, and on MinMaxPropertyChanged, where
 * isInEvent keeps a single post pending at a time. RefreshChanged clears the value texts.
 */
using Android.OS;
using Android.Views;
using Shared;
using System;
using System.ComponentModel;
using AirWare.UI.Util;
using Shared.StorageModels.Telemetry.Configuration;
using Android.App;
using Android.Widget;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class TelemetryMinMax : TelemetryBaseFragment
    {
        /// <summary>
        /// Sizes the three view arrays. Each resource id array below must list at least this many
        /// ids, because FindControls indexes all of them up to this count.
        /// </summary>
        private static int _rowCount = 8;

        private readonly TextView[] _labels = new TextView[_rowCount];
        private readonly TextView[] _minValues = new TextView[_rowCount];
        private readonly TextView[] _maxValues = new TextView[_rowCount];
        LinearLayout _BECTempLayout;
        LinearLayout _BECVoltsLayout;

        /// <summary>
        /// Row i of the layout uses Label(i+1), minLabel(i+1) and maxLabel(i+1). UpdateUI fixes
        /// what each row means by its index, from 0 for voltage to 7 for BEC voltage.
        /// </summary>
        private readonly int[] _labelResourceIds = new[]
        {
            Resource.Id.Label1, Resource.Id.Label2, Resource.Id.Label3, Resource.Id.Label4, Resource.Id.Label5,
            Resource.Id.Label6, Resource.Id.Label7, Resource.Id.Label8
        };

        private readonly int[] _minValueResourceIds = new[]
        {
            Resource.Id.minLabel1, Resource.Id.minLabel2, Resource.Id.minLabel3, Resource.Id.minLabel4,
            Resource.Id.minLabel5, Resource.Id.minLabel6, Resource.Id.minLabel7, Resource.Id.minLabel8
        };

        private readonly int[] _maxValueResourceIds = new[]
        {
            Resource.Id.maxLabel1, Resource.Id.maxLabel2, Resource.Id.maxLabel3, Resource.Id.maxLabel4,
            Resource.Id.maxLabel5, Resource.Id.maxLabel6, Resource.Id.maxLabel7, Resource.Id.maxLabel8
        };

        private string _tempLabel = string.Empty;
        private string _velocityLabel = string.Empty;
        private string _distanceLabel = string.Empty;
        private string _ampLabel = string.Empty;
        private string _voltLabel = string.Empty;

        private Shared.StorageModels.Telemetry.Configuration.TelemetryConfiguration _telemetryConfiguration;

        /// <summary>
        /// Unit labels are fetched only here, so a unit change takes effect only when the fragment
        /// is created again.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _telemetryConfiguration = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;

            _tempLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Temp);
            _velocityLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.KmH);
            _distanceLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Meters);
            _ampLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Amps);
            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volts);
        }

        #region SetMenuVisibility()

        /// <summary>
        /// On becoming visible, UpdateUI runs first; then each handler is removed before it is
        /// added, so repeated calls leave one subscription each. Hiding detaches only
        /// MinMaxPropertyChanged; RefreshChanged stays attached until OnDestroy.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // If hiding menu, lostfocus
            if (!menuVisible)
            {
                TelemetryHandler.GetInstance().MinMaxPropertyChanged -= TelemetryMinMax_MinMaxPropertyChanged;
            }
            else
            {
                UpdateUI();

                TelemetryHandler.GetInstance().MinMaxPropertyChanged -= TelemetryMinMax_MinMaxPropertyChanged;
                TelemetryHandler.GetInstance().MinMaxPropertyChanged += TelemetryMinMax_MinMaxPropertyChanged;

                TelemetryHandler.GetInstance().RefreshChanged -= TelemetryMinMax_RefreshChanged;
                TelemetryHandler.GetInstance().RefreshChanged += TelemetryMinMax_RefreshChanged;
            }
        }

        #endregion SetMenuVisibility()

        /// <summary>
        /// Clears only the min and max texts; the row labels and the BEC row visibility stay as
        /// they are.
        /// </summary>
        private void TelemetryMinMax_RefreshChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing)
                return;

            ClearLabels();
        }

        public override void OnResume()
        {
            base.OnResume();
            UpdateUI();
        }

        /// <summary>
        /// isInEvent stays true until the posted UpdateUI block starts, so events arriving before
        /// then are dropped. The block reads oMinMax when it runs, so it still shows the latest
        /// values.
        /// </summary>
        private void TelemetryMinMax_MinMaxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing)
                return;

            if (isInEvent)
                return;

            isInEvent = true;
            UpdateUI();
        }

        /// <summary>
        /// The lookup of oMinMax and every view write happen inside the posted lambda, so callers
        /// on any thread can invoke this. If oMinMax is null, nothing changes. Each row shows its
        /// min and max with a unit label: VoltageMin 7.4 gives "7.4 " followed by the volt label,
        /// or "--- " plus the label when no value was found.
        /// </summary>
        private void UpdateUI()
        {
            Application.SynchronizationContext.Post(_ =>
             {
                 // Cleared before the work, so an event arriving during this update schedules a
                 // fresh one.
                 isInEvent = false;

                 // Any exception in the block is caught and discarded. Rows written before it keep
                 // their new text, and later rows keep their old text.
                 try
                 {
                     var oMinMax = TelemetryHandler.GetInstance().oMinMax;

                     if (oMinMax != null)
                     {
                         // Volt
                         if (oMinMax.VoltageFound)
                         {
                             _minValues[0].Text = String.Format("{0} {1}", oMinMax.VoltageMin, _voltLabel);
                             _maxValues[0].Text = String.Format("{0} {1}", oMinMax.VoltageMax, _voltLabel);
                         }
                         else
                         {
                             _minValues[0].Text = "--- " + _voltLabel;
                             _maxValues[0].Text = "--- " + _voltLabel;
                         }

                         // RPM
                         if (oMinMax.RpmFound)
                         {
                             // An RPM of -1 is shown as "---": RpmMin -1 with RpmMax 5200 gives
                             // "---" and "5200". The RPM row has no unit label.
                             _minValues[1].Text = oMinMax.RpmMin != -1 ? oMinMax.RpmMin.ToString() : "---";
                             _maxValues[1].Text = oMinMax.RpmMax != -1 ? oMinMax.RpmMax.ToString() : "---";
                         }
                         else
                         {
                             _minValues[1].Text = "---";
                             _maxValues[1].Text = "---";
                         }

                         // Temp
                         if (oMinMax.TemperatureFound)
                         {
                             _minValues[2].Text = String.Format("{0} {1}", oMinMax.TemperatureMin, _tempLabel);
                             _maxValues[2].Text = String.Format("{0} {1}", oMinMax.TemperatureMax, _tempLabel);
                         }
                         else
                         {
                             _minValues[2].Text = "--- " + _tempLabel;
                             _maxValues[2].Text = "--- " + _tempLabel;
                         }

                         // Alt
                         if (oMinMax.AltitudeFound)
                         {
                             _minValues[3].Text = String.Format("{0} {1}", oMinMax.AltitudeMin, _distanceLabel);
                             _maxValues[3].Text = String.Format("{0} {1}", oMinMax.AltitudeMax, _distanceLabel);
                         }
                         else
                         {
                             _minValues[3].Text = "--- " + _distanceLabel;
                             _maxValues[3].Text = "--- " + _distanceLabel;
                         }

                         // Speed
                         if (oMinMax.SpeedFound)
                         {
                             _minValues[4].Text = String.Format("{0} {1}", oMinMax.SpeedMin, _velocityLabel);
                             _maxValues[4].Text = String.Format("{0} {1}", oMinMax.SpeedMax, _velocityLabel);
                         }
                         else
                         {
                             _minValues[4].Text = "--- " + _velocityLabel;
                             _maxValues[4].Text = "--- " + _velocityLabel;
                         }

                         // Current
                         if (oMinMax.CurrentFound)
                         {
                             _minValues[5].Text = String.Format("{0} {1}", oMinMax.CurrentMin, _ampLabel);
                             _maxValues[5].Text = String.Format("{0} {1}", oMinMax.CurrentMax, _ampLabel);
                         }
                         else
                         {
                             _minValues[5].Text = "--- " + _ampLabel;
                             _maxValues[5].Text = "--- " + _ampLabel;
                         }

                         // BEC Temp
                         if (oMinMax.ESC_BECTempFound)
                         {
                             _minValues[6].Text = String.Format("{0} {1}", oMinMax.ESC_BECTempMin, _tempLabel);
                             _maxValues[6].Text = String.Format("{0} {1}", oMinMax.ESC_BECTempMax, _tempLabel);
                             // When no value was found, the BEC rows are made Invisible rather
                             // than Gone, so the table keeps its height and its row positions.
                             _BECTempLayout.Visibility = ViewStates.Visible;
                         }
                         else
                         {
                             _minValues[6].Text = "--- " + _tempLabel;
                             _maxValues[6].Text = "--- " + _tempLabel;
                             _BECTempLayout.Visibility = ViewStates.Invisible;
                         }

                         // BEC Volts
                         if (oMinMax.ESC_BECVoltageFound)
                         {
                             _minValues[7].Text = String.Format("{0} {1}", oMinMax.ESC_BECVoltageMin, _voltLabel);
                             _maxValues[7].Text = String.Format("{0} {1}", oMinMax.ESC_BECVoltageMax, _voltLabel);
                             _BECVoltsLayout.Visibility = ViewStates.Visible;
                         }
                         else
                         {
                             _minValues[7].Text = "--- " + _voltLabel;
                             _maxValues[7].Text = "--- " + _voltLabel;
                             _BECVoltsLayout.Visibility = ViewStates.Invisible;
                         }
                     }
                 }
                 catch (Exception) { }
             }, null);
        }

        /// <summary>
        /// Set by the MinMax event handler and cleared by UpdateUI's posted lambda.
        /// </summary>
        private bool isInEvent = false;

        #region OnCreateView()

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view =
                inflater.Inflate(Resource.Layout.TelemetryMinMax, null);

            FindControls(view);
            // ClearLabels posts its work, so the clearing happens after this method returns, by
            // which time FindControls has filled the arrays.
            ClearLabels();

            UpdateShading(view);

            UpdateBkgColorForTheme(view, Resource.Id.MinMaxRootLayout);

            return view;
        }

        #endregion OnCreateView()

        #region FindControls()

        /// <summary>
        /// Fills row i from entry i of each id array. The two BEC row layouts are looked up
        /// separately for the visibility switching in UpdateUI.
        /// </summary>
        private void FindControls(View view)
        {
            for (int i = 0; i < _rowCount; i++)
            {
                _labels[i] = view.FindViewById<TextView>(_labelResourceIds[i]);
                _minValues[i] = view.FindViewById<TextView>(_minValueResourceIds[i]);
                _maxValues[i] = view.FindViewById<TextView>(_maxValueResourceIds[i]);
            }
            _BECTempLayout = view.FindViewById<LinearLayout>(Resource.Id.dark_row_1);
            _BECVoltsLayout = view.FindViewById<LinearLayout>(Resource.Id.dark_row_3);
        }

        #endregion FindControls()

        #region ClearLabels()

        /// <summary>
        /// Sets the min and max texts to empty strings, unlike the "--- " placeholders UpdateUI
        /// writes for missing values.
        /// </summary>
        private void ClearLabels()
        {
            Application.SynchronizationContext.Post(_ =>
            {
                for (int i = 0; i < _rowCount; i++)
                {
                    _minValues[i].Text = "";
                    _maxValues[i].Text = "";
                }
            }, null);
        }

        #endregion ClearLabels()

        #region OnDestroy()

        /// <summary>
        /// Detaches both TelemetryHandler subscriptions. MinMaxPropertyChanged may already be
        /// detached after hiding, and removing an unattached handler has no effect.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            TelemetryHandler.GetInstance().MinMaxPropertyChanged -= TelemetryMinMax_MinMaxPropertyChanged;
            TelemetryHandler.GetInstance().RefreshChanged -= TelemetryMinMax_RefreshChanged;
        }

        #endregion OnDestroy()

    }
}
