// Stand-in for the AndroidX and Material bindings the code uses: FragmentActivity with its
// FragmentManager running fragment transactions on the UI looper, DialogFragment, ViewPager with
// FragmentPagerAdapter, RecyclerView, TabLayout, ConstraintLayout, LocalBroadcastManager,
// ContextCompat, FileProvider and AsyncLayoutInflater.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace AndroidStandIn
{
    /// <summary>Receivers registered by action; delivery runs on the UI looper. One global and one local registry.</summary>
    sealed class BroadcastRegistry
    {
        internal static readonly BroadcastRegistry Global = new BroadcastRegistry(), Local = new BroadcastRegistry();
        readonly List<(BroadcastReceiver receiver, IntentFilter filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();
        readonly Dictionary<string, Intent> _sticky = new Dictionary<string, Intent>();

        /// <summary>The device always has a battery broadcast; it carries no readings until the host sends one.</summary>
        BroadcastRegistry() { _sticky[Intent.ActionBatteryChanged] = new Intent(Intent.ActionBatteryChanged); }

        internal static void Clear()
        {
            foreach (var r in new[] { Global, Local }) { r._receivers.Clear(); r._sticky.Clear(); }
            Global._sticky[Intent.ActionBatteryChanged] = new Intent(Intent.ActionBatteryChanged);
        }

        internal Intent Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null) lock (_receivers) _receivers.Add((receiver, filter));
            lock (_sticky) return filter.Actions.Select(a => _sticky.TryGetValue(a, out var i) ? i : null).FirstOrDefault(i => i != null);
        }

        internal void Unregister(BroadcastReceiver receiver) { lock (_receivers) _receivers.RemoveAll(r => r.receiver == receiver); }

        /// <summary>An explicit intent goes to a new instance of its receiver class; others to the registered
        /// receivers whose filter has the action, and to the app's receivers declared for it.</summary>
        internal void Send(Context context, Intent intent, bool sticky = false)
        {
            Host.Record("broadcast: " + (intent.Action ?? intent.Component?.ClassName));
            if (sticky && intent.Action != null) lock (_sticky) _sticky[intent.Action] = intent;
            if (sticky && intent.Action == Intent.ActionBatteryChanged) Android.OS.Looper.MainLooper.Post(Xamarin.Essentials.Battery.Changed);
            List<BroadcastReceiver> targets;
            if (intent.Component != null)
                targets = new List<BroadcastReceiver> { (BroadcastReceiver)Host.Create(intent.Component.Type ?? Host.FindType(intent.Component.ClassName)) };
            else
            {
                lock (_receivers) targets = _receivers.Where(r => r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver).ToList();
                if (this == Global)
                    targets.AddRange(Host.Assemblies().SelectMany(Host.SafeTypes)
                        .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes(typeof(IntentFilterAttribute), false)
                            .OfType<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                        .Select(t => (BroadcastReceiver)Host.Create(t)));
            }
            foreach (var r in targets)
                Android.OS.Looper.MainLooper.Post(() => { lock (_receivers) if (intent.Component == null && !_receivers.Any(x => x.receiver == r) && !IsDeclared(r)) return; r.OnReceive(context, intent); });
        }

        static bool IsDeclared(BroadcastReceiver r) => r.GetType().GetCustomAttributes(typeof(IntentFilterAttribute), false).Length > 0;
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager _instance = new LocalBroadcastManager();
        public static LocalBroadcastManager GetInstance(Context context) => _instance;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => BroadcastRegistry.Local.Register(receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastRegistry.Local.Unregister(receiver);
        /// <summary>
        /// This always returns true, unlike AndroidX, where SendBroadcast returns false when no
        /// registered receiver matches the intent.
        /// </summary>
        public bool SendBroadcast(Intent intent) { BroadcastRegistry.Local.Send(Application.Context, intent); return true; }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => context.GetExternalFilesDirs(type);
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content URI under the authority that carries the file's path; as on Android, it
        /// throws unless the app's manifest declares a provider with that authority.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Host.Manifest()?.Descendants("provider").Any(p => ((string)p.Attribute(Host.AndroidName("authorities")))?.Split(';').Contains(authority) == true) == true
                ? Android.Net.Uri.Parse("content://" + authority + new System.Uri(file.AbsolutePath).AbsolutePath)
                : throw new Java.Lang.Exception("Couldn't find meta-data for provider with authority " + authority);
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }
}

namespace AndroidX.AsyncLayoutInflater.View
{
    /// <summary>Inflates on the looper and hands the view to the listener.</summary>
    public class AsyncLayoutInflater : Java.Lang.Object
    {
        readonly Context _context;
        public AsyncLayoutInflater(Context context) { _context = context; }
        /// <summary>
        /// Inflation runs on the main looper here, unlike AndroidX, which inflates on a background
        /// thread and only delivers the callback on the UI thread.
        /// </summary>
        public void Inflate(int resid, ViewGroup parent, IOnInflateFinishedListener callback) =>
            Looper.MainLooper.Post(() => callback.OnInflateFinished(new LayoutInflater(_context).Inflate(resid, parent, false), resid, parent));

        public interface IOnInflateFinishedListener { void OnInflateFinished(Android.Views.View view, int resid, ViewGroup parent); }
    }
}

namespace AndroidX.Lifecycle { }

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity() { }
        public FragmentManager SupportFragmentManager => FragmentManager;

        protected override void OnStart() { base.OnStart(); FragmentManager.MoveAll(FragmentManager.State.Started); }
        protected override void OnResume() { base.OnResume(); FragmentManager.MoveAll(FragmentManager.State.Resumed); }
        protected override void OnPause() { FragmentManager.MoveAll(FragmentManager.State.Started); base.OnPause(); }
        protected override void OnStop() { FragmentManager.MoveAll(FragmentManager.State.Created); base.OnStop(); }
        protected override void OnDestroy() { FragmentManager.MoveAll(FragmentManager.State.None); base.OnDestroy(); }
        /// <summary>Back pops the fragment back stack first.</summary>
        public override void OnBackPressed() { if (FragmentManager.BackStackEntryCount > 0) FragmentManager.PopBackStack(); else base.OnBackPressed(); }
    }

    /// <summary>The AndroidX fragment: the same fragment, with its activity as a FragmentActivity.</summary>
    public class Fragment : Android.App.Fragment
    {
        public Fragment() { }
        public new FragmentActivity Activity => base.Activity as FragmentActivity;
    }

    /// <summary>The fragments of an activity: transactions run on the looper and move each fragment to the activity's state.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal enum State { None, Created, Started, Resumed }

        readonly Activity _activity;
        internal readonly List<Android.App.Fragment> Fragments = new List<Android.App.Fragment>();
        readonly List<List<(Android.App.Fragment added, List<Android.App.Fragment> removed)>> _backStack = new List<List<(Android.App.Fragment, List<Android.App.Fragment>)>>();

        internal FragmentManager(Activity activity) { _activity = activity; }

        State ActivityState => _activity.Resumed ? State.Resumed : _activity.Started ? State.Started : _activity.IsDestroyed ? State.None : State.Created;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public int BackStackEntryCount => _backStack.Count;
                public Fragment FindFragmentById(int id) => Fragments.LastOrDefault(f => f.ContainerId == id) as Fragment;
        public T FindFragmentById<T>(int id) where T : Android.App.Fragment => (T)Fragments.LastOrDefault(f => f.ContainerId == id);
        public Fragment FindFragmentByTag(string tag) => Fragments.LastOrDefault(f => f.Tag == tag) as Fragment;

        /// <summary>Undoes the last transaction that was added to the back stack.</summary>
        public void PopBackStack() => Looper.MainLooper.Post(() =>
        {
            if (_backStack.Count == 0) return;
            var ops = _backStack[^1];
            _backStack.RemoveAt(_backStack.Count - 1);
            foreach (var (added, removed) in Enumerable.Reverse(ops))
            {
                if (added != null) Remove(added);
                foreach (var f in removed) Add(f, f.ContainerId, f.Tag);
            }
        });

        internal void Execute(List<(string op, Android.App.Fragment f, int container, string tag)> ops, bool backStack)
        {
            var record = new List<(Android.App.Fragment, List<Android.App.Fragment>)>();
            foreach (var (op, f, container, tag) in ops)
            {
                var removed = new List<Android.App.Fragment>();
                if (op == "replace") foreach (var old in Fragments.Where(x => x.ContainerId == container).ToList()) { Remove(old); removed.Add(old); }
                if (op == "remove") { Remove(f); removed.Add(f); record.Add((null, removed)); continue; }
                Add(f, container, tag);
                record.Add((f, removed));
            }
            if (backStack) _backStack.Add(record);
        }

        internal void Add(Android.App.Fragment f, int containerId, string tag, ViewGroup container = null)
        {
            f.Manager = this;
            f.ContainerId = containerId;
            f.Tag = tag ?? f.Tag;
            f.Activity = _activity;
            f.Container = container ?? (containerId == 0 ? null : _activity.FindViewById<ViewGroup>(containerId));
            Fragments.Add(f);
            Move(f, ActivityState);
        }

        void Remove(Android.App.Fragment f)
        {
            Move(f, State.None);
            Fragments.Remove(f);
            f.Manager = null;
        }

        internal void MoveAll(State s) { foreach (var f in Fragments.ToList()) Move(f, s); }

        /// <summary>Runs the fragment's lifecycle methods up or down to the given state.</summary>
        internal static void Move(Android.App.Fragment f, State target)
        {
            while (f.Current < target)
            {
                switch (f.Current)
                {
                    case State.None:
                        f.OnAttach((Context)f.Activity);
                        f.OnCreate(null);
                        f.CreateView(f.Container);
                        break;
                    case State.Created: f.OnStart(); break;
                    case State.Started: f.OnResume(); break;
                }
                f.Current++;
            }
            while (f.Current > target)
            {
                switch (f.Current)
                {
                    case State.Resumed: f.OnPause(); break;
                    case State.Started: f.OnStop(); break;
                    case State.Created:
                        f.DestroyView();
                        f.OnDestroy();
                        f.OnDetach();
                        break;
                }
                f.Current--;
            }
        }

        /// <summary>A &lt;fragment android:name="..."/&gt; element: the fragment is created at once and its view takes the element's place.</summary>
        internal static Android.Views.View InflateFragment(Context context, XmlAttributeSet set, ViewGroup parent)
        {
            var name = set.Get("name") ?? set.Get("class");
            var type = Host.FindType(name) ?? throw new InvalidOperationException("Binary XML: fragment class not found: " + name);
            var f = (Android.App.Fragment)Activator.CreateInstance(type);
            var holder = new FrameLayout(context) { Id = ResourceTable.IdOfRef(set.Get("id")) };
            var activity = context as Activity;
            f.Manager = activity?.FragmentManager;
            f.ContainerId = holder.Id;
            f.Tag = set.Get("tag");
            f.Activity = activity;
            f.Container = holder;
            f.Manager?.Fragments.Add(f);
            Move(f, State.Created);
            return holder;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<(string, Android.App.Fragment, int, string)> _ops = new List<(string, Android.App.Fragment, int, string)>();
        bool _backStack;
        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Android.App.Fragment fragment) => Op("add", fragment, containerViewId, null);
        public FragmentTransaction Add(int containerViewId, Android.App.Fragment fragment, string tag) => Op("add", fragment, containerViewId, tag);
        public FragmentTransaction Add(Android.App.Fragment fragment, string tag) => Op("add", fragment, 0, tag);
        public FragmentTransaction Replace(int containerViewId, Android.App.Fragment fragment) => Op("replace", fragment, containerViewId, null);
        public FragmentTransaction Replace(int containerViewId, Android.App.Fragment fragment, string tag) => Op("replace", fragment, containerViewId, tag);
        public FragmentTransaction Remove(Android.App.Fragment fragment) => Op("remove", fragment, fragment.ContainerId, null);
        /// <summary>
        /// The name is ignored and only the flag is kept, unlike AndroidX, which records the name
        /// on the back stack entry for later PopBackStack calls by name.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { _backStack = true; return this; }

        FragmentTransaction Op(string op, Android.App.Fragment f, int container, string tag) { _ops.Add((op, f, container, tag)); return this; }

        /// <summary>Runs on the looper, as a commit does.</summary>
        public int Commit() { var ops = _ops.ToList(); Looper.MainLooper.Post(() => _manager.Execute(ops, _backStack)); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        /// <summary>
        /// The AddToBackStack flag is ignored and the transaction is never recorded on the back
        /// stack, unlike AndroidX, where CommitNow throws IllegalStateException if AddToBackStack
        /// was called.
        /// </summary>
        public void CommitNow() => _manager.Execute(_ops.ToList(), false);
    }

    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager _manager;
        readonly Dictionary<int, Android.App.Fragment> _made = new Dictionary<int, Android.App.Fragment>();
        protected FragmentPagerAdapter(FragmentManager fm) { _manager = fm; }

        public abstract Fragment GetItem(int position);

        /// <summary>The page's fragment, made once and added to the manager (with the pager as its container).</summary>
        internal override object Page(AndroidX.ViewPager.Widget.ViewPager pager, int position)
        {
            if (!_made.TryGetValue(position, out var f) || !_manager.Fragments.Contains(f))
            {
                f = GetItem(position);
                f.SetMenuVisibility(false);
                _made[position] = f;
                var host = new FrameLayout(pager.Context) { Id = pager.Id };
                pager.Pages[position] = host;
                _manager.Add(f, pager.Id, null, host);
            }
            return f;
        }

        internal override void Primary(object page, bool primary) => ((Android.App.Fragment)page).SetMenuVisibility(primary);
        internal override Android.Views.View ViewOf(object page) => ((Android.App.Fragment)page).View;
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.Res;
    using Android.OS;
    using Android.Views;

    public class Fragment : Java.Lang.Object
    {
        internal AndroidX.Fragment.App.FragmentManager.State Current;
        internal AndroidX.Fragment.App.FragmentManager Manager;
        internal int ContainerId;
        internal ViewGroup Container;

        public Fragment() { }

        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        /// <summary>
        /// An unattached fragment gets Resources.Instance here, unlike AndroidX, where Resources
        /// goes through RequireContext and throws IllegalStateException when the fragment is not
        /// attached.
        /// </summary>
        public Resources Resources => Activity?.Resources ?? Resources.Instance;
        public Android.Views.View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;
        public bool IsAdded => Manager != null;
        public bool IsMenuVisible { get; private set; } = true;
        public bool UserVisibleHint { get; set; } = true;
        public AndroidX.Fragment.App.FragmentManager FragmentManager => Manager;
        /// <summary>
        /// The child manager is built over the activity, so Add looks up container ids in the
        /// activity's views, unlike AndroidX, where a child fragment's container is found in the
        /// parent fragment's view.
        /// </summary>
        public AndroidX.Fragment.App.FragmentManager ChildFragmentManager => _child ??= new AndroidX.Fragment.App.FragmentManager(Activity);
        AndroidX.Fragment.App.FragmentManager _child;

        public string GetString(int resId) => Resources.GetString(resId);
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);

        public virtual void OnAttach(Context context) { if (context is Activity a) OnAttach(a); }
        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void SetMenuVisibility(bool menuVisible) => IsMenuVisible = menuVisible;

        internal virtual void CreateView(ViewGroup container)
        {
            View = OnCreateView(new LayoutInflater(Activity), container, null);
            if (View != null)
            {
                container?.AddView(View);
                OnViewCreated(View, null);
            }
        }

        internal virtual void DestroyView()
        {
            OnDestroyView();
            if (View != null) (View.Parent as ViewGroup)?.RemoveView(View);
            View = null;
        }
    }

    /// <summary>Shows its dialog when added: OnCreateDialog, with OnCreateView's view as the content.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { }

        public void Show(AndroidX.Fragment.App.FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public void Dismiss() { if (Manager != null) Manager.BeginTransaction().Remove(this).Commit(); }

        internal override void CreateView(ViewGroup container)
        {
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            Dialog.DismissEvent += (s, e) => { OnDismiss(Dialog); if (!_removing) Dismiss(); };
            View = OnCreateView(new LayoutInflater(Activity), null, null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.Show();
        }

        bool _removing;
        internal override void DestroyView()
        {
            OnDestroyView();
            _removing = true;
            if (Dialog?.IsShowing == true) Dialog.Dismiss();
            View = null;
        }
    }

}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;
        public const int PositionUnchanged = -1;
        internal readonly List<ViewPager> Pagers = new List<ViewPager>();
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public void NotifyDataSetChanged() { foreach (var p in Pagers.ToList()) { p.Populate(); p.DataSetChanged?.Invoke(); } }

        internal abstract object Page(ViewPager pager, int position);
        internal virtual void Primary(object page, bool primary) { }
        internal abstract Android.Views.View ViewOf(object page);
    }

    /// <summary>Shows the current page's view as its child; pages within OffscreenPageLimit are made too.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter _adapter;
        int _current;
        object _primary;
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        internal readonly Dictionary<int, FrameLayout> Pages = new Dictionary<int, FrameLayout>();

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// There is no lower bound here: a value of 0 or less makes Populate build only the current
        /// page. ViewPager instead logs a warning and uses 1 for any value below 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        /// <summary>Raised when the adapter tells of new pages (a TabLayout set up with this pager takes its tabs anew).</summary>
        internal Action DataSetChanged;
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.Pagers.Remove(this);
                _adapter = value;
                _adapter?.Pagers.Add(this);
                _current = 0;
                _primary = null;
                Looper.MainLooper.Post(Populate);
            }
        }

        public int CurrentItem { get => _current; set => SetCurrentItem(value, true); }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(_adapter.Count - 1, item));
            if (item == _current && _primary != null) return;
            _current = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
        }

        internal void Populate()
        {
            if (_adapter == null) return;
            for (int i = Math.Max(0, _current - OffscreenPageLimit); i <= Math.Min(_adapter.Count - 1, _current + OffscreenPageLimit); i++)
            {
                var page = _adapter.Page(this, i);
                if (i != _current) continue;
                if (_primary != null && _primary != page) _adapter.Primary(_primary, false);
                _adapter.Primary(page, true);
                _primary = page;
                RemoveAllViews();
                var host = Pages.TryGetValue(i, out var h) ? h : null;
                if (host != null) AddView(host);
                else if (_adapter.ViewOf(page) is Android.Views.View v) AddView(v);
            }
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageScrollStateChanged(int state);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Its children are the adapter's item views: one view holder made and bound for each item.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter _adapter;
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// The layout manager is ignored and every item is shown as a child anyway, unlike
        /// RecyclerView, which lays out and displays nothing until a LayoutManager is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public void SetAdapter(Adapter adapter) { _adapter = adapter; if (adapter != null) adapter.Owner = this; Refill(); }
        /// <summary>
        /// This does nothing here, unlike RecyclerView, which scrolls to the position through its
        /// layout manager.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }

        internal void Refill() => Looper.MainLooper.Post(() =>
        {
            RemoveAllViews();
            for (int i = 0; _adapter != null && i < _adapter.ItemCount; i++)
            {
                var vh = _adapter.OnCreateViewHolder(this, 0);
                vh.AdapterPosition = i;
                _adapter.OnBindViewHolder(vh, i);
                AddView(vh.ItemView);
            }
        });

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner;
            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public void NotifyDataSetChanged() => Owner?.Refill();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Owner?.Refill();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView) { ItemView = itemView; }
            public Android.Views.View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; }
    }

    /// <summary>Drag moves are made by the host through Move (no touch input here).</summary>
    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8;
        readonly Callback _callback;
        public ItemTouchHelper(Callback callback) { _callback = callback; }
        public void AttachToRecyclerView(RecyclerView recyclerView) { }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual bool IsLongPressDragEnabled => true;
            public virtual bool IsItemViewSwipeEnabled => true;
            /// <summary>
            /// Only the drag bits (shifted by 16) and the swipe bits (shifted by 8) are set here.
            /// ItemTouchHelper also puts swipeFlags | dragFlags in the low byte as the idle-state
            /// flags: for dragFlags = Up | Down (3) and swipeFlags = 0, it gives 0x30003, where
            /// this gives 0x30000.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => dragFlags << 16 | swipeFlags << 8;
        }
    }
}

namespace Google.Android.Material.Tabs
{
    /// <summary>Tabs as a list; selecting one raises TabSelected (and moves a linked ViewPager).</summary>
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> _tabs = new List<Tab>();
        Tab _selected;
        AndroidX.ViewPager.Widget.ViewPager _pager;

        public const int GravityStart = 2;
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public int TabGravity { get; set; }
        public int TabCount => _tabs.Count;
        public int SelectedTabPosition => _selected?.Position ?? -1;

        public Tab NewTab() => new Tab(this);
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void SetTabTextColors(Color normalColor, Color selectedColor) { }
        public void SetTabTextColors(int normalColor, int selectedColor) { }
        public void SetSelectedTabIndicatorColor(Color color) { }
        public void SetSelectedTabIndicatorColor(int color) { }

        /// <summary>The first tab added is selected.</summary>
        public void AddTab(Tab tab)
        {
            _tabs.Add(tab);
            if (_selected == null) Select(tab);
        }

        public void RemoveAllTabs() { _tabs.Clear(); _selected = null; }

        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            _pager = viewPager;
            TabsFromPager();
            viewPager.DataSetChanged += TabsFromPager;
            viewPager.PageSelected += (s, e) => { if (GetTabAt(e.Position) is Tab t && t != _selected) Select(t); };
        }

        /// <summary>A tab for each page of the pager's adapter; the pager's page is the selected one.</summary>
        void TabsFromPager()
        {
            RemoveAllTabs();
            var adapter = _pager.Adapter;
            for (int i = 0; adapter != null && i < adapter.Count; i++) _tabs.Add(NewTab().SetText(adapter.GetPageTitleFormatted(i)?.ToString()));
            if (GetTabAt(_pager.CurrentItem) is Tab tab) Select(tab);
        }

        internal void Select(Tab tab)
        {
            if (tab == _selected) return;
            var old = _selected;
            _selected = tab;
            if (old != null) TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            if (_pager != null && _pager.CurrentItem != tab.Position) _pager.CurrentItem = tab.Position;
        }

        internal override string Describe() => base.Describe() + " [" + string.Join(", ", _tabs.Select(t => (t == _selected ? "*" : "") + t.Text)) + "]";

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;
            internal Tab(TabLayout parent) { _parent = parent; }
            public string Text { get; private set; }
            public Java.Lang.Object Tag { get; private set; }
            public int Position => _parent._tabs.IndexOf(this);
            public bool IsSelected => _parent._selected == this;
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetText(int resId) { Text = _parent.Resources.GetString(resId); return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public void Select() => _parent.Select(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }
}

namespace Com.Google.Android.Material.Tabs
{
    /// <summary>The older binding's name of the material TabLayout; layouts that write
    /// com.google.android.material.tabs.TabLayout get this one.</summary>
    public class TabLayout : global::Google.Android.Material.Tabs.TabLayout
    {
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
