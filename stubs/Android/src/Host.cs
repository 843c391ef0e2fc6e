// Stand-in for the Android device itself: the UI looper with a virtual clock, the activity stack,
// the running services, the broadcast registry and the records (toasts, dialogs, activity changes)
// that a driver reads. Not an Android API: the small static host API for the runner and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    public static class Host
    {
        static readonly List<string> _log = new List<string>();
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal static readonly List<Dialog> ShownDialogs = new List<Dialog>();
        internal static readonly List<PopupMenu> Popups = new List<PopupMenu>();

        /// <summary>Folder that holds the device's files (app files, cache, external storage).</summary>
        public static string Root { get; set; } = Path.Combine(Path.GetTempPath(), "android-standin");
        /// <summary>The assembly of the running app; its resources and manifest come first.</summary>
        public static Assembly AppAssembly { get; internal set; }
        public static Application App { get; internal set; }

        /// <summary>Everything recorded so far, one line each ("toast: ...", "activity: ...", "dialog: ...").</summary>
        public static IReadOnlyList<string> Log { get { lock (_log) return _log.ToList(); } }
        public static IEnumerable<string> Toasts => Log.Where(l => l.StartsWith("toast: ")).Select(l => l.Substring(7));
        public static IReadOnlyList<Dialog> Dialogs => ShownDialogs.ToList();
        public static IReadOnlyList<Activity> Activities => Stack.ToList();
        public static Activity Top => Stack.LastOrDefault(a => !a.IsDestroyed);
        /// <summary>Raised for each recorded line, e.g. for a runner that prints them as they come.</summary>
        public static event Action<string> Recorded;

        public static void Record(string line)
        {
            lock (_log) _log.Add(line);
            Recorded?.Invoke(line);
        }

        /// <summary>Creates the app's Application class named by its manifest (or given) and runs OnCreate.</summary>
        public static Application StartApplication(Assembly appAssembly, Type applicationType = null)
        {
            AppAssembly = appAssembly;
            Looper.MainLooper.UiThread = System.Threading.Thread.CurrentThread;
            // The UI thread runs with the looper's context, so an await on it comes back to it.
            System.Threading.SynchronizationContext.SetSynchronizationContext(Looper.MainLooper.Context);
            applicationType ??= ManifestType("application") ?? appAssembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
            var app = (Application)Create(applicationType);
            App = app;
            app.OnCreate();
            RunUntilIdle();
            return app;
        }

        /// <summary>The launcher activity named in the app's manifest (MAIN + LAUNCHER).</summary>
        public static Type LauncherActivity()
        {
            var m = Manifest();
            var a = m?.Descendants("activity").FirstOrDefault(e => e.Descendants("category").Any(c => (string)c.Attribute(AndroidName("name")) == "android.intent.category.LAUNCHER"));
            return a == null ? null : FindType((string)a.Attribute(AndroidName("name")));
        }

        public static Activity StartActivity(Type activity, Intent intent = null)
        {
            intent ??= new Intent(App ?? Application.Context, activity);
            intent.Component ??= new ComponentName(Application.Context, activity);
            Application.Context.StartActivity(intent);
            RunUntilIdle();
            return Top;
        }

        /// <summary>
        /// Starts an activity that the app's manifest declares, by its class name, with string extras
        /// ("KEY=VALUE"), as the activity manager does for a start from outside the app.
        /// </summary>
        public static Activity Start(string className, params string[] extras)
        {
            bool declared = Manifest()?.Descendants("activity").Any(e => (string)e.Attribute(AndroidName("name")) == className) == true;
            var type = declared ? FindType(className) : null;
            if (type == null) { Record("host: " + className + " is no activity of the app"); return null; }
            var intent = new Intent(App, type).AddFlags(ActivityFlags.NewTask);
            foreach (var extra in extras)
            {
                int eq = extra.IndexOf('=');
                if (eq > 0) intent.PutExtra(extra[..eq], extra[(eq + 1)..]);
            }
            return StartActivity(type, intent);
        }

        /// <summary>Runs every post that is due now, including those they post, until none is left.</summary>
        public static void RunUntilIdle() => Looper.MainLooper.RunUntilIdle();
        /// <summary>Moves the virtual clock on by ms, running the posts that fall due in order.</summary>
        public static void Advance(long ms) => Looper.MainLooper.Advance(ms);
        /// <summary>Waits ms of real time, running posts as they come (from timers and other threads).</summary>
        public static void Wait(int ms) => Looper.MainLooper.Wait(ms);

        /// <summary>
        /// The root of what the user sees, the top window: the last dialog shown over the top activity
        /// (or over all, when no activity holds it), else the top activity's window. A dialog of an
        /// activity below the top one lies under the top activity.
        /// </summary>
        public static View Screen => TopDialog?.Window.DecorView ?? Top?.Window.DecorView;

        static Dialog TopDialog => ShownDialogs.LastOrDefault(d => { var a = ActivityOf(d.OwnerActivity ?? d.Context); return a == null || a == Top; });

        static Activity ActivityOf(Context c)
        {
            while (c is not Activity && c is ContextWrapper w) c = w.BaseContext;
            return c as Activity;
        }

        /// <summary>
        /// Runs the user's input on the looper, as Android delivers input events, so an exception in a
        /// handler reaches the app's unhandled-exception handler; then runs what it posted.
        /// </summary>
        public static void Input(Action input) { Looper.MainLooper.Post(input); RunUntilIdle(); }

        /// <summary>
        /// The view with this id name on the screen (a shown one first). A path finds a view inside
        /// another: "Parent/Child", and a number picks a child by position ("List/2/Child").
        /// </summary>
        public static View Find(string idName, View root = null)
        {
            int slash = idName.IndexOf('/');
            if (slash > 0)
            {
                var parent = int.TryParse(idName[..slash], out int n) ? ((root ?? Screen) as ViewGroup)?.GetChildAt(n) : Find(idName[..slash], root);
                return parent == null ? null : Find(idName[(slash + 1)..], parent);
            }
            int id = Android.Content.Res.ResourceTable.IdOf("id", idName);
            var all = id == 0 ? new List<View>() : (root ?? Screen)?.Walk().Where(v => v.Id == id).ToList() ?? new List<View>();
            return all.FirstOrDefault(v => v.Shown) ?? all.FirstOrDefault();
        }

        /// <summary>Clicks a view the user can reach: shown and enabled. False if there is none or nothing handled it.</summary>
        public static bool Click(string idName) { var v = Reachable(idName); bool r = false; Input(() => r = v?.PerformClick() ?? false); return r; }
        public static bool LongClick(string idName) { var v = Reachable(idName); bool r = false; Input(() => r = v?.PerformLongClick() ?? false); return r; }

        static View Reachable(string idName)
        {
            var v = Find(idName);
            if (v != null && v.Shown && v.Enabled) return v;
            Record("host: " + idName + (v == null ? " not on screen" : " not clickable"));
            return null;
        }

        /// <summary>Types a text into an edit field (replacing it), as the user would.</summary>
        public static void Text(string idName, string value) => Input(() => { if (Find(idName) is TextView t) t.Text = value; });
        /// <summary>Sets a check box / switch / radio button by clicking it when it differs.</summary>
        public static void Check(string idName, bool value) => Input(() => { if (Find(idName) is CompoundButton b && b.Checked != value) b.PerformClick(); });
        /// <summary>Drags a seek bar to progress (FromUser), with start and stop tracking.</summary>
        public static void Progress(string idName, int progress) => Input(() => { if (Find(idName) is SeekBar s) s.Drag(progress); else if (Find(idName) is ProgressBar p) p.Progress = progress; });
        /// <summary>Clicks the item at position of a list, grid or recycler view.</summary>
        public static void Item(string idName, int position) =>
            Input(() => { if (Find(idName) is AdapterView a) a.PerformItemClick(a.GetChildAt(position), position, a.AdapterCore?.GetItemId(position) ?? position);
                else if (Find(idName) is AndroidX.RecyclerView.Widget.RecyclerView r) r.GetChildAt(position)?.PerformClick(); });
        /// <summary>Selects the tab at index of a TabLayout.</summary>
        public static void Tab(string idName, int index) => Input(() => (Find(idName) as Google.Android.Material.Tabs.TabLayout)?.GetTabAt(index)?.Select());
        /// <summary>Picks the item with this id in the popup menu shown last.</summary>
        public static void Menu(string itemIdName) => Input(() => Popups.LastOrDefault()?.Pick(Android.Content.Res.ResourceTable.IdOf("id", itemIdName)));
        /// <summary>Sends a broadcast as the system would (e.g. BOOT_COMPLETED, or a sticky BATTERY_CHANGED).</summary>
        public static void Broadcast(Intent intent, bool sticky = false) { BroadcastRegistry.Global.Send(Application.Context, intent, sticky); RunUntilIdle(); }

        /// <summary>
        /// Permissions the user has granted, kept in the device's system folder across app starts as
        /// Android keeps them; when DenyPermissions is set the user denies the next requests.
        /// </summary>
        static ISharedPreferences Grants => SharedPreferences.Open(Dir("system"), "permissions");
        internal static void Grant(string permission) => Grants.Edit().PutBoolean(permission, true).Commit();
        internal static bool IsGranted(string permission) => Grants.GetBoolean(permission, false);
        public static bool DenyPermissions { get; set; }

        static readonly Queue<string> _picks = new Queue<string>();
        /// <summary>The files (or the folder) the user picks in the next file or folder picker; without any, pickers are cancelled.</summary>
        public static void Pick(params string[] paths) { lock (_picks) foreach (var p in paths) _picks.Enqueue(p); }
        internal static List<string> TakePicks(int max) { lock (_picks) { var l = new List<string>(); while (_picks.Count > 0 && l.Count < max) l.Add(_picks.Dequeue()); return l; } }

        /// <summary>Back key: cancels the dialog of the top window, else calls OnBackPressed of the top activity.</summary>
        public static void Back() => Input(() =>
        {
            var d = TopDialog;
            if (d != null) d.OnBackPressed(); else Top?.OnBackPressed();
        });

        /// <summary>The view tree, one line a view: id name, type, text, checked, visibility.</summary>
        public static string Dump(View root = null)
        {
            var sb = new StringBuilder();
            void Walk(View v, int depth)
            {
                if (v == null) return;
                sb.Append(' ', depth * 2).Append(v.Describe()).Append('\n');
                if (v is ViewGroup g) foreach (var c in g.Children) Walk(c, depth + 1);
            }
            Walk(root ?? Screen, 0);
            return sb.ToString();
        }

        /// <summary>Forgets the app, activities, services, receivers, dialogs and records (between tests).</summary>
        public static void Reset()
        {
            Stack.Clear(); Services.Clear(); ShownDialogs.Clear(); Popups.Clear(); BroadcastRegistry.Clear();
            lock (_log) _log.Clear();
            lock (_picks) _picks.Clear();
            DenyPermissions = false;
            App = null; AppAssembly = null;
            Looper.MainLooper.Clear();
            Looper.MainLooper.UiThread = System.Threading.Thread.CurrentThread;
        }

        // ---- internals shared by the stand-in ----

        internal static string Dir(params string[] parts)
        {
            var p = Path.Combine(new[] { Root }.Concat(parts).ToArray());
            Directory.CreateDirectory(p);
            return p;
        }

        internal static object Create(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);

        /// <summary>Assemblies to search for resources and types: the app first, then the other loaded ones outside .NET itself.</summary>
        internal static List<Assembly> Assemblies()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsFramework(a.GetName().Name));
            return (AppAssembly == null ? all : new[] { AppAssembly }.Concat(all.Where(a => a != AppAssembly))).ToList();
        }

        static bool IsFramework(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || n.StartsWith("xunit");

        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static int _typesFrom;
        /// <summary>A .NET type by its full name in any case, as layouts and manifests write it.</summary>
        internal static Type FindType(string fullName)
        {
            lock (_types)
            {
                var asms = Assemblies();
                if (asms.Count != _typesFrom)
                {
                    _types.Clear();
                    foreach (var t in asms.SelectMany(SafeTypes).Where(t => t.FullName != null)) _types.TryAdd(t.FullName, t);
                    _typesFrom = asms.Count;
                }
                return _types.TryGetValue(fullName, out var found) ? found : null;
            }
        }

        internal static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        internal static XName AndroidName(string n) => XName.Get(n, "http://schemas.android.com/apk/res/android");

        internal static XDocument Manifest()
        {
            var s = AppAssembly?.GetManifestResourceStream("AndroidManifest.xml");
            return s == null ? null : XDocument.Load(s);
        }

        static Type ManifestType(string element)
        {
            var n = (string)Manifest()?.Root?.Element(element)?.Attribute(AndroidName("name"));
            return n == null ? null : FindType(n);
        }
    }
}
