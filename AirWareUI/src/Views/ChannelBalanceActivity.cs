/*
 * Lets the user adjust a seven-point balance curve for the servo channel chosen in a spinner. Each
 * point's offset from its X value appears as text, and a graph draws the full curve with a live
 * servo marker. Picking a channel drops the old servo-monitor subscription, subscribes to the new
 * channel's monitor stream and loads that channel's curve from Globals.CPCache. Plus, minus and
 * cancel change _curCurve in place, refresh the text and graph, and write the curve straight back
 * to the cache, so there is no separate save step. The monitor subscription is released in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Widget;
using ModelLib.GenericModel;
using IXInterface.SupportStructs;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface;
using Shared.DataStructures;
using Java.Lang;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class ChannelBalanceActivity : AirWareActivity
    {
        /// <summary>
        /// Starts at Int32.MaxValue, so the first monitor event carrying any other output is posted
        /// to the graph. Later events are posted only when the value changes.
        /// </summary>
        private int _curServoOutput = Int32.MaxValue;
        /// <summary>
        /// The curve being edited. It is replaced only when the cache returns a servo for the bound
        /// channel, so otherwise the previous curve stays on screen and later edits write that
        /// curve.
        /// </summary>
        private Curve _curCurve = new BalanceCurve();

        private LinearLayout _topBarLayout;

        /// <summary>
        /// Bounds on Y minus X for each point, checked in IncrementValues. The text shows half of
        /// that difference, so displayed values stay within -74 to 74.
        /// </summary>
        private const int MaxDisplacement = 148;
        private const int MinDisplacement = -148;

        private int _selectedPoint;
        /// <summary>
        /// The setter refreshes the highlight and the graph's selected point even when the value is
        /// unchanged. Valid indices are 0 to 6, matching the seven text views and the seven curve
        /// points.
        /// </summary>
        public int SelectedPoint
        {
            get { return _selectedPoint; }
            set
            {
                _selectedPoint = value;
                UpdateSelectedTextView();
            }
        }

        /// <summary>
        /// Keys are curve point indices 0 to 6, not servo channel numbers.
        /// </summary>
        private Dictionary<int, TextView> _ChannelToTextViewMap;

        private TextView _dispValue1;
        private TextView _dispValue2;
        private TextView _dispValue3;
        private TextView _dispValue4;
        private TextView _dispValue5;
        private TextView _dispValue6;
        private TextView _dispValue7;

        private Button _cancelButton;
        private LongPressableButton _minusButton;
        private LongPressableButton _plusButton;

        private BalanceCurveGraph _curveGraph;

        private ServoChannelSpinner _channelSpinner;

        private int _channelNumber;
        private IDisposable _channelMonitorSubscription;

        /// <summary>
        /// Only Y is filled in. Each point becomes (Y - X) / 2, and integer division truncates
        /// toward zero. For X = 100 and Y = 130 the display is 15; for Y = 95 it is -5 / 2 = -2.
        /// </summary>
        public Curve GetDiffCurve()
        {
            var curve = new BalanceCurve();
            for (var i = 0; i < 7; i++)
            {
                curve.Y[i] = (short)((_curCurve.Y[i] - _curCurve.X[i]) / 2);
            }

            return curve;
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //This activity finishes itself when the splash screen hasn't been opened yet. Just return and quit out of this function
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Views must be found before handlers attach to them and before SelectedPoint is set,
            // because its setter styles them. The spinner selection comes last, so any selection
            // its observable emits reaches SetCurrentChannel.
            SetContentView(Resource.Layout.ChannelBalanceActivity);
            FindControls();
            RegisterEventHandlers();
            SelectedPoint = 0;
            _channelSpinner.SetSelectedItem(0);
        }

        private void FindControls()
        {
            _curveGraph = FindViewById<BalanceCurveGraph>(Resource.Id.balanceCurveGraph);
            _channelSpinner = FindViewById<ServoChannelSpinner>(Resource.Id.ChannelSelector);
            _dispValue1 = FindViewById<TextView>(Resource.Id.DispValue1);
            _dispValue2 = FindViewById<TextView>(Resource.Id.DispValue2);
            _dispValue3 = FindViewById<TextView>(Resource.Id.DispValue3);
            _dispValue4 = FindViewById<TextView>(Resource.Id.DispValue4);
            _dispValue5 = FindViewById<TextView>(Resource.Id.DispValue5);
            _dispValue6 = FindViewById<TextView>(Resource.Id.DispValue6);
            _dispValue7 = FindViewById<TextView>(Resource.Id.DispValue7);

            // Theme 0 uses the light drawables; any other theme value uses the dark ones.
            var buttonResource = (int)Globals.Theme == 0 ? Resource.Drawable.button_box : Resource.Drawable.button_box_dark;

            _cancelButton = FindViewById<Button>(Resource.Id.CancelButton);
            _minusButton = FindViewById<LongPressableButton>(Resource.Id.MinusButton);
            _plusButton = FindViewById<LongPressableButton>(Resource.Id.PlusButton);
            _minusButton.SetBackgroundResource(buttonResource);
            _plusButton.SetBackgroundResource(buttonResource);

            _ChannelToTextViewMap = new Dictionary<int, TextView> {
                { 0, _dispValue1 },
                { 1, _dispValue2 },
                { 2, _dispValue3 },
                { 3, _dispValue4 },
                { 4, _dispValue5 },
                { 5, _dispValue6 },
                { 6, _dispValue7 },
            };

            

            //Now Set colors for specific views
            var bkgColorID = (int)Globals.Theme == 0 ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            _topBarLayout = FindViewById<LinearLayout>(Resource.Id.TopBarLayout);
            _topBarLayout.SetBackgroundResource(bkgColorID);
        }

        private void RegisterEventHandlers()
        {
            _dispValue1.Click += (sender, args) => { SelectedPoint = 0; };
            _dispValue2.Click += (sender, args) => { SelectedPoint = 1; };
            _dispValue3.Click += (sender, args) => { SelectedPoint = 2; };
            _dispValue4.Click += (sender, args) => { SelectedPoint = 3; };
            _dispValue5.Click += (sender, args) => { SelectedPoint = 4; };
            _dispValue6.Click += (sender, args) => { SelectedPoint = 5; };
            _dispValue7.Click += (sender, args) => { SelectedPoint = 6; };

            // Each channel picked in the spinner rebinds the monitor, reloads the curve and
            // refreshes the text and graph.
            _channelSpinner.GetObservable().Subscribe(chIdx => {
                SetCurrentChannel(chIdx);
            });

            // Cancel sets every Y back to its X, making all offsets 0, and writes that to the
            // cache at once.
            _cancelButton.Click += (sender, args) => { ResetValues(); };

            // Each tick moves the point by 2 here and IncrementValues doubles it again, so Y
            // changes by 4 per tick. That shows as 2 in the halved display. Ticks arrive on timer
            // threads, so they are run on the UI thread.
            _minusButton.LongPressTick += (sender, args) => { RunOnUiThread(() => IncrementValues(-2)); };
            _plusButton.LongPressTick += (sender, args) => { RunOnUiThread(() => IncrementValues(2)); };
        }

        private void ResetValues()
        {
            for (var i = 0; i < 7; i++)
            {
                _curCurve.Y[i] = _curCurve.X[i];
            }

            UpdateCurrentCurve();
            WriteChannelCurve(_channelNumber);
        }
        
        /// <summary>
        /// Moves the selected point by twice amount, so a tick of 2 changes Y by 4. With X = 0 and
        /// Y = 144, a plus tick gives 148 and is kept. The next tick gives 152, which is past
        /// MaxDisplacement, so the method returns without refreshing or writing.
        /// </summary>
        private void IncrementValues(int amount)
        {
            var newValue = _curCurve.Y[_selectedPoint] + (amount * 2);
            var newDisp = newValue - _curCurve.X[_selectedPoint];

            if (newDisp < MinDisplacement || newDisp > MaxDisplacement)
                return;

            // The range check above bounds Y - X, not Y itself, before the cast to short.
            _curCurve.Y[_selectedPoint] = (short)newValue;
            UpdateCurrentCurve();
            WriteChannelCurve(_channelNumber);
        }

        /// <summary>
        /// The channel number is stored first because BindToChannel reads it. The refresh follows
        /// the load so that the text and graph show the new channel's curve.
        /// </summary>
        private void SetCurrentChannel(int chIdx)
        {
            _channelNumber = chIdx;
            BindToChannel();
            UpdateCurrentCurve();
        }

        private void UpdateCurrentCurve()
        {
            var diffCurve = GetDiffCurve();
            UpdateTextFieldValues(diffCurve);
            // The graph gets the raw curve, while the text fields get the halved offsets.
            UpdateGraphCurve(_curCurve);
        }

        private void UpdateTextFieldValues(Curve diffCurve)
        {
            for (int i = 0; i < 7; i++)
            {
                var tv = _ChannelToTextViewMap[i];
                if (tv != null)
                {
                    tv.Text = $"{diffCurve.Y[i]}";
                }
            }
        }

        private void UpdateGraphCurve(Curve curve)
        {
            _curveGraph.SetCurve(curve);
        }



        /// <summary>
        /// A negative channel number returns at once and leaves the current subscription and curve
        /// in place. Unbinding before subscribing keeps at most one monitor subscription alive.
        /// </summary>
        public void BindToChannel()
        {
            if (_channelNumber < 0) return;
            UnbindFromChannel();

            SubscribeToChannelValueObservable(_channelNumber);
            GetChannelCurve(_channelNumber);
        }

        public void UnbindFromChannel()
        {
            _channelMonitorSubscription?.Dispose();
            _channelMonitorSubscription = null;
        }

        private void SubscribeToChannelValueObservable(int channel)
        {
            var observable = Globals.cpEvents.GetServoMonitorObservable(channel);

            _channelMonitorSubscription?.Dispose();
            // Monitor events are not assumed to arrive on the UI thread, so changed outputs are
            // posted through the application's synchronization context. The post reads the field
            // when it runs, so it shows the latest value. The field is not reset on a channel
            // change, so a new channel whose first output equals the old value posts nothing until
            // the output changes.
            _channelMonitorSubscription = observable.Subscribe(evt =>
            {
                if (_curServoOutput != evt.ServoOutput)
                {
                    _curServoOutput = evt.ServoOutput;
                    Application.SynchronizationContext.Post(_ =>
                    {
                        _curveGraph.SetServoPosition(_curServoOutput);
                    }, null);
                }
            });
        }

        private void GetChannelCurve(int chNumber)
        {
            // Converts the cached servo's Balance into the editable curve. Nothing changes when
            // the cache has no servo for the channel.
            var servo = Globals.CPCache.GetServo((uint)chNumber);
            if (servo != null)
                _curCurve = servo.Balance.ToSupportCurve();
        }

        private void WriteChannelCurve(int chNumber)
        {
            // Writes a Copy() of the curve rather than the instance that later ticks keep
            // changing.
            var curve = _curCurve.Copy();
            var servo = Globals.CPCache.GetServo((uint) chNumber);
            // Like GetChannelCurve, nothing is written when the cache has no servo for this channel.
            if (servo == null)
                return;
            servo.Balance.FromSupportCurve(curve);
            // Stores the modified servo back under the same channel index it was read from.
            Globals.CPCache.SetServo(servo, (uint) chNumber);
        }

        /// <summary>
        /// Returns white for the selected point's text and the theme's orange otherwise.
        /// </summary>
        private Android.Graphics.Color GetTextViewForegroundForSeekbar(bool bar)
        {
            var barColor = (int)Globals.Theme == 0 ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
            var title = bar ? Resource.Color.White : barColor;
            return new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, title));
        }

        private void UpdateSelectedTextView()
        {
            // The selected background is BurntOrange in both themes. Unselected text views get the
            // theme's grey border drawable.
            var selColor = (int)Globals.Theme == 0 ? Resource.Color.BurntOrange : Resource.Color.BurntOrange;
            var unselColor = (int)Globals.Theme == 0 ? Resource.Drawable.border_box_grey : Resource.Drawable.border_box_grey_dark;
            // Keeps the graph's highlighted point in step with the highlighted text view.
            _curveGraph.SelectedPoint = _selectedPoint;

            var isSelected = _selectedPoint == 0;
            _dispValue1.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue1.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 1;
            _dispValue2.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue2.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 2;
            _dispValue3.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue3.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 3;
            _dispValue4.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue4.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 4;
            _dispValue5.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue5.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 5;
            _dispValue6.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue6.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

            isSelected = _selectedPoint == 6;
            _dispValue7.SetBackgroundResource(isSelected ? selColor : unselColor);
            _dispValue7.SetTextColor(GetTextViewForegroundForSeekbar(isSelected));

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the servo-monitor subscription so that no further events post to the graph
            // once the activity is gone.
            UnbindFromChannel();
        }
    }
}
