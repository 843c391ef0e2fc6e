// Stand-in for Android.Content, Android.Content.PM and Android.Preferences of Mono.Android:
// contexts, intents with extras, broadcasts delivered on the UI looper, services started and bound,
// shared preferences kept in a file under the app's files folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using AndroidStandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string PowerService = "power";
        public const string ActivityService = "activity";
        public const string WifiService = "wifi";
        public const string AudioService = "audio";
        public const string VibratorService = "vibrator";
        public const string DevicePolicyService = "device_policy";
        public const string AlarmService = "alarm";

        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Resources Resources => Resources.Instance;
        public virtual Context ApplicationContext => Application.Context;
        /// <summary>
        /// The theme is created without a style, so until SetTheme is called ResolveAttribute finds
        /// nothing.
        /// </summary>
        public virtual Resources.Theme Theme => _theme ??= new Resources.Theme();
        Resources.Theme _theme;
        public virtual void SetTheme(int resid) => Theme.Id = resid;
        public string PackageName => Host.AppAssembly?.GetName().Name ?? "android.standin";
        public PackageManager PackageManager { get; } = new PackageManager();
        public AssetManager Assets => AssetManager.Instance;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Java.IO.File FilesDir => new Java.IO.File(Host.Dir("data", "files"));
        public Java.IO.File CacheDir => new Java.IO.File(Host.Dir("data", "cache"));
        public Java.IO.File[] GetExternalFilesDirs(string type) => new[] { new Java.IO.File(Host.Dir("sdcard", "Android", "data", PackageName, "files")) };

        public string GetString(int resId) => Resources.GetString(resId);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        /// <summary>
        /// The theme and default styles are ignored; only the attributes written on the element are
        /// read.
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(set, attrs);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
        /// <summary>Granted once the user granted it (Activity.RequestPermissions asks the host's user).</summary>
        public Permission CheckSelfPermission(string permission) => Host.IsGranted(permission) ? Permission.Granted : Permission.Denied;

        static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        public Java.Lang.Object GetSystemService(string name)
        {
            // A new inflater is created on every call, whereas Android hands back the same
            // inflater for a context. All other services are shared by every context through one
            // static map.
            if (name == LayoutInflaterService) return new Android.Views.LayoutInflater(this);
            lock (_services)
            {
                if (!_services.TryGetValue(name, out var s))
                    _services[name] = s = name switch
                    {
                        InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        PowerService => new PowerManager(),
                        ActivityService => new ActivityManager(),
                        WifiService => new Android.Net.Wifi.WifiManager(),
                        AudioService => new Android.Media.AudioManager(),
                        VibratorService => new Vibrator(),
                        DevicePolicyService => new Android.App.Admin.DevicePolicyManager(),
                        AlarmService => new AlarmManager(),
                        _ => null,
                    };
                return s;
            }
        }

        /// <summary>
        /// No NewTask flag is required here, whereas Android rejects a start from a context that is
        /// not an Activity unless that flag is set.
        /// </summary>
        public virtual void StartActivity(Intent intent) => ActivityStack.Start(intent, null, -1);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public ComponentName StartService(Intent service) => ServiceHost.Start(this, service);
        public bool StopService(Intent service) => ServiceHost.Stop(service);
        public bool BindService(Intent service, IServiceConnection conn, Bind flags) => ServiceHost.Bind(this, service, conn, flags);
        public void UnbindService(IServiceConnection conn) => ServiceHost.Unbind(conn);

        /// <summary>Registers for broadcasts; returns the last sticky broadcast that matches, if any.</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BroadcastRegistry.Global.Register(receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistry.Global.Unregister(receiver);
        public void SendBroadcast(Intent intent) => BroadcastRegistry.Global.Send(this, intent);
        public void SendStickyBroadcast(Intent intent) => BroadcastRegistry.Global.Send(this, intent, sticky: true);

        /// <summary>
        /// The mode is ignored, and the same store is returned for a name on every call.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        /// <summary>
        /// The base context is only stored, and calls are not passed on to it; every member of
        /// Context works on shared static state, whereas Android's ContextWrapper forwards each
        /// call to its base.
        /// </summary>
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; internal set; }
    }

    public enum Bind { AutoCreate = 1 }
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, ClearTop = 0x04000000, ClearWhenTaskReset = 0x00080000, ClearTask = 0x00008000,
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ComponentName : Java.Lang.Object, IParcelable
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context context, Type cls) { PackageName = context?.PackageName; ClassName = cls.FullName; Type = cls; }
        public ComponentName(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }
        internal Type Type;
        public string PackageName { get; }
        public string ClassName { get; }
        /// <summary>
        /// Gives "pkg/cls", whereas Android's ComponentName.toString wraps this in
        /// "ComponentInfo{...}".
        /// </summary>
        public override string ToString() => PackageName + "/" + ClassName;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocumentTree = "android.intent.action.OPEN_DOCUMENT_TREE";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionShutdown = "android.intent.action.ACTION_SHUTDOWN";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type) { }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component; Flags = o.Flags;
            Extras = new Bundle(o.Extras); Categories.AddRange(o.Categories);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; } = new Bundle();
        internal readonly List<string> Categories = new List<string>();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        /// <summary>
        /// Only the target's ToString text is stored as the extra, not the Intent itself as Android
        /// stores it, so the target cannot be read back.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target.ToString());

        Intent Put(string name, object value) { Extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtras(Bundle extras) { foreach (var kv in extras.Map) Extras.Map[kv.Key] = kv.Value; return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) => Put(name, value);
        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

        public bool HasExtra(string name) => Extras.Map.ContainsKey(name);
        /// <summary>
        /// A value of another type is converted to text here, whereas Android gives null when the
        /// stored value is not a string.
        /// </summary>
        public string GetStringExtra(string name) => Extras.Get(name) switch { null => null, string s => s, var o => Convert.ToString(o) };
        public int GetIntExtra(string name, int defaultValue) => Extras.Get(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => Extras.Get(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.Get(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => Extras.Get(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => Extras.Get(name, defaultValue);
        public byte[] GetByteArrayExtra(string name) => Extras.Get<byte[]>(name, null);
        public string[] GetStringArrayExtra(string name) => Extras.Get<string[]>(name, null);
        public int[] GetIntArrayExtra(string name) => Extras.Get<int[]>(name, null);
        public IList<string> GetStringArrayListExtra(string name) => Extras.Get<IList<string>>(name, null);

        public override string ToString() => $"Intent {{ act={Action} cmp={Component} }}";
    }

    public enum IntentFilterPriority { HighPriority = 1000 }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { Actions.Add(action); }
        public void AddAction(string action) => Actions.Add(action);
        public int Priority { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        bool Contains(string key);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept in a file shared_prefs/NAME under the app's data folder, one "key=type:value" a line.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> _open = new Dictionary<string, SharedPreferences>();
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal static ISharedPreferences Open(string name) => Open(Host.Dir("data", "shared_prefs"), name);

        /// <summary>A store in another folder of the device, such as the system's own settings.</summary>
        internal static ISharedPreferences Open(string folder, string name)
        {
            // The file is NAME.txt in a line format, unlike Android's NAME.xml.
            var file = Path.Combine(folder, name + ".txt");
            lock (_open)
            {
                if (!_open.TryGetValue(file, out var p)) _open[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('='), colon = line.IndexOf(':', eq + 1);
                if (eq < 0 || colon < 0) continue;
                string key = Uri.UnescapeDataString(line.Substring(0, eq)), type = line.Substring(eq + 1, colon - eq - 1), v = Uri.UnescapeDataString(line.Substring(colon + 1));
                _values[key] = type switch { "i" => int.Parse(v), "b" => bool.Parse(v), _ => v };
            }
        }

        /// <summary>
        /// A stored value of another type gives the default here, whereas Android throws
        /// ClassCastException.
        /// </summary>
        T Get<T>(string key, T def) { lock (_values) return _values.TryGetValue(key, out var v) && v is T t ? t : def; }
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write(Dictionary<string, object> changes, HashSet<string> removed)
        {
            lock (_values)
            {
                foreach (var k in removed) _values.Remove(k);
                foreach (var kv in changes) _values[kv.Key] = kv.Value;
                // A new file renamed over the old one, so a process killed mid-write keeps the last whole file.
                File.WriteAllLines(_file + ".new", _values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" +
                    (kv.Value is int ? "i" : kv.Value is bool ? "b" : "s") + ":" + Uri.EscapeDataString(Convert.ToString(kv.Value))));
                File.Move(_file + ".new", _file, true);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _p;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            readonly HashSet<string> _removed = new HashSet<string>();
            public Editor(SharedPreferences p) { _p = p; }
            ISharedPreferencesEditor Put(string k, object v) { _removed.Remove(k); _changes[k] = v; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { _changes.Remove(key); _removed.Add(key); return this; }
            /// <summary>
            /// Writes to disk at once and always reports true.
            /// </summary>
            public bool Commit() { _p.Write(_changes, _removed); return true; }
            /// <summary>
            /// Writes synchronously here, whereas Android updates memory at once and writes to disk
            /// in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        readonly List<UriPermission> _persisted = new List<UriPermission>();
        public IList<UriPermission> PersistedUriPermissions => _persisted.ToList();
        /// <summary>
        /// Grants are held only in this resolver instance's memory, so each context has its own
        /// list and nothing lasts past the process; Android keeps persisted grants per app across
        /// restarts.
        /// </summary>
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) =>
            _persisted.Add(new UriPermission(uri, modeFlags.HasFlag(ActivityFlags.GrantWriteUriPermission)));
        public void ReleasePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) => _persisted.RemoveAll(p => p.Uri.Equals(uri));
        /// <summary>No content providers run here: a query finds nothing.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
        /// <summary>
        /// The URI's path is opened as a local file path, and no content provider is involved.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
        public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.Path);
    }

    public class UriPermission : Java.Lang.Object
    {
        internal UriPermission(Android.Net.Uri uri, bool write) { Uri = uri; IsWritePermission = write; }
        public Android.Net.Uri Uri { get; }
        public bool IsWritePermission { get; }
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse(contentUri + "/" + id);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Nosensor = 5, NoSensor = 5 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags] public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class ResolveInfo : Java.Lang.Object { }

    /// <summary>The app's version, from its assembly.</summary>
    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The packageName argument is ignored and the app's assembly version is always used: for
        /// example, version 2.3.4 gives VersionName "2.3.4" and VersionCode 2*10000+3*100+4 =
        /// 20304.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var v = AndroidStandIn.Host.AppAssembly?.GetName().Version ?? new Version(1, 0);
            return new PackageInfo { VersionName = v.ToString(3), VersionCode = v.Major * 10000 + v.Minor * 100 + v.Build };
        }

        /// <summary>Only the app's own activities exist on this device; outside apps resolve to nothing.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Component != null ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
    }
}

namespace Android.Preferences
{
    using Android.Content;

    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}
