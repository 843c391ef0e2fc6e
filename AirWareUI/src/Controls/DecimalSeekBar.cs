/*
 * Wraps a SeekBar so it edits a double with a fixed number of decimal places. SetRange scales min
 * and max by 10 to the power of the digit count into integers and gives the SeekBar a progress
 * range of intMax minus intMin. Progress and value are converted through MathUtils.Interpolate
 * between those ranges. Setting Value moves the slider, and every ProgressChanged, from the user
 * or from code, publishes the value, its change since the last report and a FromUser flag on
 * ValueObservable. After inflation the range is 0 to 100 with no decimals and the value is 0.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shared;

namespace AirWare.UI.Controls
{
    public class DecimalSeekBar : LinearLayout
    {
        private double _value;
        private SeekBar _seekBar;
        private int _numDigits;
        private int _intMin; // integer values are used in mapping between decimals and Progress signed int
        private int _intMax;
        private double _min;
        private double _max;
        private readonly Subject<ValueChangedEventArgs> _valueSubject;

        public IObservable<ValueChangedEventArgs> ValueObservable => this._valueSubject.AsObservable();

        public int NumDigits
        {
            get { return _numDigits; }
            private set { _numDigits = value; }
        }

        public double MinimumValue
        {
            get { return _min; }
            private set { _min = value; }
        }

        public double MaximumValue
        {
            get { return _max; }
            private set { _max = value; }
        }

        private double _previousValue;
        public double Value
        {
            get { return _value; }
            set
            {
                // Stored so the next progress report can compute Delta from the value held before
                // this assignment.
                this._previousValue = this._value;
                _value = value;
                UpdateControlWithNewValue();
            }
        }

        // Integer value is used to set the value of the control using an int
        public int IntValue
        {
            // With one digit, a Value of 2.5 reads as 25, and setting 37 gives 3.7.
            get => (int)(Value * _multiplier);
            set => Value = value / _multiplier;
        }

        double _multiplier = 1.0;
   
        public DecimalSeekBar(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            this._valueSubject = new Subject<ValueChangedEventArgs>();
            InitializeViews(context);
        }

        // Sets the range and number of decimal places.
        public void SetRange(double min, double max, int numDigits)
        {
            MinimumValue = min;
            MaximumValue = max;
            NumDigits = numDigits;
            UpdateInternals();
        }

        private void InitializeViews(Context context)
        {
            var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.DecimalSeekBar, this);
        }


        /// <summary>
        /// Scales the current _value by the multiplier and maps it from the integer range onto 0 to
        /// the SeekBar's Max.
        /// </summary>
        private int ValueToProgress(double value)
        {
            int val = (int)(this._value * this._multiplier);
            return MathUtils.Interpolate(0, _seekBar.Max, this._intMin, this._intMax, val);
        }

        private double ProgressToValue(int progress)
        {
            int val = MathUtils.Interpolate(this._intMin, this._intMax, 0, _seekBar.Max, progress);
            return val / this._multiplier;
        }

        #region UI interface
        private void UpdateControlWithNewValue()
        {
            int p = ValueToProgress(this._value);
            _seekBar.Progress = p;
        }
        #endregion

        #region Activity Lifecycle
        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            FindControls();
            RegisterEventHandlers();
            // Must follow FindControls, because UpdateInternals writes the SeekBar's Max.
            SetRange(0.0, 100.0, 0);
            InitializeValue();
        }

        private void InitializeValue()
        {
            this._previousValue = 0.0;
            this.Value = 0.0;
        }


        /// <summary>
        /// For example, a range of 1.0 to 2.0 with one digit gives a multiplier of 10, an intMin of
        /// 10, an intMax of 20 and a SeekBar Max of 10.
        /// </summary>
        private void UpdateInternals()
        {
            this._multiplier = Math.Pow(10, this._numDigits); 
            if (this._multiplier == 0)
            {
                this._multiplier = 1;
            }
            this._intMax = (int)(this._max * this._multiplier);
            this._intMin = (int)(this._min * this._multiplier);
            int progMax = this._intMax - this._intMin; 
            _seekBar.Max = progMax;
        }

        private void FindControls()
        {
            _seekBar = FindViewById<SeekBar>(Resource.Id.internalSlider);
        }

        private void RegisterEventHandlers()
        {
            _seekBar.ProgressChanged += (sender, args) =>
            {
                // Writes _value directly instead of using the Value setter, so progress is not
                // written back from inside its own change handler.
                _value = ProgressToValue(_seekBar.Progress);
                this._valueSubject.OnNext(new ValueChangedEventArgs
                {
                    Value = this.Value,
                    FromUser = args.FromUser,
                    Delta = this.Value - this._previousValue
                });
                this._previousValue = this._value;
            };
        }

        /// <summary>
        /// Payload for ValueObservable: the new value, its change since the previous report, and
        /// whether the user moved the slider.
        /// </summary>
        public class ValueChangedEventArgs
        {
            public double Value { get; set; }
            public double Delta { get; set; }
            public bool FromUser { get; set; }

            public ValueChangedEventArgs()
            {
            }
        }
        #endregion
    }
}
