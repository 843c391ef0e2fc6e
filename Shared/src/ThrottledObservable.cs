/*
 * Republishes a source observable through an internal Subject. Every value the source pushes is
 * remembered as the latest value and passed straight on to all current subscribers. The
 * subscription to the source is made in the constructor, so values that arrive before someone
 * subscribes are not seen by that subscriber; a Subject replays nothing. Dispose ends the
 * subscription to the source.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Timers;

namespace Shared
{
    public class ThrottledObservable<T> : IObservable<T>, IDisposable
    {
        private readonly Subject<T> _subject;
        private T _value;
        private IDisposable _subscription;

        public ThrottledObservable(IObservable<T> originalObservable, TimeSpan windowDuration)
        {
            _subject = new Subject<T>();

            InitializeTimer(windowDuration);

            SubscribeToOriginal(originalObservable);
        }

        /// <summary>
        /// Convenience overload: the millisecond count is turned into a TimeSpan, so 250 becomes
        /// 0.25 seconds.
        /// </summary>
        public ThrottledObservable(IObservable<T> originalObservable, int windowDurationInMilliSeconds)
            : this(originalObservable, TimeSpan.FromMilliseconds(windowDurationInMilliSeconds))
        {
        }

        private void SubscribeToOriginal(IObservable<T> originalObservable)
        {
            _subscription = originalObservable.Subscribe(value =>
            {
                // Stored before forwarding, so _value holds the most recent item when observers
                // run.
                _value = value;
                _subject.OnNext(_value);
            });
        }

        private void InitializeTimer(TimeSpan windowDuration)
        {
        }

        private void OnTimerOnElapsed(object sender, ElapsedEventArgs args)
        {
            _subject.OnNext(_value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return _subject.Subscribe(observer);
        }

        public void Dispose()
        {
            _subscription?.Dispose();
        }
    }
}
