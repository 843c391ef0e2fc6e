// Stand-in for Android.App of Mono.Android (and AndroidX FragmentActivity): Application, Activity
// with its lifecycle on the UI looper and the activity stack, Service started and bound, Dialog and
// AlertDialog with their own view trees, the attributes the manifest is made from, alarms on the
// looper's clock, the device policy that locks the screen for an active device admin, and the inert
// activity-manager service.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { public bool Exported { get; set; } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public int Priority { get; set; }
        public string[] Categories { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public class Application : ContextWrapper
    {
        public Application() { }
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The running app; a plain Application when the host started none.</summary>
        public static Context Context => Host.App ??= new Application();
        public static System.Threading.SynchronizationContext SynchronizationContext => Looper.MainLooper.Context;

        public virtual void OnCreate() { }

        internal readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Remove(callback);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    public class Activity : ContextThemeWrapper
    {
        public Activity() { Window = new Window(this); }
        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

        public Intent Intent { get; set; }
        public Window Window { get; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public Application Application => Host.App ?? (Application)Application.Context;
        public AndroidX.Fragment.App.FragmentManager FragmentManager => _fragments ??= new AndroidX.Fragment.App.FragmentManager(this);
        AndroidX.Fragment.App.FragmentManager _fragments;

        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Started, Resumed;

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public void SetContentView(View view) => Window.SetContentView(view);
        /// <summary>
        /// Always answers true and ignores the feature, unlike Android, which throws when a feature
        /// is requested after the content has been set.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.OnUiThread) action(); else Looper.MainLooper.Post(action);
        }

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(intent, this, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public void Finish() => ActivityStack.Finish(this);
        public void FinishAfterTransition() => Finish();
        /// <summary>Finishes this activity and every one below it.</summary>
        public void FinishAffinity()
        {
            int i = Host.Stack.IndexOf(this);
            foreach (var a in Host.Stack.Take(i + 1).Reverse().ToList()) a.Finish();
        }

        /// <summary>The user answers on the looper: grants unless the host says the user denies.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) => Looper.MainLooper.Post(() =>
        {
            bool grant = !Host.DenyPermissions;
            foreach (var p in permissions) if (grant) Host.Grant(p);
            Host.Record("permission: " + string.Join(",", permissions) + (grant ? " granted" : " denied"));
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => CheckSelfPermission(p)).ToArray());
        });

        protected virtual void OnCreate(Bundle savedInstanceState) => Each(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Each(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Each(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Each(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Each(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Each(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);

        void Each(Action<Application.IActivityLifecycleCallbacks> f)
        {
            foreach (var c in (Host.App?.Callbacks ?? new List<Application.IActivityLifecycleCallbacks>()).ToList()) f(c);
        }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() { Started = true; OnStart(); }
        internal void PerformRestart() { OnRestart(); PerformStart(); }
        internal void PerformResume() { Resumed = true; OnResume(); Window.DecorView.AttachToWindow(); }
        internal void PerformPause() { Resumed = false; OnPause(); }
        internal void PerformStop() { Started = false; OnStop(); }
        /// <summary>A dialog still shown by a destroyed activity goes with its window (Android logs it as leaked).</summary>
        internal void PerformDestroy()
        {
            IsDestroyed = true;
            OnDestroy();
            Window.DecorView.Detach();
            if (Host.ShownDialogs.RemoveAll(d => d.Context == this) > 0) Host.Record("dialog: leaked by " + GetType().FullName);
        }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>The activity stack: launches and finishes run on the looper, in Android's order.</summary>
    static class ActivityStack
    {
        internal static void Start(Intent intent, Activity caller, int requestCode)
        {
            var type = intent.Component?.Type ?? (intent.Component != null ? Host.FindType(intent.Component.ClassName) : null);
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // Another app's screen (viewer, share, settings, file picker): recorded, nothing opens.
                // A screen started for a result answers with the host's pick (as a file URI), else cancelled.
                Host.Record("activity: external " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
                // The system pages for overlay and write-settings access, the device-admin page and the request to turn
                // Bluetooth on: the user allows unless the host denies. The device-admin page answers Ok when the admin
                // is made active, the Bluetooth request when Bluetooth is turned on.
                bool admin = intent.Action == Android.App.Admin.DevicePolicyManager.ActionAddDeviceAdmin;
                bool bluetooth = intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable;
                var special = intent.Action == "android.settings.action.MANAGE_OVERLAY_PERMISSION" ? Android.Provider.Settings.OverlayPermission
                    : intent.Action == Android.Provider.Settings.ActionManageWriteSettings ? Android.Provider.Settings.WriteSettingsPermission
                    : admin && Android.App.Admin.DevicePolicyManager.Declared(intent) || bluetooth ? intent.Action : null;
                bool allowed = special != null && !Host.DenyPermissions;
                if (allowed) Host.Grant(special);
                if (allowed && bluetooth) Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Enable();
                if (caller != null && requestCode >= 0)
                    Looper.MainLooper.Post(() =>
                    {
                        if (admin || bluetooth) { caller.PerformActivityResult(requestCode, allowed ? Result.Ok : Result.Canceled, null); return; }
                        var pick = Host.TakePicks(1);
                        var data = pick.Count == 0 ? null : new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(pick[0])));
                        caller.PerformActivityResult(requestCode, data == null ? Result.Canceled : Result.Ok, data);
                    });
                return;
            }
            Looper.MainLooper.Post(() => Launch(type, intent, caller, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            bool singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) ||
                type.GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().Any(x => x.LaunchMode == LaunchMode.SingleTop);
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var a in Host.Stack.ToList()) Remove(a, false);
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                // The activities above an instance of the class go; a single-top instance stays, others are made anew.
                int i = Host.Stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing);
                if (i >= 0) foreach (var a in Host.Stack.Skip(singleTop ? i + 1 : i).Reverse().ToList()) Remove(a, false);
            }
            if (singleTop && Host.Top?.GetType() == type && !Host.Top.IsFinishing)
            {
                var top = Host.Top;
                if (!top.Started) top.PerformRestart();
                if (!top.Resumed) top.PerformResume();
                return;
            }
            var prev = Host.Top;
            var act = (Activity)Host.Create(type);
            act.BaseContext = Host.App ?? Application.Context;
            act.Intent = intent;
            act.Caller = caller;
            act.RequestCode = requestCode;
            Host.Stack.Add(act);
            Host.Record("activity: start " + type.FullName);
            if (prev != null && prev.Resumed) prev.PerformPause();
            act.PerformCreate();
            if (!act.IsFinishing)
            {
                act.PerformStart();
                act.PerformResume();
            }
            // A dialog-themed activity leaves the one below it visible: paused, not stopped.
            if (!IsDialog(act)) foreach (var below in Host.Stack.Where(b => b != act && b.Started && !b.IsDestroyed).Reverse().ToList()) below.PerformStop();
            if (prev != null && NoHistory(prev)) prev.Finish();
        }

        static bool IsDialog(Activity a) =>
            a.GetType().GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().Any(x => x.Theme?.Contains("Dialog") == true) ||
            Android.Content.Res.ResourceTable.NameOf(a.Theme.Id).name?.Contains("Dialog") == true;

        static bool NoHistory(Activity a) =>
            a.GetType().GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().Any(x => x.NoHistory) ||
            a.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true;

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing) return;
            a.IsFinishing = true;
            Looper.MainLooper.Post(() => Remove(a, true));
        }

        static void Remove(Activity a, bool resumeBelow)
        {
            if (a.IsDestroyed) return;
            a.IsFinishing = true;
            bool wasTop = a == Host.Top;
            if (a.Resumed) a.PerformPause();
            Host.Stack.Remove(a);
            if (a.Caller != null && a.RequestCode >= 0 && !a.Caller.IsDestroyed)
                a.Caller.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
            var below = Host.Stack.LastOrDefault(b => !b.IsFinishing);
            if (resumeBelow && wasTop && below != null && !below.Resumed)
            {
                if (!below.Started) below.PerformRestart();
                below.PerformResume();
            }
            if (a.Started) a.PerformStop();
            a.PerformDestroy();
            Host.Record("activity: finish " + a.GetType().FullName);
        }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public void StopSelf() => ServiceHost.Stop(GetType());
    }

    /// <summary>Running services: created once, started and bound on the looper.</summary>
    static class ServiceHost
    {
        static readonly Dictionary<IServiceConnection, Type> _bindings = new Dictionary<IServiceConnection, Type>();
        static int _startId;

        static Type TypeOf(Intent i) => i.Component?.Type ?? (i.Component != null ? Host.FindType(i.Component.ClassName) : null);

        static Service Get(Type t, bool create)
        {
            if (Host.Services.TryGetValue(t, out var s) || !create) return s;
            s = (Service)Host.Create(t);
            s.BaseContext = Host.App ?? Application.Context;
            Host.Services[t] = s;
            Host.Record("service: create " + t.FullName);
            s.OnCreate();
            return s;
        }

        internal static ComponentName Start(Context ctx, Intent intent)
        {
            var t = TypeOf(intent);
            if (t == null || !typeof(Service).IsAssignableFrom(t)) { Host.Record("service: not found " + intent); return null; }
            Looper.MainLooper.Post(() => Get(t, true).OnStartCommand(intent, 0, ++_startId));
            return intent.Component;
        }

        internal static bool Stop(Intent intent) { var t = TypeOf(intent); return t != null && Stop(t); }

        /// <summary>
        /// Destroys the service at once even while connections are still bound, unlike Android,
        /// which keeps a service bound with BIND_AUTO_CREATE running until those connections
        /// unbind.
        /// </summary>
        internal static bool Stop(Type t)
        {
            if (!Host.Services.TryGetValue(t, out var s)) return false;
            Host.Services.Remove(t);
            Host.Record("service: destroy " + t.FullName);
            s.OnDestroy();
            return true;
        }

        internal static bool Bind(Context ctx, Intent intent, IServiceConnection conn, Bind flags)
        {
            var t = TypeOf(intent);
            if (t == null || !typeof(Service).IsAssignableFrom(t)) return false;
            _bindings[conn] = t;
            Looper.MainLooper.Post(() =>
            {
                var s = Get(t, flags.HasFlag(Android.Content.Bind.AutoCreate));
                if (s == null) return;
                var binder = s.OnBind(intent);
                if (binder != null && _bindings.ContainsKey(conn)) conn.OnServiceConnected(intent.Component, binder);
            });
            return true;
        }

        /// <summary>
        /// Only forgets the connection: the service is neither told nor destroyed, unlike Android,
        /// which destroys a service that was only bound once its last connection unbinds.
        /// </summary>
        internal static void Unbind(IServiceConnection conn) => _bindings.Remove(conn);
    }

    public class ActivityManager : Java.Lang.Object
    {
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
            Host.Services.Keys.Take(maxNum).Select(t => new RunningServiceInfo { Service = new ComponentName(Application.Context, t) }).ToList();

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
        }
    }

    public enum AlarmType { RtcWakeup = 0 }
    [Flags] public enum PendingIntentFlags { Immutable = 0x04000000, UpdateCurrent = 0x08000000 }

    /// <summary>A broadcast sent later for the app. Asking again with the same request code, action and
    /// receiver gives the same one; UpdateCurrent puts the new intent's extras in it.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> _all = new List<PendingIntent>();
        readonly int _requestCode;
        Intent _intent;
        PendingIntent(int requestCode, Intent intent) { _requestCode = requestCode; _intent = intent; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (_all)
            {
                // A match compares only the request code, the action and the receiver class name;
                // the data, type and categories that Android also compares are ignored here, so
                // intents that differ only in those share one PendingIntent.
                var p = _all.FirstOrDefault(x => x._requestCode == requestCode && x._intent.Action == intent.Action && x._intent.Component?.ClassName == intent.Component?.ClassName);
                if (p == null) _all.Add(p = new PendingIntent(requestCode, intent));
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) p._intent = intent;
                return p;
            }
        }

        internal void Send() => BroadcastRegistry.Global.Send(Application.Context, _intent);
    }

    /// <summary>Alarms fall due on the UI looper's virtual clock: the wall-clock time of an RTC alarm is
    /// taken as a delay from now. Setting an alarm again for the same PendingIntent replaces it.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            Looper.MainLooper.Post(operation.Send, triggerAtMillis - DateTimeOffset.Now.ToUnixTimeMilliseconds(), operation);
        }

        public void Cancel(PendingIntent operation) => Looper.MainLooper.Remove(operation);
    }

    /// <summary>A dialog window with its own view tree; shown dialogs are listed by the host.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; Window = new Window(context); }
        /// <summary>
        /// The theme id is ignored in this stub, unlike Android, which styles the dialog with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }

        public Context Context { get; }
        public Window Window { get; }
        public LayoutInflater LayoutInflater => new LayoutInflater(Context);
        public bool IsShowing { get; private set; }
        public Activity OwnerActivity { get; set; }
        internal bool Cancelable = true;
        bool _created;
        internal string Title;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public bool RequestWindowFeature(int featureId) => true;
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
        public void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Does nothing in this stub, so a touch outside never cancels the dialog, unlike Android,
        /// where passing true makes such a touch cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public virtual void SetTitle(string title) => Title = title;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        /// <summary>The first Show runs OnCreate; the dialog is then listed by the host.</summary>
        public virtual void Show()
        {
            if (IsShowing) return;
            if (!_created) { _created = true; OnCreate(null); }
            IsShowing = true;
            Host.ShownDialogs.Add(this);
            Host.Record("dialog: show " + (Title ?? GetType().Name));
            Window.DecorView.AttachToWindow();
        }

        public void Hide() { IsShowing = false; Host.ShownDialogs.Remove(this); }

        public virtual void Dismiss()
        {
            if (!Host.ShownDialogs.Remove(this) && !IsShowing) return;
            IsShowing = false;
            Host.Record("dialog: dismiss " + (Title ?? GetType().Name));
            Window.DecorView.Detach();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }
    }

    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Context context) : base(context) { }

        /// <summary>
        /// SetView and SetMessage replace the whole content view, so a title, message or buttons
        /// already placed are lost, unlike Android, where these fill separate parts of the alert's
        /// layout.
        /// </summary>
        public void SetView(View view) => Window.SetContentView(view);
        public void SetMessage(string message) => Window.SetContentView(new TextView(Context) { Text = message });

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            string _title, _message;
            View _view;
            bool _cancelable = true;
            readonly List<(string text, EventHandler<DialogClickEventArgs> handler, int which)> _buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

            public Builder(Context context) { _context = context; }
            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((text, handler, -1)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((text, handler, -2)); return this; }

            /// <summary>The dialog's tree: title, message, the given view, then one button a choice.</summary>
            public AlertDialog Create()
            {
                var d = new AlertDialog(_context) { Title = _title, Cancelable = _cancelable };
                var root = new LinearLayout(_context) { Orientation = Orientation.Vertical };
                if (_title != null) root.AddView(new TextView(_context) { Text = _title });
                if (_message != null) root.AddView(new TextView(_context) { Text = _message });
                if (_view != null) root.AddView(_view);
                foreach (var (text, handler, which) in _buttons)
                {
                    var b = new Button(_context) { Text = text };
                    b.Click += (s, e) => { handler?.Invoke(d, new DialogClickEventArgs(which)); d.Dismiss(); };
                    root.AddView(b);
                }
                if (root.ChildCount > 0) d.Window.SetContentView(root);
                return d;
            }

            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

}

namespace Android.App.Admin
{
    /// <summary>Device policy: only an active device admin may lock the screen (recorded). The user makes the
    /// app's admin active on the ADD_DEVICE_ADMIN page, for a receiver that the manifest declares with the
    /// BIND_DEVICE_ADMIN permission.</summary>
    public class DevicePolicyManager : Java.Lang.Object
    {
        public const string ActionAddDeviceAdmin = "android.app.action.ADD_DEVICE_ADMIN";
        public const string ExtraDeviceAdmin = "android.app.extra.DEVICE_ADMIN";

        public void LockNow()
        {
            if (!IsAdminActive(null)) throw new Java.Lang.SecurityException();
            Host.Record("device: lock now");
        }

        /// <summary>
        /// The admin argument is ignored: any component counts as active once the add-device-admin
        /// page was allowed, unlike Android, which answers for the given component only.
        /// </summary>
        public bool IsAdminActive(ComponentName admin) => Host.IsGranted(ActionAddDeviceAdmin);

        internal static bool Declared(Intent page) =>
            page.Extras.Get(ExtraDeviceAdmin) is ComponentName admin && Host.Manifest()?.Descendants("receiver").Any(r =>
                (string)r.Attribute(Host.AndroidName("name")) == admin.ClassName &&
                (string)r.Attribute(Host.AndroidName("permission")) == "android.permission.BIND_DEVICE_ADMIN") == true;
    }

    /// <summary>The base of the app's device-admin receiver; the admin events are not sent here.</summary>
    public class DeviceAdminReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent) { }
    }
}
