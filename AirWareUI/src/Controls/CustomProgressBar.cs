/*
 * Draws a horizontal or vertical slider made of a bordered track, a thumb placed by Progress,
 * evenly spaced tick marks and optional extra ticks. The constructor reads orientation, thumb
 * drawable, tick count and an extra-tick resource from styled attributes, then sets the range to
 * 0..100 and the value to 50. Setting Progress publishes the value through a BehaviorSubject, so
 * ProgressObservable subscribers receive the latest value as soon as they subscribe, and the
 * setter schedules a redraw. Track geometry comes from the measured size, so drawing depends on
 * OnMeasure having run. Subclasses can override the track edges, tick size, desired size and draw
 * steps.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using System.Reactive.Subjects;
using Shared;

namespace AirWare.UI.Controls
{
	class CustomProgressBar : View
	{
		private int _progress;
		private readonly BehaviorSubject<int> _positionSubject;
		/// <summary>
		/// Values are in progress units, not pixels; each one is placed on the track through
		/// CalculatePositionOffset.
		/// </summary>
		private int[] _additionalTickMarks;

		protected Drawable Thumb { get; set; }
		protected Paint TickPaint { get; set; }
		protected Paint TrackPaint { get; set; }
		protected Paint TrackBorderPaint { get; set; }

		public int NumberOfTickMarks { get; protected set; }
		protected Orientation Orientation { get; set; }

		/// <summary>
		/// 192 dp and 7 dp are converted to pixels on every access; they give the track's length
		/// and thickness in either orientation.
		/// </summary>
		protected int TrackWidth => ConvertDevicePixelsToPixels(192);
		protected int TrackHeight => ConvertDevicePixelsToPixels(7);
		protected int ThumbWidth => Thumb.IntrinsicWidth;
		protected int ThumbHeight => Thumb.IntrinsicHeight;
		protected float CenterX => this.MeasuredWidth/2f;
		protected float CenterY => this.MeasuredHeight/2f;

		public bool IsHorizontal => this.Orientation == Orientation.Horizontal;
		public bool IsVertical => this.Orientation == Orientation.Vertical;

		/// <summary>
		/// Horizontal tracks are inset by half the thumb width at each end, so a thumb centred on
		/// an end stays inside the view. Vertical tracks are TrackHeight wide, centred on CenterX,
		/// and inset by half the thumb height at top and bottom.
		/// </summary>
		protected virtual float TrackLeft => this.IsHorizontal ? ThumbWidth/2f : CenterX - TrackHeight/2f;
		protected virtual float TrackRight => this.IsHorizontal ? this.MeasuredWidth - ThumbWidth/2f : CenterX + TrackHeight/2f;
		protected virtual float TrackTop => this.IsHorizontal ? CenterY - TrackHeight/2f : ThumbHeight/2f;
		protected virtual float TrackBottom => this.IsHorizontal ? CenterY + TrackHeight / 2f : this.MeasuredHeight - ThumbHeight / 2f;

		protected virtual int TickSize => TrackHeight;

		/// <summary>
		/// Not clamped to MinPosition..MaxPosition. Every assignment notifies subscribers, even
		/// when the value is unchanged, and PostInvalidate allows the setter to be called from
		/// non-UI threads.
		/// </summary>
		public int Progress {
			get => _progress;
			set {
				_progress = value;
				_positionSubject.OnNext(value);
				PostInvalidate();
			}
		}

		public IObservable<int> ProgressObservable => _positionSubject;

		public int MaxPosition { get; set; }

		public int MinPosition { get; set; }

		/// <summary>
		/// Returns the current theme's default Thumb drawable.
		/// This method must be given this definition because Thumb is initialized by the constructor and a resource 
		/// lookup needs to take place first.
		/// Should be overridden if a different default is necessary.
		/// </summary>
		protected virtual int DefaultThumb() {
			// Any theme other than Light gets the dark thumb.
			return Globals.Theme switch {
				AppTheme.Light => Resource.Drawable.seekbar_thumb_default,
				_ => Resource.Drawable.seekbar_thumb_dark,
			};
		}

		public CustomProgressBar(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var attributes = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.CustomProgressBar, 0, 0);

			this.Orientation = (Orientation) attributes.GetInt(Resource.Styleable.CustomProgressBar_orientation, (int) Orientation.Horizontal);
			// An explicit thumb attribute takes precedence; otherwise the theme default from
			// DefaultThumb is used. DefaultThumb is virtual and called from the constructor, so an
			// override runs before the subclass's own constructor body.
			this.Thumb = attributes.GetDrawable(Resource.Styleable.CustomProgressBar_thumb) ?? ContextCompat.GetDrawable(context, DefaultThumb());
			this.NumberOfTickMarks = attributes.GetInt(Resource.Styleable.CustomProgressBar_numTicks, 5);

			// Additional tick marks.
			int tmRes = attributes.GetResourceId(Resource.Styleable.CustomProgressBar_additionalTicks, -1);
			// A missing attribute yields -1, which the greater-than-zero check treats as no extra
			// ticks, giving an empty array rather than null.
			_additionalTickMarks = tmRes > 0 ? this.Resources.GetIntArray(tmRes) : new int[0];

			this.MaxPosition = 100;
			this.MinPosition = 0;
			// The subject's initial value matches _progress, so early subscribers see 50.
			_positionSubject = new BehaviorSubject<int>(50);
			_progress = 50;

			InitializePaints();
		}

		private void InitializePaints()
		{
			this.TickPaint = new Paint {Color = Color.ParseColor("#737373"), StrokeWidth = 4f};
			this.TrackPaint = new Paint {Color = Color.ParseColor("#CDCDCD")};
			this.TrackBorderPaint = new Paint {Color = Color.ParseColor("#ababab"), StrokeWidth = 2f};
			this.TrackBorderPaint.SetStyle(Paint.Style.Stroke);
		}

		/// <summary>
		/// Color.ParseColor accepts strings such as #RRGGBB and throws on malformed input. No
		/// redraw is requested, so the new colour appears on the next draw.
		/// </summary>
		public void SetTrackColor(string rgb)
		{
			TrackPaint.Color = Color.ParseColor(rgb);
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Order matters: the track is filled and then outlined, the thumb is drawn over it,
			// and tick marks come last, so ticks appear on top of the thumb.
			base.OnDraw(canvas);
			this.DrawTrack(canvas);
			this.DrawThumb(canvas);
			this.DrawTickMarks(canvas);
		}

		protected virtual void DrawThumb(Canvas canvas)
		{
			this.Thumb.Bounds = this.CalculateThumbBounds();
			this.Thumb.Draw(canvas);
		}

		private Rect CalculateThumbBounds()
		{
			// For vertical bars the thumb's intrinsic height sets the horizontal extent and its
			// width sets the vertical extent.
			int thumbLength = this.IsHorizontal ? this.Thumb.IntrinsicWidth : this.Thumb.IntrinsicHeight;
			int thumbSecondary = this.IsHorizontal ? this.Thumb.IntrinsicHeight : this.Thumb.IntrinsicWidth;
			int position = this.CalculatePositionOffset(this.Progress);

			// Right adds one extra pixel. For example, a horizontal thumb 20 px wide at offset 100
			// gives Left 90 and Right 111.
			if(IsHorizontal)
				return new Rect {Left = position - DivideByTwo(thumbLength), Top = 0, Right = position + DivideByTwo(thumbLength) + 1, Bottom = thumbSecondary};

			return new Rect {Left = 0, Top = position - DivideByTwo(thumbSecondary), Right = thumbLength, Bottom = position + DivideByTwo(thumbSecondary) + 1};
		}

		private int CalculatePositionOffset(int position)
		{
			// Vertical bars pass the bottom edge as the start and the top edge as the end, pairing
			// MinPosition with the bottom and MaxPosition with the top. Both edges are truncated
			// to int before MathUtils.Interpolate.
			float trackStart = this.IsHorizontal ? this.TrackLeft : this.TrackBottom;
			float trackEnd = this.IsHorizontal ? this.TrackRight : this.TrackTop;
			return MathUtils.Interpolate((int) trackStart, (int) trackEnd, this.MinPosition, this.MaxPosition, position);
		}

		protected virtual void DrawTrack(Canvas canvas)
		{
			// Draw track.
			canvas.DrawRect(this.TrackLeft, this.TrackTop, this.TrackRight, this.TrackBottom, this.TrackPaint);
			// The same rectangle is drawn twice, first filled with TrackPaint and then outlined
			// with the 2-pixel stroke of TrackBorderPaint.
			canvas.DrawRect(this.TrackLeft, this.TrackTop, this.TrackRight, this.TrackBottom, this.TrackBorderPaint);
		}

		protected virtual void DrawTickMarks(Canvas canvas)
		{
			float trackStart = this.IsHorizontal ? this.TrackLeft : this.TrackTop;
			float trackEnd = this.IsHorizontal ? this.TrackRight : this.TrackBottom;
			float trackLen = trackEnd - trackStart;
			// The track is split into NumberOfTickMarks - 1 gaps. A 400 px track with 5 ticks
			// gives 100 px spacing, with ticks at the start, +100, +200, +300 and the end. These
			// ticks are laid out by pixel, not by value.
			float tickMarkSeparation = trackLen / (this.NumberOfTickMarks - 1);

			for(float pos = trackStart; pos <= trackEnd; pos += tickMarkSeparation)
				this.DrawTickMark(canvas, pos);

			foreach (var tm in _additionalTickMarks)
				this.DrawTickMark(canvas, CalculatePositionOffset(tm));
		}

		/// <summary>
		/// Draws a line TickSize long across the track at the given pixel offset. On vertical bars
		/// the line extends further left by the border stroke width.
		/// </summary>
		private void DrawTickMark(Canvas canvas, float position)
		{
			float trackRef = position;
			float a, d;
			
			if (this.IsHorizontal) {
				a = this.CenterY - DivideByTwo(this.TickSize);
				d = this.CenterY + DivideByTwo(this.TickSize);
				canvas.DrawLine(trackRef, a, trackRef, d, TickPaint);
			}
			else {
				float a2 = this.CenterX - DivideByTwo(this.TickSize) - TrackBorderPaint.StrokeWidth;
				float d2 = this.CenterX + DivideByTwo(this.TickSize);
				canvas.DrawLine(a2, trackRef, d2, trackRef, TickPaint);
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

			// Padding is included in the desired size before ResolveSize.
			int width = ResolveSize(this.CalculateDesiredWidth() + this.PaddingLeft + PaddingRight, widthMeasureSpec);
			int height = ResolveSize(this.CalculateDesiredHeight() + this.PaddingTop + this.PaddingBottom, heightMeasureSpec);

			this.SetMeasuredDimension(width, height);
		}

		/// <summary>
		/// Horizontal bars ask for the thumb's height and a width of 192 dp of track; vertical bars
		/// swap these, asking for the track length as height and the thumb height as width.
		/// </summary>
		protected virtual int CalculateDesiredHeight() => this.IsHorizontal ? this.ThumbHeight : this.TrackWidth;
		
		protected virtual int CalculateDesiredWidth() => this.IsHorizontal ? this.TrackWidth : this.ThumbHeight;

		/// <summary>
		/// Returns the number of pixels, based on the given device independent pixels.
		/// </summary>
		/// <param name="pixels">The number of device independent pixels to convert to pixels.</param>
		/// <returns>The number of pixels equal to the given value in device independent pixels.</returns>
		protected int ConvertDevicePixelsToPixels(int pixels) {
			// Scales by display density and rounds, so at density 2.0, 192 dp becomes 384 px and 7
			// dp becomes 14 px.
			return Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, pixels, Resources.DisplayMetrics)); 
		}

		/// <summary>
		/// Convert.ToInt32 rounds halves to even, so 7 gives 4 (3.5 rounds up) while 5 gives 2 (2.5
		/// rounds down).
		/// </summary>
		private int DivideByTwo(int value) => Convert.ToInt32(value/2f);
	}

	/// <summary>
	/// Selects which orientation the <see cref="SeekBarComponent"/> should be.
	/// </summary>
	enum Orientation
	{
		/// <summary>
		/// These values match the integers read from the orientation attribute in the constructor,
		/// where 0 (Horizontal) is the default.
		/// </summary>
		Horizontal = 0, 
		Vertical = 1
	}
}
