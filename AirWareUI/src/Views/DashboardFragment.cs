/*
 * Shows the dashboard screen: model image, bind button, user name, a live throttle readout, trim
 * monitor and two timers. OnCreateView replaces the shared timers, finds the views, subscribes to
 * runtime data events and sets language-dependent text sizes. OnResume fills in the image and
 * labels and marks the fragment visible, and OnPause clears that flag so throttle events stop
 * touching the UI. The throttle subscription runs off the UI thread and posts label changes to the
 * application synchronization context. OnDestroy releases the trim and throttle subscriptions and
 * deregisters both the fragment's timer views and the global timers.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using Shared;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using ModelLib.GenericModel;
using System;
using Java.Util;
using Android.Content;
using Android.Graphics;
using IXInterface;
using Constants = IXInterface.Constants;
using Shared.Events;

namespace AirWare.UI.Views
{
    internal class DashboardFragment : AirWareFragment
    {
        /// <summary>
        /// Static, so each new fragment's inflated button replaces the one held here, and
        /// SetTextLaguageSpecific and OnResume work on whichever button was found last.
        /// </summary>
        public static Button                        _modelNameLabel;
        TextView                                    _userNameLabel;
        TextView                                    _throttleLabel;
        ImageView                                   _modelImage;


        DashboardTimer                              _dashboardTimer1;
        DashboardTimer                              _dashboardTimer2;

        /// <summary>
        /// Last throttle value shown, compared in the subscription so the label is only rewritten
        /// when the computed value changes.
        /// </summary>
        int                                         _lastThrottle;
        /// <summary>
        /// True only between OnResume and OnPause, and read from the event callback.
        /// </summary>
        bool                                        _isVisible;
        string                                      _language;
        string                                      _thrStr;

        System.IDisposable                                  _throttleSubscription;
        TrimMonitorControl                          _trimMonitorControl;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Runs before FindControls so the _dashboardTimer fields still hold the previous
            // view's timers when they are deregistered.
            SetupTimers();
            var view = inflater.Inflate(Resource.Layout.DashboardFragment, null);

            _language = Java.Util.Locale.Default.DisplayLanguage;

            FindControls(view);
            // Subscribing before _thrStr is set below does no harm, because no label update
            // happens until OnResume sets _isVisible.
            SetupThrottleObservable();
            SetTextLaguageSpecific(_language);
            RegisterEventsHandlers();
            UpdateBkgColorForTheme(view, Resource.Id.DashFragmentLayout);
            return view;
        }

        void SetupTimers()
        {
            // Replaces any timers from an earlier view, first deregistering their events and those
            // of the earlier timer views.
            _dashboardTimer1?.DeRegisterEventsfromTimer();
            _dashboardTimer2?.DeRegisterEventsfromTimer();
            Globals.timer1?.DeRegisterEventsfromTimer();
            Globals.timer2?.DeRegisterEventsfromTimer();
            // The indexes 0 and 1 tell the two global timers apart; they are held in Globals, so
            // they outlast this fragment.
            Globals.timer1 = new CrouchingPilotHiddenTimer(this.Activity, 0);

            Globals.timer2 = new CrouchingPilotHiddenTimer(this.Activity, 1);
        }

        void SetTextLaguageSpecific(string _language)
        {
            // Compares the display-language name read in OnCreateView or OnResume; for any other
            // value the sizes from the layout or from an earlier call are kept.
            if (_language == "français")
                _modelNameLabel.TextSize = 12;
            else if (_language  == "en_us") 
            {
                _modelNameLabel.TextSize = 15;
                _throttleLabel.TextSize = 15;
            }
            else if(_language == "español")
                _throttleLabel.TextSize = 12;

            // Prefix for the throttle text, which becomes this string, a space and the number,
            // e.g. the prefix followed by " 42".
            _thrStr = GetString(Resource.String.AirWare_19444_58622);
        }

        void FindControls(View view)
        {
            _trimMonitorControl = view.FindViewById<TrimMonitorControl>(Resource.Id.trimsLayout);
            _modelImage = view.FindViewById<ImageView>(Resource.Id.ModelImage);
            _modelNameLabel = view.FindViewById<Button>(Resource.Id.DashboardModelName);
            _userNameLabel = view.FindViewById<TextView>(Resource.Id.DashboardUsername);
            _throttleLabel = view.FindViewById<TextView>(Resource.Id.DashboardThrottle);
            _dashboardTimer1 = view.FindViewById<DashboardTimer>(Resource.Id.DashboardTimer1);
            _dashboardTimer2 = view.FindViewById<DashboardTimer>(Resource.Id.DashboardTimer2);
            _modelNameLabel.Click += _modelNameLabel_Click;
        }

        void RegisterEventsHandlers()
        {
            _modelImage.LongClick += (sender, args) =>
            {
                Model model = Globals.GlobalModelCache.getSelectedModel();
                // A long press with no selected model does nothing.
                if (model == null) return;
                string type = string.Empty;
               
                    // Categories other than these four leave type empty, and the activity still
                    // starts with that empty type extra.
                    if (model.Category == Constants.ModelType.Heli)
                        type = "Heli";
                    else if (model.Category == Constants.ModelType.Acro)
                        type = "Acro";
                    else if (model.Category == Constants.ModelType.Sail)
                        type = "Sail";
                    else if (model.Category == Constants.ModelType.Multi)
                        type = "Multi";
      
                var imageSelectActivity = new Intent(this.Activity, typeof(ModelImageSelectionActivity));
                imageSelectActivity.PutExtra(ModelImageSelectionActivity.MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL, model.ModelSlotNumber);
                imageSelectActivity.PutExtra(ModelImageSelectionActivity.MoDEL_TYPE, type);
                StartActivity(imageSelectActivity);
            };
        }

        void _modelNameLabel_Click(object sender, EventArgs e)
        {
            var bindActivity = new Intent(this.Activity, typeof(BindDialogActivity));
            StartActivity(bindActivity);
        }

        void SetupThrottleObservable()
        {
            // Starting value the first computed throttle is compared with, so any first reading
            // that differs from -200 updates the label at once.
            _lastThrottle = -200;
            IObservable<AirRuntimeDataEvent> observable = Globals.cpEvents.GetRuntimeEventObservable();
            _throttleSubscription = observable.Subscribe(evt =>
                {
                    // Only the first output channel is read and passed to MathUtils.Interpolate
                    // with the ranges 0 to 100 and -2047 to 2047.
                    short thr = evt.OutputValues[0];
                    int throttle = MathUtils.Interpolate(0, 100, -2047, 2047, (int)thr);
                    
                    if (_isVisible && _lastThrottle != throttle)
                    {
                        // Updated only while visible, so after a resume the next reading that
                        // differs from the last one shown refreshes the label.
                        _lastThrottle = throttle;
                        string thrLabelText = $"{_thrStr} {throttle}";
                        // The callback is not on the UI thread, so the text change is posted to
                        // the application synchronization context; an exception while setting the
                        // text is caught and dropped, and the old text stays.
                        Application.SynchronizationContext.Post(_ =>
                        {
                            try
                            {
                                _throttleLabel.Text = thrLabelText;
                            }
                            catch (System.Exception)
                            {
                            }
                        }, null);
                    }
                });
        }

        public override void OnResume()
        {
            base.OnResume();

            // Re-read on every resume so a locale change made while the fragment was away is
            // picked up.
            _language = Java.Util.Locale.Default.DisplayLanguage;
            SetTextLaguageSpecific(_language);

            _isVisible = true;
            Model model = Globals.GlobalModelCache.getSelectedModel();
            // Falls back to the bundled model_1 image when no model is selected or the model has
            // no image.
            if (model == null || model.Image == null)
                _modelImage.SetImageResource(ModelImageResourceNames.FindImage("model_1"));
            else
                Utils.LoadImage(Context, _modelImage, model.Image, model.Category, true);

            // The button always shows the Bind string, not the model's name.
            _modelNameLabel.Text = Resources.GetString(Resource.String.Bind);
            _userNameLabel.Text = AppPreferences._appPrefererence.GetUserName();
            
            // Posted rather than called directly, so the trim refresh runs on the UI thread after
            // the resume has finished.
            Application.SynchronizationContext.Post(_ =>
            {
                _trimMonitorControl.PerformTrimUpdate();
            }, null);
        }

        public override void OnPause()
        {
            base.OnPause();

            _isVisible = false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // The subscriptions are released here, not in OnPause, so they stay live while paused
            // and only the visibility flag keeps the throttle label from changing.
            _trimMonitorControl?.DisposeSubscriptions();
            
            _throttleSubscription?.Dispose();

            _dashboardTimer1?.DeRegisterEventsfromTimer();
            _dashboardTimer2?.DeRegisterEventsfromTimer();

            Globals.timer1?.DeRegisterEventsfromTimer();
            Globals.timer2?.DeRegisterEventsfromTimer();
        }
    }
}
