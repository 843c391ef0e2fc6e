using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Math = System.Math;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Simple label that uses auto sizing based on the number of digits.
    /// 
    /// When the control is measured the class determines the maximum value for the
    /// number of digits and then sets the width of the control based on that maximum.
    /// This is great when you want a control that is always a fixed size.  This is an
    /// alternative to using a Grid.
    /// </summary>
    public class SimpleLabel : View 
    {
        /// <summary>
        /// The default of 1 holds only until the constructor reads the numDigits attribute, which
        /// also defaults to 1.
        /// </summary>
        readonly int NumberOfDigits = 1;

        protected int _width;
        protected int _height;

        string _valueText;
        Point _valuePoint;
        Paint _valuePaint;

        Rect _valueRect;

        readonly int _textSize;
        readonly int _padding;

        public Size MinimumSize { get; protected set; }

        public SimpleLabel(Context context, IAttributeSet attrs) : base(context, attrs) 
        {
            // No size is set here. It is left for the layout to decide.
            MinimumSize = null;

            TypedArray styledArgs = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.SimpleLabel, 0, 0);
            NumberOfDigits = styledArgs.GetInt(Resource.Styleable.SimpleLabel_numDigits, 1);
            styledArgs.Recycle();

            _padding = (int)Resources.GetDimension(Resource.Dimension.padding);

            _textSize = (int)Resources.GetDimension(Resource.Dimension.NoteText);

            _valuePoint = new Android.Graphics.Point(_padding, 0);

            _valuePaint = new Paint(PaintFlags.AntiAlias) {
                Color = Util.Utils.GetColor(context, (Globals.Theme == AppTheme.Light) ? Resource.Color.DarkGrey : Resource.Color.White),
                TextSize = _textSize
            };

            _valueText = "";
            _valueRect = new Rect();
        }

        public string Text 
        {
            get => _valueText;   
            set {
                _valueText = value;
                // The bounds are cached when the text is set, so OnDraw can right-align without
                // measuring again. Setting the text to null would throw in GetTextBounds.
                _valueRect = GetTextBounds(_valueText, _valuePaint);
                PostInvalidate();
            }
        }

        protected Rect GetTextBounds(string text, Paint paint)
        {
            Rect rect = new Rect();
            paint.GetTextBounds(text, 0, text.Length, rect);
            return rect;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Create our test string.
            int testValue = 0;
            // The loop runs NumberOfDigits+1 times, so 2 digits give -999. The sample text has one
            // extra digit and a minus sign, which leaves room for a sign.
            for(int i = 0; i <= NumberOfDigits; i++) {
                testValue += 9 * (int)Math.Pow(10, i);
            }
            testValue *= -1;

            string outString = testValue.ToString();

            // These bounding boxes are invariant, calculate size only once
            Rect outBounds = GetTextBounds(outString, _valuePaint);

            // The padding is added before ResolveSize, so the result stays within an exact or at-most
            // size that the parent gave.
            int minw = ResolveSize(outBounds.Width() + _padding + _padding, widthMeasureSpec);
            int minh = ResolveSize(outBounds.Height() + _padding + _padding, heightMeasureSpec);

            SetMeasuredDimension(minw, minh);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            this._width = w;
            this._height = h;

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            int outWidth = _valueRect.Width();
            int outHeight = _valueRect.Height();
            // Vertically centers the text by putting its baseline half the text height below the
            // middle.
            _valuePoint.Y = (int)Math.Round(_height / 2.0 + (outHeight / 2.0));
            // Right-aligns the text inside the padding, so changing values keep their last digit
            // in the same place.
            _valuePoint.X = _width - _padding - outWidth;

            canvas.DrawText(_valueText, _valuePoint.X, _valuePoint.Y, _valuePaint);
        }
    }
}
