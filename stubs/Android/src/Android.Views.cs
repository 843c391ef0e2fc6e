// Stand-in for Android.Views of Mono.Android: View and ViewGroup keeping their state and raising
// their events (no measuring or drawing), the LayoutInflater that builds views from the embedded
// layout XML, Window, menus, motion events and the inert input-method service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80,
        Start = 0x00800003, End = 0x00800005,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512,
        LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096,
    }

    [Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }
    [Flags] public enum WindowManagerFlags { BlurBehind = 4, KeepScreenOn = 128, Fullscreen = 1024 }
    public enum WindowManagerTypes { ApplicationPanel = 1000, SystemAlert = 2003 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum SoftInput { StateAlwaysHidden = 3, AdjustPan = 32 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum Keycode { Back = 4, Enter = 66 }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(int action, Keycode code) { KeyCode = code; }
        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float _x, _y;
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; _x = x; _y = y; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float GetX() => _x;
        public float GetY() => _y;
        /// <summary>
        /// Raw coordinates equal the view coordinates here. On Android, RawX and RawY are screen
        /// coordinates, which differ from GetX and GetY by the view's offset.
        /// </summary>
        public float RawX => _x;
        public float RawY => _y;
    }

    public static class MeasureSpec
    {
        public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        public static int MakeMeasureSpec(int size, int mode) => (size & 0x3fffffff) | mode;
    }

    public class View : Java.Lang.Object
    {
        static int _nextId = 0x00100000;
        ViewStates _visibility;
        internal ViewGroup ParentGroup;
        internal int BackgroundResource;
        internal bool IsAttached;
        IOnClickListener _clickListener;
        IOnSystemUiVisibilityChangeListener _uiListener;
        int _width, _height;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
            // Only id, tag, visibility, enabled and background are read from the layout. Padding,
            // clickable, focusable, alpha and the other view attributes keep their defaults,
            // unlike on Android.
            Attrs = attrs as XmlAttributeSet;
            Id = ResourceTable.IdOfRef(Attr("id"));
            Tag = Attr("tag");
            _visibility = Attr("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            _enabled = Attr("enabled") != "false";
            if (Attr("background") is string bg && bg.StartsWith("@")) BackgroundResource = ResourceTable.IdOfRef(bg);
        }
        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Android.App.Application.Context; }

        internal XmlAttributeSet Attrs;
        /// <summary>An attribute of this view's layout element (android:NAME or NAME), with @string references resolved.</summary>
        internal string Attr(string name)
        {
            var v = Attrs?.Get(name);
            if (v != null && v.StartsWith("@string/")) { var id = ResourceTable.IdOfRef(v); if (id != 0) v = Resources.GetString(id); }
            return v;
        }

        public Context Context { get; }
        public Resources Resources => Context?.Resources ?? Resources.Instance;
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        bool _enabled = true;
        public virtual bool Enabled { get => _enabled; set => _enabled = value; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool HapticFeedbackEnabled { get; set; }
        public bool Selected { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Rotation { get; set; }
        public IViewParent Parent => ParentGroup;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public IBinder WindowToken => IsAttached ? new Binder() : null;
        public bool IsAttachedToWindow => IsAttached;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width => _width;
        public int Height => _height;
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value) return;
                _visibility = value;
                OnVisibilityChanged(this, value);
            }
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnClickListener(IOnClickListener l) => _clickListener = l;
        public void SetOnSystemUiVisibilityChangeListener(IOnSystemUiVisibilityChangeListener l) => _uiListener = l;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        /// <summary>
        /// Background becomes null here instead of the resource's drawable, which Android loads;
        /// only BackgroundResource keeps the id.
        /// </summary>
        public void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = null; }
        public void SetBackgroundColor(Color color) { BackgroundResource = 0; Background = new ColorDrawable(color); }

        /// <summary>Raises Click (and the click listener); true if anything handled it.</summary>
        public virtual bool PerformClick()
        {
            bool handled = Click != null || _clickListener != null;
            Click?.Invoke(this, EventArgs.Empty);
            _clickListener?.OnClick(this);
            return handled;
        }

        public bool PerformLongClick()
        {
            var e = new LongClickEventArgs(true);
            if (LongClick == null) return false;
            LongClick(this, e);
            return e.Handled;
        }

        /// <summary>Touch events go to the Touch handlers first, then to OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // Unlike on Android, the Touch handlers run even when the view is disabled. ViewGroup
            // does not override this, so a touch sent to a group never reaches its children or
            // OnInterceptTouchEvent.
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public View FindViewById(int id) => id == 0 ? null : FindById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View FindById(int id) => Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => Walk().FirstOrDefault(v => Equals(v.Tag, tag));
        internal virtual IEnumerable<View> Walk() { yield return this; }

        public void Invalidate() { }
        public void PostInvalidate() { }
        public void RequestLayout() { }
        public bool RequestFocus() => true;
        public void ClearFocus() { }
        public void RefreshDrawableState() { }
        public Handler Handler => new Handler();
        /// <summary>
        /// Posts at once even when the view is detached, while Android holds such posts until the
        /// view is attached.
        /// </summary>
        public bool Post(Action action) { Looper.MainLooper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.MainLooper.Post(action, delayMillis); return true; }
        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref _nextId);

        protected virtual void OnFinishInflate() { }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        /// <summary>
        /// Returns only zeros. Android returns the view's current drawable states, such as enabled
        /// or pressed, with extraSpace free slots after them.
        /// </summary>
        public virtual int[] OnCreateDrawableState(int extraSpace) => new int[extraSpace];
        /// <summary>
        /// Appends, so the result is longer than baseState. Android instead copies additionalState
        /// into the trailing zero slots of baseState and returns baseState itself.
        /// </summary>
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState) => baseState.Concat(additionalState).ToArray();
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        /// <summary>
        /// Any mode gives the smaller of size and the spec's size. Android returns the spec's size
        /// for EXACTLY even when it is larger, so an exact spec of 500 with size 300 gives 300 here
        /// but 500 on Android.
        /// </summary>
        public static int ResolveSize(int size, int measureSpec) => (measureSpec & unchecked((int)0xc0000000)) == 0 ? size : Math.Min(size, MeasureSpec.GetSize(measureSpec));

        internal void FinishInflate() => OnFinishInflate();
        internal void RaiseSystemUiVisibility(StatusBarVisibility v) => _uiListener?.OnSystemUiVisibilityChange(v);

        /// <summary>Joining a window: OnAttachedToWindow, then a size from the layout params (px) or the parent's.</summary>
        internal virtual void Attach(int parentWidth, int parentHeight)
        {
            if (IsAttached) return;
            IsAttached = true;
            OnAttachedToWindow();
            // No measuring is done. wrap_content and match_parent, both non-positive, take the
            // parent's whole size, and margins, padding and weights are ignored.
            int w = LayoutParameters?.Width > 0 ? LayoutParameters.Width : parentWidth;
            int h = LayoutParameters?.Height > 0 ? LayoutParameters.Height : parentHeight;
            if (w != _width || h != _height)
            {
                int ow = _width, oh = _height;
                _width = w; _height = h;
                MeasuredWidth = w; MeasuredHeight = h;
                OnSizeChanged(w, h, ow, oh);
            }
        }

        /// <summary>The root of a window joins it with the screen's size.</summary>
        internal void AttachToWindow() => Attach(Resources.Instance.DisplayMetrics.WidthPixels, Resources.Instance.DisplayMetrics.HeightPixels);

        internal virtual void Detach()
        {
            if (!IsAttached) return;
            IsAttached = false;
            OnDetachedFromWindow();
        }

        /// <summary>This view and all its ancestors are visible.</summary>
        internal bool Shown => Visibility == ViewStates.Visible && (ParentGroup == null || ParentGroup.Shown);

        internal virtual string Describe()
        {
            var (_, name) = Id != 0 ? ResourceTable.NameOf(Id) : (null, null);
            var s = (name ?? "-") + " " + GetType().Name;
            if (Visibility != ViewStates.Visible) s += " " + Visibility.ToString().ToLowerInvariant();
            if (!Enabled) s += " disabled";
            return s;
        }

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnSystemUiVisibilityChangeListener { void OnSystemUiVisibilityChange(StatusBarVisibility visibility); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public int IndexOfChild(View child) => Children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);
        public void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, -1); }
        public void AddView(View child, int index, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, index); }
        public void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here, where Android throws
            // IllegalStateException. An index past the end appends, where Android throws
            // IndexOutOfBoundsException.
            child.ParentGroup?.RemoveView(child);
            child.ParentGroup = this;
            if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
            if (IsAttached) child.Attach(Width, Height);
        }

        public virtual void RemoveView(View view)
        {
            if (!Children.Remove(view)) return;
            view.ParentGroup = null;
            view.Detach();
        }
        public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public virtual void RemoveAllViews() { foreach (var c in Children.ToList()) RemoveView(c); }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        internal override View FindById(int id) => Id == id ? this : Children.Select(c => c.FindById(id)).FirstOrDefault(v => v != null);
        internal override IEnumerable<View> Walk() => new View[] { this }.Concat(Children.SelectMany(c => c.Walk()));

        internal override void Attach(int parentWidth, int parentHeight)
        {
            if (IsAttached) return;
            base.Attach(parentWidth, parentHeight);
            foreach (var c in Children.ToList()) c.Attach(Width, Height);
        }

        internal override void Detach()
        {
            foreach (var c in Children.ToList()) c.Detach();
            base.Detach();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { SetTheme(themeResId); }
        protected ContextThemeWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public WindowManagerTypes Type { get; set; }
        public float DimAmount { get; set; }
        public void CopyFrom(WindowManagerLayoutParams o) { Width = o.Width; Height = o.Height; Gravity = o.Gravity; Type = o.Type; }
    }

    /// <summary>An activity's or dialog's window: the decor view that the content is put into.</summary>
    public class Window : Java.Lang.Object
    {
        readonly Context _context;
        internal Window(Context context)
        {
            _context = context;
            DecorView = new Android.Widget.FrameLayout(context) { LayoutParameters = new ViewGroup.LayoutParams(-1, -1) };
        }
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetType(WindowManagerTypes type) => Attributes.Type = type;
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetBackgroundDrawable(Drawable drawable) => DecorView.Background = drawable;
        public bool RequestFeature(WindowFeatures featureId) => true;

        internal void SetContentView(int layoutResID)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            new LayoutInflater(_context).Inflate(layoutResID, decor, true);
        }

        internal void SetContentView(View view)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetTitle(string title);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        int Size();
        IMenuItem GetItem(int index);
    }

    /// <summary>A menu read from a menu resource: its items with ids and titles.</summary>
    public sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<Item> Items = new List<Item>();

        internal void Inflate(int menuRes)
        {
            foreach (var e in ResourceTable.Xml(menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                string title = e.Attributes().FirstOrDefault(a => a.Name.LocalName == "title")?.Value;
                if (title != null && title.StartsWith("@")) title = Resources.Instance.GetString(ResourceTable.IdOfRef(title));
                // Only id, title and visible are read. android:enabled and checkable are not read,
                // so IsEnabled stays true.
                Items.Add(new Item
                {
                    ItemId = ResourceTable.IdOfRef(e.Attributes().FirstOrDefault(a => a.Name.LocalName == "id")?.Value),
                    TitleFormatted = title,
                    IsVisible = e.Attributes().FirstOrDefault(a => a.Name.LocalName == "visible")?.Value != "false",
                });
            }
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];

        internal sealed class Item : Java.Lang.Object, IMenuItem
        {
            public int ItemId { get; set; }
            public string TitleFormatted { get; set; }
            public bool IsVisible { get; set; } = true;
            public bool IsEnabled { get; set; } = true;
            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
            public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
            public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
        }
    }

    /// <summary>Recognises nothing by itself: touch input is driven by the host, which sends no gestures.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(IOnGestureListener listener) { _listener = listener; }
        public bool OnTouchEvent(MotionEvent e) => e.Action == MotionEventActions.Down ? _listener.OnDown(e) : e.Action == MotionEventActions.Up && _listener.OnSingleTapUp(e);

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }

    /// <summary>Builds views from a layout resource (embedded res/layout/NAME.xml).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var top = ResourceTable.Xml(resource).Root;
            // Android throws InflateException for a merge layout unless root is non-null and
            // attachToRoot is true. Here a null root returns null and drops the merged views, or
            // throws NullReferenceException when the merge holds an include.
            if (top.Name.LocalName == "merge")
            {
                InflateChildren(top, root);
                return root;
            }
            var view = Create(top, root);
            if (view == null) return root;
            InflateChildren(top, view as ViewGroup);
            view.FinishInflate();
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        void InflateChildren(XElement parent, ViewGroup into)
        {
            foreach (var e in parent.Elements())
            {
                var name = e.Name.LocalName;
                if (name == "requestFocus") continue;
                if (name == "include")
                {
                    int before = into.ChildCount;
                    Inflate(ResourceTable.IdOfRef((string)e.Attribute("layout")), into, true);
                    var included = into.ChildCount > before ? into.GetChildAt(into.ChildCount - 1) : null;
                    // Only the id and visibility of the include element are applied. Android also
                    // applies its layout_width and layout_height when both are given.
                    var set = new XmlAttributeSet(e);
                    if (included != null && set.Get("id") is string id) included.Id = ResourceTable.IdOfRef(id);
                    if (included != null && set.Get("visibility") is string vis) included.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    continue;
                }
                var view = Create(e, into);
                if (view == null) continue;
                InflateChildren(e, view as ViewGroup);
                view.FinishInflate();
                into?.AddView(view);
            }
        }

        static readonly string[] _prefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        /// <summary>The view of one element: Android views by short name, others by full (.NET or Java) name.</summary>
        View Create(XElement e, ViewGroup parent)
        {
            var set = new XmlAttributeSet(e);
            var name = e.Name.LocalName;
            if (name == "fragment") return AndroidX.Fragment.App.FragmentManager.InflateFragment(Context, set, parent);
            if (name == "view") name = set.Get("class");
            var type = name.Contains('.') ? Host.FindType(name) : _prefixes.Select(p => Host.FindType(p + name)).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("Binary XML: class not found: " + name);
            // A view type without a (Context, IAttributeSet) constructor is built from its Context
            // constructor and sees no attributes, where Android fails the inflation instead.
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) != null
                ? Activator.CreateInstance(type, Context, set)
                : Activator.CreateInstance(type, Context));
            // With no parent, the top view still gets params here, while Android leaves
            // LayoutParameters null when inflating without a root.
            view.LayoutParameters ??= LayoutParams(set, parent);
            return view;
        }

        static ViewGroup.LayoutParams LayoutParams(XmlAttributeSet set, ViewGroup parent)
        {
            // A missing layout_width or layout_height becomes wrap_content here, while Android
            // throws because both are required.
            int Size(string v) => v switch { null => ViewGroup.LayoutParams.WrapContent, "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent, "wrap_content" => ViewGroup.LayoutParams.WrapContent, _ => v.StartsWith("@") ? (int)Resources.Instance.GetDimension(ResourceTable.IdOfRef(v)) : (int)Resources.ParseDimension(v) };
            int w = Size(set.Get("layout_width")), h = Size(set.Get("layout_height"));
            // Only sizes and weight are read, not margins, gravity or RelativeLayout rules. A
            // parent of any other type gets MarginLayoutParams, where ViewGroup's own default on
            // Android is plain LayoutParams.
            if (parent is Android.Widget.LinearLayout)
                return new Android.Widget.LinearLayout.LayoutParams(w, h) { Weight = float.TryParse(set.Get("layout_weight"), NumberStyles.Float, CultureInfo.InvariantCulture, out var wt) ? wt : 0 };
            if (parent is Android.Widget.RelativeLayout) return new Android.Widget.RelativeLayout.LayoutParams(w, h);
            if (parent is Android.Widget.FrameLayout) return new Android.Widget.FrameLayout.LayoutParams(w, h);
            return new ViewGroup.MarginLayoutParams(w, h);
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Go = 2, Next = 5, Done = 6, ImeFlagNoExtractUi = 0x10000000 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }

    /// <summary>There is no soft keyboard here: showing and hiding it is recorded.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { Host.Record("keyboard: hide"); return true; }
        public void HideSoftInputFromInputMethod(IBinder token, HideSoftInputFlags flags) => Host.Record("keyboard: hide");
        public bool ShowSoftInput(View view, ShowFlags flags) { Host.Record("keyboard: show"); return true; }
    }
}
