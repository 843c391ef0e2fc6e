/*
 * Shows live GPS telemetry on a dashboard page by listening to the shared TelemetryHandler's
 * GpsPropertyChanged event while the page is visible and resumed. SetMenuVisibility, OnResume and
 * OnPause add and remove the same handler, and every add is preceded by a remove, so repeated
 * calls do not stack handlers. Each event casts its sender to a GPS packet, and UpdateUI posts the
 * text changes to the UI thread, picking metric or US fields from the handler's Unit_System.
 * OnCreateView must have run FindControls before the first posted update, because every update
 * writes into the bound TextViews.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.ChannelProcessor.Telemetry;
using System.Threading;
using Shared.StorageModels.Telemetry.Configuration;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// Dashboard page for GPS position, speed, altitude, heading and distance with their minimum
    /// and maximum values.
    /// </summary>
    class TelemetryGPSFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Speed row: the live value carries the velocity label, while min and max are bare numbers
        /// with no unit.
        /// </summary>
        private TextView _maxSpeed;
        private TextView _minSpeed;
        private TextView _valSpeed;

        /// <summary>
        /// Altitude row: all three values use two decimals, and only the live value carries the
        /// distance label.
        /// </summary>
        private TextView _valAlt;
        private TextView _minAlt;
        private TextView _maxAlt;

        /// <summary>
        /// Heading row: all three values use one decimal and are the same in both unit systems.
        /// </summary>
        private TextView _valHeading;
        private TextView _minHeading;
        private TextView _maxHeading;

        /// <summary>
        /// Distance row: min and max use two decimals with a valid fix and default formatting
        /// without one.
        /// </summary>
        private TextView _valDistance;
        private TextView _minDistance;
        private TextView _maxDistance;

        /// <summary>
        /// Position is written with default formatting and no unit, and is blanked when there is no
        /// valid fix.
        /// </summary>
        private TextView _valLat;
        private TextView _valLon;

        /// <summary>
        /// Time and satellite count are refreshed on every packet, whether or not there is a fix.
        /// </summary>
        private TextView _valTime;
        private TextView _valSats;
        /// <summary>
        /// Set and cleared inside a single handler call; because UpdateUI only posts work, each
        /// packet still queues its own UI update.
        /// </summary>
        private bool isInEvent;

        /// <summary>
        /// Same handler instance is used for every subscribe and unsubscribe so removal matches.
        /// </summary>
        private TelemetryHandler _Instance = TelemetryHandler.GetInstance();

        /// <summary>
        /// Shared by the live altitude and the live distance values.
        /// </summary>
        private string _distanceLabel;
        private string _velocityLabel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Labels are fixed at creation; the unit system itself is re-read on every update.
            _distanceLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Distance);
            _velocityLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Velocity);
        }
        /// <summary>
        /// Keeps the subscription in step with whether this is the menu-visible page, so hidden
        /// pages do no formatting work.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if(!menuVisible)
            {
                // A new delegate built from the same instance method compares equal to the
                // subscribed one, so this removes it.
                _Instance.GpsPropertyChanged -= new PropertyChangedEventHandler(TelemetryGPSFragment_GpsPropertyChanged);
            }
            else
            {
                // Remove before add keeps a single subscription across repeated visibility calls.
                _Instance.GpsPropertyChanged -= new PropertyChangedEventHandler(TelemetryGPSFragment_GpsPropertyChanged);
                _Instance.GpsPropertyChanged += new PropertyChangedEventHandler(TelemetryGPSFragment_GpsPropertyChanged);
            }
        }


        /// <summary>
        /// Subscribes again after a pause only if the page is still visible; a hidden page stays
        /// unsubscribed until SetMenuVisibility(true).
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // IsMenuVisible holds the last value passed to SetMenuVisibility.
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Updates posted before the pause still run on the UI thread.
            _Instance.GpsPropertyChanged -= new PropertyChangedEventHandler(TelemetryGPSFragment_GpsPropertyChanged);
        }


        /// <summary>
        /// Runs on whatever thread raises the event; it only checks state and hands the packet to
        /// UpdateUI.
        /// </summary>
        private void TelemetryGPSFragment_GpsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skips packets once the activity is closing, so no work is posted to views that are
            // going away.
            if (Activity.IsFinishing)
            {
                return;
            }

            // Unlike the ESC page, the flag is cleared right after posting rather than inside the
            // callback, so it only guards against re-entry during this synchronous call and does
            // not throttle posted updates.
            if (isInEvent) { return; }
            isInEvent = true;
            // The sender is the packet itself; the event args are not read.
            GPS pkt = (GPS)sender;
            // UpdateUI returns as soon as the work is posted, so the flag is clear again before
            // the UI thread reads the packet.
            UpdateUI(pkt);
            isInEvent = false;
        }

        /// <summary>
        /// Both branches write every TextView, so values from an earlier packet never linger after
        /// a fix is gained or lost.
        /// </summary>
        private void UpdateUI(GPS pkt)
        {
            // All view changes run on the UI thread; the packet object is captured and read when
            // the callback runs, not when it was posted.
            Application.SynchronizationContext.Post(_ =>
            {
                // Live values need a valid fix; minimum and maximum values are still shown on an
                // invalid fix because they were gathered from earlier ones.
                if (pkt.IsValid)
                {
                    // Unit_System of 2 or more selects metric values; anything lower uses US
                    // values.
                    if (_Instance.Unit_System >= 2)
                    {
                        // "F2" fixes two decimals, e.g. 123.456 shows as "123.46"; speed uses
                        // default formatting instead.
                        _valAlt.Text = string.Format("{0:F2}", pkt.altitude_Metric) + " " + _distanceLabel;
                        _valDistance.Text = string.Format("{0:F2}", pkt.distance_Metric) + " " + _distanceLabel;
                        // Speed has no fixed decimals, so it shows as many digits as the value's
                        // default formatting gives.
                        _valSpeed.Text = string.Format("{0}", pkt.speed_Metric) + " " + _velocityLabel;
                        // Each Found flag means at least one value of that kind was recorded;
                        // without it min and max show "----".
                        if(pkt.Found_Altitude)
                        {
                            _minAlt.Text = string.Format("{0:F2}", pkt.Min_Altitude_Metric);
                            _maxAlt.Text = string.Format("{0:F2}", pkt.Max_Altitude_Metric);
                        }
                        else
                        {
                            // "----" is the placeholder for any value the packet has no data for.
                            _minAlt.Text = "----";
                            _maxAlt.Text = "----";
                        }

                        if(pkt.Found_Speed)
                        {
                            _minSpeed.Text = string.Format("{0}", pkt.Min_Speed_Metric);
                            _maxSpeed.Text = string.Format("{0}", pkt.Max_Speed_Metric);
                        }
                        else
                        {
                            _minSpeed.Text = "----";
                            _maxSpeed.Text = "----";
                        }

                        if(pkt.Found_Distance)
                        {
                            _minDistance.Text = string.Format("{0:F2}", pkt.Min_Distance_Metric);
                            _maxDistance.Text = string.Format("{0:F2}", pkt.Max_Distance_Metric);
                        }
                        else
                        {
                            _minDistance.Text = "----";
                            _maxDistance.Text = "----";
                        }
                            
                    }
                    else
                    {
                        // This US branch mirrors the metric one field for field; the unit labels
                        // are still the ones read in OnCreate.
                        _valAlt.Text = string.Format("{0:F2}", pkt.altitude_US) + " " + _distanceLabel;
                        _valDistance.Text = string.Format("{0:F2}", pkt.distance_US) + " " + _distanceLabel;
                        _valSpeed.Text = string.Format("{0}", pkt.speed_US) + " " + _velocityLabel;
                        if (pkt.Found_Altitude)
                        {
                            _minAlt.Text = string.Format("{0:F2}", pkt.Min_Altitude_US);
                            _maxAlt.Text = string.Format("{0:F2}", pkt.Max_Altitude_US);
                        }
                        else
                        {
                            _minAlt.Text = "----";
                            _maxAlt.Text = "----";
                        }

                        if (pkt.Found_Speed)
                        {
                            _minSpeed.Text = string.Format("{0}", pkt.Min_Speed_US);
                            _maxSpeed.Text = string.Format("{0}", pkt.Max_Speed_US);
                        }
                        else
                        {
                            _minSpeed.Text = "----";
                            _maxSpeed.Text = "----";
                        }

                        if (pkt.Found_Distance)
                        {
                            _minDistance.Text = string.Format("{0:F2}", pkt.Min_Distance_US);
                            _maxDistance.Text = string.Format("{0:F2}", pkt.Max_Distance_US);
                        }
                        else
                        {
                            _minDistance.Text = "----";
                            _maxDistance.Text = "----";
                        }
                    }
                        
                    _valLat.Text = string.Format("{0}", pkt.latitude);
                    _valLon.Text = string.Format("{0}", pkt.longitude);
                    // Heading is shown with one decimal, e.g. 87.25 as "87.3 Deg", in both unit
                    // systems.
                    _valHeading.Text = string.Format("{0:F1}", pkt.course) + " Deg";
                    if(pkt.Found_Heading)
                    {
                        _minHeading.Text = string.Format("{0:F1}", pkt.Min_Heading);
                        _maxHeading.Text = string.Format("{0:F1}", pkt.Max_Heading);
                    }
                    else
                    {
                        _minHeading.Text = "----";
                        _maxHeading.Text = "----";
                    }
                }
                else
                {
                    // With no valid fix the live values, position and heading are blanked.
                    _valSpeed.Text = "----";
                    _valAlt.Text = "----";
                    _valHeading.Text = "----";
                    _valDistance.Text = "----";
                    _valLat.Text = "----";
                    _valLon.Text = "----";
                    _valHeading.Text = "----";

                    // Min and max values are still split by unit system here, matching the
                    // valid-fix branch.
                    if (_Instance.Unit_System >= 2)
                    {
                        if(pkt.Found_Altitude)
                        {
                            _minAlt.Text = string.Format("{0:F2}", pkt.Min_Altitude_Metric);
                            _maxAlt.Text = string.Format("{0:F2}", pkt.Max_Altitude_Metric);
                        }
                        else
                        {
                            _minAlt.Text = "----";
                            _maxAlt.Text = "----";
                        }

                        if(pkt.Found_Speed)
                        {
                            _minSpeed.Text = string.Format("{0}", pkt.Min_Speed_Metric);
                            _maxSpeed.Text = string.Format("{0}", pkt.Max_Speed_Metric);
                        }
                        else
                        {
                            _minSpeed.Text = "----";
                            _maxSpeed.Text = "----";
                        }

                        if(pkt.Found_Distance)
                        {
                            // Here min and max distance use default formatting, while the
                            // valid-fix branch uses two decimals.
                            _minDistance.Text = string.Format("{0}", pkt.Min_Distance_Metric);
                            _maxDistance.Text = string.Format("{0}", pkt.Max_Distance_Metric);
                        }
                        else
                        {
                            _minDistance.Text = "----";
                            _maxDistance.Text = "----";
                        }
                            
                    }
                    else
                    {
                        if (pkt.Found_Altitude)
                        {
                            _minAlt.Text = string.Format("{0:F2}", pkt.Min_Altitude_US);
                            _maxAlt.Text = string.Format("{0:F2}", pkt.Max_Altitude_US);
                        }
                        else
                        {
                            _minAlt.Text = "----";
                            _maxAlt.Text = "----";
                        }

                        if (pkt.Found_Speed)
                        {
                            _minSpeed.Text = string.Format("{0}", pkt.Min_Speed_US);
                            _maxSpeed.Text = string.Format("{0}", pkt.Max_Speed_US);
                        }
                        else
                        {
                            _minSpeed.Text = "----";
                            _maxSpeed.Text = "----";
                        }

                        if (pkt.Found_Distance)
                        {
                            // US min and max distance also use default formatting when there is no
                            // valid fix.
                            _minDistance.Text = string.Format("{0}", pkt.Min_Distance_US);
                            _maxDistance.Text = string.Format("{0}", pkt.Max_Distance_US);
                        }
                        else
                        {
                            _minDistance.Text = "----";
                            _maxDistance.Text = "----";
                        }
                            
                    }

                    // Heading extremes need no unit choice, so this check comes after the unit
                    // branch.
                    if (pkt.Found_Heading)
                    {
                        _minHeading.Text = string.Format("{0:F1}", pkt.Min_Heading);
                        _maxHeading.Text = string.Format("{0:F1}", pkt.Max_Heading);
                    }
                    else
                    {
                        _minHeading.Text = "----";
                        _maxHeading.Text = "----";
                    }
                }
                    
                // Satellite count and time are written whatever the fix state, so they keep
                // updating while searching.
                _valSats.Text = string.Format("{0}", pkt.numSats);
                // The date pattern fixes the layout as two-digit day, short month name, four-digit
                // year and 24-hour time, e.g. "05-Mar-2021 14:07:09"; month names follow the
                // current culture.
                _valTime.Text = pkt.UTC_OFFSET.ToString("dd-MMM-yyyy HH:mm:ss") ?? "";
            }, null);
        }
       
        /// <summary>
        /// The layout is inflated with no parent, so layout parameters from container are not
        /// applied to its root.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                                        Bundle savedInstanceState)
        {
            // Views are bound before shading and theming, which look up rows in the same inflated
            // tree.
            View view = inflater.Inflate(Resource.Layout.TelemetryGPS, null);
            FindControls(view);
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.GPSRootLayout);
            return view;
        }

        /// <summary>
        /// Binds each field to its view in the inflated layout; an id missing from the layout
        /// leaves that field null, and the next UpdateUI throws on it.
        /// </summary>
        private void FindControls(View view)
        {
            _valSpeed = view.FindViewById<TextView>(Resource.Id.valSpeed);
            _maxSpeed = view.FindViewById<TextView>(Resource.Id.maxSpeed);
            _minSpeed = view.FindViewById<TextView>(Resource.Id.minSpeed);

            _valAlt = view.FindViewById<TextView>(Resource.Id.valAlt);
            _minAlt = view.FindViewById<TextView>(Resource.Id.minAlt);
            _maxAlt = view.FindViewById<TextView>(Resource.Id.maxAlt);

            _valHeading = view.FindViewById<TextView>(Resource.Id.valHeading);
            _minHeading = view.FindViewById<TextView>(Resource.Id.minHeading);
            _maxHeading = view.FindViewById<TextView>(Resource.Id.maxHeading);

            _valDistance = view.FindViewById<TextView>(Resource.Id.valDistance);
            _minDistance = view.FindViewById<TextView>(Resource.Id.minDistance);
            _maxDistance = view.FindViewById<TextView>(Resource.Id.maxDistance);

            _valLat = view.FindViewById<TextView>(Resource.Id.valLat);
            _valLon = view.FindViewById<TextView>(Resource.Id.valLon);

            _valTime = view.FindViewById<TextView>(Resource.Id.valTime);
            _valSats = view.FindViewById<TextView>(Resource.Id.valSats);
        }
    }
}
