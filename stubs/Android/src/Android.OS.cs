// Stand-in for Android.OS and Android.Runtime of Mono.Android: the UI looper (one queue with a
// virtual clock that posts from any thread go to), Handler, Bundle, Build, SystemClock, Environment
// folders under the host's root, and the inert power, vibrator and process services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AndroidStandIn;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(System.Exception e) { Exception = e; }
        public System.Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception that escapes a post on the UI looper.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool Raise(System.Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// A plain C# cast, which throws InvalidCastException unless the object's .NET type is T.
        /// Mono.Android's JavaCast can also wrap an object for a Java interface that it implements
        /// only on the Java side.
        /// </summary>
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}

namespace Android.OS
{
    /// <summary>
    /// The one UI looper. Posts from any thread are queued by due time on a virtual clock; the host
    /// runs them on the thread that drives it (RunUntilIdle / Advance / Wait), which is the UI thread.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        sealed class Item { public long Due; public long Seq; public Action Run; public object Token; }

        public static Looper MainLooper { get; } = new Looper();
        readonly List<Item> _queue = new List<Item>();
        readonly object _lock = new object();
        long _seq;
        internal long Now;
        internal System.Threading.Thread UiThread = System.Threading.Thread.CurrentThread;
        internal readonly UiSynchronizationContext Context;

        Looper() { Context = new UiSynchronizationContext(this); }

        public Java.Lang.Thread Thread => Java.Lang.Thread.Of(UiThread);
        public static Looper MyLooper() => System.Threading.Thread.CurrentThread == MainLooper.UiThread ? MainLooper : null;
        internal bool OnUiThread => System.Threading.Thread.CurrentThread == UiThread;

        internal void Post(Action a, long delayMs = 0, object token = null)
        {
            lock (_lock)
            {
                // Delays count on the virtual clock Now, which moves only in Advance and Wait, so
                // RunUntilIdle alone never runs a delayed post. On Android, delays pass with real
                // uptime.
                _queue.Add(new Item { Due = Now + Math.Max(0, delayMs), Seq = _seq++, Run = a, Token = token });
                Monitor.PulseAll(_lock);
            }
        }

        internal void Remove(object token) { lock (_lock) _queue.RemoveAll(i => i.Token == token); }
        internal void Clear() { lock (_lock) _queue.Clear(); Now = 0; }

        Item Next(long until)
        {
            lock (_lock)
            {
                Item best = null;
                foreach (var i in _queue)
                    if (i.Due <= until && (best == null || i.Due < best.Due || (i.Due == best.Due && i.Seq < best.Seq))) best = i;
                if (best != null) _queue.Remove(best);
                return best;
            }
        }

        void RunItem(Item i)
        {
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try { i.Run(); }
            catch (Exception e) when (Runtime.AndroidEnvironment.Raise(e)) { }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        internal void RunUntilIdle()
        {
            UiThread = System.Threading.Thread.CurrentThread;
            for (int n = 0; n < 100000; n++)
            {
                var i = Next(Now);
                if (i == null) return;
                RunItem(i);
            }
            Host.Record("looper: still busy after 100000 posts");
        }

        internal void Advance(long ms)
        {
            long target = Now + ms;
            RunUntilIdle();
            Item i;
            while ((i = Next(target)) != null)
            {
                if (i.Due > Now) Now = i.Due;
                RunItem(i);
                RunUntilIdle();
            }
            Now = target;
            RunUntilIdle();
        }

        internal void Wait(int ms)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            var last = DateTime.UtcNow;
            while (true)
            {
                var now = DateTime.UtcNow;
                Advance((long)(now - last).TotalMilliseconds);
                last = now;
                var left = (int)(end - now).TotalMilliseconds;
                if (left <= 0) return;
                lock (_lock)
                    if (!_queue.Any(x => x.Due <= Now)) Monitor.Wait(_lock, Math.Min(left, 10));
            }
        }
    }

    /// <summary>Application.SynchronizationContext: Post queues on the UI looper; Send runs inline on it.</summary>
    public sealed class UiSynchronizationContext : SynchronizationContext
    {
        readonly Looper _looper;
        internal UiSynchronizationContext(Looper looper) { _looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.OnUiThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            _looper.Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper is ignored: every Handler posts to the main looper.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { Looper.MainLooper.Post(action, 0, this); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.MainLooper.Post(action, delayMillis, this); return true; }
        /// <summary>
        /// The token is ignored, so every pending post of this handler is dropped. Android removes
        /// everything only for a null token, and otherwise removes just the callbacks and messages
        /// whose obj equals the token.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.MainLooper.Remove(this);
        public Message ObtainMessage(int what) => new Message { What = what, Target = this };
        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { What = what, Obj = obj, Target = this };
        public Message ObtainMessage(int what, int arg1, int arg2) => new Message { What = what, Arg1 = arg1, Arg2 = arg2, Target = this };
        public Message ObtainMessage(int what, int arg1, int arg2, Java.Lang.Object obj) => new Message { What = what, Arg1 = arg1, Arg2 = arg2, Obj = obj, Target = this };
        public bool SendMessage(Message msg) { msg.Target = this; return Post(() => HandleMessage(msg)); }
        public virtual void HandleMessage(Message msg) { }
    }

    public sealed class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Bundle Data { get; set; } = new Bundle();
        public Handler Target { get; set; }
        public static Message Obtain(Handler h, int what) => new Message { Target = h, What = what };
        public void SendToTarget() => Target?.SendMessage(this);
    }

    public sealed class Messenger : Java.Lang.Object
    {
        readonly Handler _target;
        public Messenger(Handler target) { _target = target; }
        public void Send(Message message) => _target.SendMessage(message);
    }

    public interface IBinder { }
    public interface IParcelable { }

    public class Binder : Java.Lang.Object, IBinder
    {
        public Binder() { }
    }

    /// <summary>Key/value extras of intents and saved state.</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { foreach (var kv in other.Map) Map[kv.Key] = kv.Value; }
        public ICollection<string> KeySet() => Map.Keys;
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public void PutString(string key, string value) => Map[key] = value;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutByteArray(string key, byte[] value) => Map[key] = value;
        public object Get(string key) => Map.TryGetValue(key, out var v) ? v : null;
        internal T Get<T>(string key, T defaultValue) => Map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public string GetString(string key) => Get<string>(key, null);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
    }

    public enum BuildVersionCodes { Kitkat = 19, M = 23, P = 28, Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device this app runs on is an Android 11 transmitter.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    /// <summary>The clock of the UI looper: it advances with the looper's virtual time.</summary>
    public static class SystemClock
    {
        static readonly long _boot = 100000;
        public static long ElapsedRealtime() => _boot + Looper.MainLooper.Now;
        public static long UptimeMillis() => _boot + Looper.MainLooper.Now;
    }

    /// <summary>Shared storage folders, under the host's root folder.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Host.Dir("sdcard"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Host.Dir("sdcard", type));
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        /// <summary>Recorded; the host decides whether to stop the app.</summary>
        public static void KillProcess(int pid) => Host.Record("kill process " + pid);
    }

    /// <summary>The "status" extra of the battery broadcast.</summary>
    public enum BatteryStatus { Unknown = 1, Charging = 2, Discharging = 3, NotCharging = 4, Full = 5 }

    public enum WakeLockFlags { Partial = 1 }

    public class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at true, while Android reports false whenever the screen is off.
        /// </summary>
        public bool IsInteractive => true;
        public bool IsScreenOn => true;
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock();

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            /// <summary>
            /// A plain flag here. Android wake locks are reference counted by default, so two
            /// Acquire calls need two Release calls, and releasing a lock that is not held throws.
            /// </summary>
            public void Acquire() => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) => Host.Record("vibrate " + milliseconds);
        public void Cancel() { }
    }

    [Flags]
    public enum FileObserverEvents { Create = 256, Delete = 512, CloseWrite = 8 }
}
