using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Seek bar of the channel controls (sub-trim, speed, dual slider) with tick marks at each
    /// quarter of its range. ProgressObservable emits on every progress change, from the user or
    /// from code, with the change from the previous progress.
    /// </summary>
    public class SeekBarWithTickMarks : SeekBar
    {
        public class ProgressEventArgs
        {
            public int Progress { get; set; }

            public int ProgressDelta { get; set; }

            public bool FromUser { get; set; }
        }

        private const int TickCount = 4;
        private readonly Paint _tickPaint = new Paint { Color = Color.Gray, StrokeWidth = 2 };
        private readonly Subject<ProgressEventArgs> _progressSubject = new Subject<ProgressEventArgs>();
        private int _lastProgress;

        public IObservable<ProgressEventArgs> ProgressObservable => _progressSubject.AsObservable();

        public SeekBarWithTickMarks(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ProgressChanged += (sender, args) =>
            {
                var delta = args.Progress - _lastProgress;
                _lastProgress = args.Progress;
                _progressSubject.OnNext(new ProgressEventArgs { Progress = args.Progress, ProgressDelta = delta, FromUser = args.FromUser });
            };
        }

        protected override void OnDraw(Canvas canvas)
        {
            float width = Width - PaddingLeft - PaddingRight;
            for (int i = 0; i <= TickCount; i++)
            {
                float x = PaddingLeft + width * i / TickCount;
                canvas.DrawLine(x, 0, x, Height, _tickPaint);
            }
            base.OnDraw(canvas);
        }
    }
}
