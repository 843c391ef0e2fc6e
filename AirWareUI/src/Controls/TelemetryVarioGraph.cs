using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Shared.DataStructures;

namespace AirWare.UI.Controls
{
	/// <summary>
	/// Line graph of vario samples: a horizontal zero line at mid height, a vertical line at the
	/// right edge, and a polyline scaled by XFactor and YFactor.
	/// </summary>
	internal class TelemetryVarioGraph : View
	{
		Paint _backgroundPaint;
		Paint _borderPaint;
		Paint _labelPaint;
		Paint _inLabelPaint;
		Paint _inOutArrowPaint;
		Paint _outLabelPaint;
		Paint _crosshairPaint;
		Paint _curvePaint;
		Paint _curvePointPaint;
		Paint _fillPaint;

		/// <summary>
		/// This is the full width, so the vertical grid line lands on the right edge.
		/// </summary>
		int MidpointX => Width;
		int MidpointY => (int)(Height / 2.0);

        private List<float> MyPoints = new List<float>();
        private int XFactor = 15;
        private int YFactor = 8;

		readonly CurveSmoother _smoother = new CurveSmoother();

		public TelemetryVarioGraph(Context context, IAttributeSet attrs)
			: base (context, attrs)
		{
			InitializePaints();
		}

		void InitializePaints ()
		{
			_backgroundPaint = new Paint ();
			_backgroundPaint.Color = new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.White));

			this._borderPaint = new Paint ();
			this._borderPaint.StrokeWidth = 1.0f;
			this._borderPaint.Color = new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.PinkishGrey));
			this._borderPaint.SetStyle (Android.Graphics.Paint.Style.Stroke);

			this._labelPaint = new TextPaint ();
			this._labelPaint.TextSize = 20.0f;
			this._labelPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.Black));
			this._labelPaint.AntiAlias = true;

			this._inLabelPaint = new TextPaint ();
			this._inLabelPaint.TextSize = 20.0f;
			this._inLabelPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.Black));
			this._inLabelPaint.AntiAlias = true;
			this._inLabelPaint.TextAlign = Android.Graphics.Paint.Align.Right;

			this._outLabelPaint = new TextPaint ();
			this._outLabelPaint.TextSize = 20.0f;
			this._outLabelPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.Black));
			this._outLabelPaint.AntiAlias = true;

			this._inOutArrowPaint = new Paint ();
			this._inOutArrowPaint.StrokeWidth = 2.0f;
			this._inOutArrowPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.Black));
			this._inOutArrowPaint.AntiAlias = true;
			this._inOutArrowPaint.SetStyle (Android.Graphics.Paint.Style.Stroke);

			this._crosshairPaint = new Paint ();
			this._crosshairPaint.StrokeWidth = 3.0f;
			if(Globals.Theme == AppTheme.Light)
				this._crosshairPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.Black));
			else 
				this._crosshairPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.White));

			this._curvePaint = new Paint ();
			this._curvePaint.StrokeWidth = 2.0f;
			this._curvePaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.BurntOrange));
			this._curvePaint.AntiAlias = true;
			this._curvePaint.SetStyle (Android.Graphics.Paint.Style.Stroke);

			this._curvePointPaint = new Paint ();
			this._curvePointPaint.StrokeWidth = 4.0f;
			this._curvePointPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.BurntOrange));
			this._curvePointPaint.AntiAlias = true;
			this._curvePointPaint.SetStyle (Android.Graphics.Paint.Style.Fill);

			this._fillPaint = new Paint ();
			this._fillPaint.Color = new Android.Graphics.Color (ContextCompat.GetColor (Context, Resource.Color.PumpkinOrange));
			this._fillPaint.SetStyle (Android.Graphics.Paint.Style.Fill);
		}

		protected override void OnDraw (Android.Graphics.Canvas canvas)
		{
			base.OnDraw (canvas);
			DrawBackground (canvas);
			DrawGridLines (canvas);
			DrawLine (canvas);
		}

		void DrawBackground (Android.Graphics.Canvas canvas)
		{
			canvas.DrawRect (0, 0, Width, Height, _backgroundPaint);
		}

		void DrawGridLines (Android.Graphics.Canvas canvas)
		{
			canvas.DrawLine (0, MidpointY, Width, MidpointY, _borderPaint);
			canvas.DrawLine (MidpointX, 0, MidpointX, Height, _borderPaint);
		}

		/// <summary>
		/// This turns around and calls the DrawMyWay method which I actually wanted to write
		/// </summary>
		/// <param name="canvas"></param>
		public void DrawLine(Android.Graphics.Canvas canvas)
		{
			try
			{
				DrawMyWay(canvas);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Copies the supplied List of floats into the 'MyPoints' member variable which is then used to draw the line graph
		/// </summary>
		/// <param name="pYPoints"></param>
		public void CopyMyPoints(List<float> pYPoints)
		{
			//make a copy of the incoming values
			MyPoints.Clear();
			// Drawing reads only this copy, so later changes to the caller's list do not alter the
			// graph until the next copy.
			MyPoints.AddRange(pYPoints);
		}

		//To handle the different Graph Durations, we set some values
		public void SetGraphWidth(int duration, int _graphDelay, int Unit_System)
		{
			// XFactor is the number of samples across the width. Example: delay 16 and duration 10
			// give 40 samples; delay 32 and duration 30 give 20. Delays 0, 1, 8, 16 and 32 are
			// matched before the duration == 0 check; any other delay with duration 0 also gives
			// 0, which stops drawing.
			if (_graphDelay == 32)
			{
				XFactor = Convert.ToInt32(duration / 1.5);
				YFactor = 8;
			}
			else if (_graphDelay == 16)
			{
				XFactor = (duration * 4);
				YFactor = 8;
			}
			else if (_graphDelay == 8)
			{
				XFactor = (duration * 2);
				YFactor = 8;
			}
			else if (_graphDelay == 1)
			{
				XFactor = duration;
				YFactor = 8;
			}
			else if(_graphDelay == 0) //PIC or VCP
			{
				XFactor = 0;
				YFactor = 8;
			}
			else if (duration == 0) //Setting 0 for this attribute means : Full flight
			{
				XFactor = 0;
				YFactor = 8;
			}      
			else if (_graphDelay == 2)
			{
				// Integer division: duration 5 with delay 2 gives 2.
				XFactor = (duration / _graphDelay);
				YFactor = 8;
			}
			else if (_graphDelay == 3)
			{
				XFactor = (duration / _graphDelay);
				YFactor = 8;
			}
			else if (_graphDelay == 4)
			{
				XFactor = (duration / _graphDelay);
				YFactor = 8;
			}
			else if (_graphDelay == 5)
			{
				XFactor = (duration / _graphDelay);
				YFactor = 8;
			}
			else
			{
				XFactor = (duration * _graphDelay);
				YFactor = 8;
			}
			
			// Values 2 and above double the vertical scale from 8 to 16 pixels per unit.
			if (Unit_System >= 2)		// Unit System is either Metric Per Second or Imperial Per Second
			{			
				//We have to double the YFactor as well to cater for the increase in the max and the min
				YFactor *= 2;
			}
		}

		/// <summary>
		/// This method draws the line graph
		/// </summary>
		public void DrawMyWay(Android.Graphics.Canvas canvas)
		{
			// No samples or a zero or negative XFactor draw nothing; a zero XFactor would
			// otherwise divide by zero below.
			if (MyPoints.Count <= 0)
				return;
			else if (XFactor <= 0)
				return;

			List<float> TempNums = new List<float>();
			TempNums.AddRange(MyPoints);

            //Draw Cross Hair
            canvas.DrawLine(canvas.Width / XFactor, 0, canvas.Width / XFactor, canvas.Height, _crosshairPaint);
   
            List<float> Points = new List<float>();
			//Add Points
			for (int i = 0; i < TempNums.Count - 1; i++)
			{
				// A value of -99 ends the line at that sample; nothing after it is drawn.
				if (TempNums[i] == -99 || TempNums[i + 1] == -99)
					break;

				// Segments starting beyond the right edge are dropped, so a long list only plots
				// its first XFactor samples or so.
				var x_outline1 = ConvertX(i);
				//if our x is greater than our canvas width then we don't need to draw
				if (x_outline1 > canvas.Width)
					break;

                var y_outline1 = ConvertY(TempNums[i]);
				var x_outline2 = ConvertX(i + 1);
                var y_outline2 = ConvertY(TempNums[i + 1]);

				Points.Add(x_outline1);
				Points.Add(y_outline1);
				Points.Add(x_outline2);
                Points.Add(y_outline2);
			}

			// DrawLines takes four floats per segment, which is why both ends of every segment are
			// added.
			canvas.DrawLines(Points.ToArray(), _curvePointPaint);
		}

		/// <summary>
		/// Converts an X value based on the canvas width
		/// </summary>
		/// <returns></returns>
		public float ConvertX(float X)
		{
			// Width / XFactor is integer division before the multiply: width 600 and XFactor 40
			// give 15 pixels per sample, so sample 4 lands at x = 60.
			return X * (Width / XFactor);
		}

		/// <summary>
		/// Convert the Y value based on the canvas height and midpoint location
		/// </summary>
		/// <param name="Y"></param>
		/// <returns></returns>
		public float ConvertY(float Y)
		{
			// Zero sits at mid height and positive values go up. Example: height 200, YFactor 8,
			// value 2.5 gives y = 100 - 20 = 80.
			var ypoint = this.Height / 2;
			Y = Y * YFactor;
			return ypoint - Y;
		}
	}
}
