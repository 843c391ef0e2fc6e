// Stand-in for Android.Widget of Mono.Android: the widgets keep their state (text, checked,
// progress) and raise their events; adapter views fill their children from the adapter on the UI
// looper; toasts are recorded; popup menus are read from menu resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidStandIn;

namespace Android.Widget
{
    /// <summary>
    /// Widgets hold their state in fields and raise their events when that state changes. Checking
    /// a button also notifies its parent RadioGroup, which unchecks the sibling radio buttons. A
    /// BaseAdapter keeps the adapter views that show it, so NotifyDataSetChanged reaches them
    /// through Refill, and Refill posts a single rebuild of all children to the main looper. The
    /// host drives the user-side entry points: SeekBar.Drag, PopupMenu.Pick, and the popups it
    /// lists after Show.
    /// </summary>
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }
    public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2 }
    public enum LayoutRules { Below = 3, AlignParentTop = 10, AlignParentRight = 11, CenterInParent = 13, CenterHorizontal = 14 }

    /// <summary>Shown toasts are recorded by the host ("toast: TEXT").</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string _text;
        Toast(string text) { _text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.Resources.GetString(resId));
        /// <summary>
        /// Android displays a toast window here; this stub only records the text with the host.
        /// </summary>
        public void Show() => Host.Record("toast: " + _text);
        /// <summary>
        /// The body is empty, so nothing is hidden or recorded, unlike Android's cancel, which
        /// hides the toast.
        /// </summary>
        public void Cancel() { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(); }
        protected LinearLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        void Init() => Orientation = Attr("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            internal readonly Dictionary<LayoutRules, int> Rules = new Dictionary<LayoutRules, int>();
            public void AddRule(LayoutRules verb) => Rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => Rules[verb] = subject;
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Android ScrollView clamps the position to its scrollable range and also applies x; this
        /// stub stores y as given, and SmoothScrollTo does the same without animating.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollY = y;
        public void ScrollTo(int x, int y) => ScrollY = y;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        string _text = "";
        IInputFilter[] _filters = new IInputFilter[0];
        IOnEditorActionListener _editorListener;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _text = Attr("text") ?? "";
            Hint = Attr("hint");
        }
        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The text; a change raises TextChanged and AfterTextChanged. Input filters apply as on Android.</summary>
        public string Text
        {
            get => _text;
            set
            {
                string text = value ?? "";
                foreach (var f in _filters)
                    if (f.FilterFormatted(new Java.Lang.String(text), 0, text.Length, new Spanned(""), 0, 0) is Java.Lang.ICharSequence o) text = o.ToString();
                // Setting the same text returns here with no events, whereas Android's setText
                // notifies its text watchers even when the text is unchanged.
                if (text == _text) return;
                var old = _text;
                _text = text;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                // The stub passes null where Android hands afterTextChanged the editable text.
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(null));
            }
        }

        public string Hint { get; set; }
        public float TextSize { get; set; } = 28f;
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public Android.Text.Method.IKeyListener KeyListener { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        internal Color TextColor = Color.Black;
        internal Typeface Typeface;

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(int resid) => Text = Resources.GetString(resid);
        public void SetTextColor(Color color) => TextColor = color;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        public IInputFilter[] GetFilters() => _filters;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// Android's setWidth sets the view's minimum and maximum width; this stub writes the width
        /// into the layout params instead and creates them if they are missing.
        /// </summary>
        public void SetWidth(int pixels) => (LayoutParameters ??= new ViewGroup.LayoutParams(pixels, -2)).Width = pixels;
        /// <summary>
        /// The style argument is ignored, whereas Android picks the bold or italic variant of the
        /// typeface.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetRawInputType(InputTypes type) => InputType = type;
        /// <summary>
        /// Both overloads have empty bodies, so no compound drawables are kept, unlike Android,
        /// which sets them on the view.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorListener = l;

        /// <summary>The IME's action key (e.g. Done): the listener, then EditorAction.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            if (_editorListener != null && _editorListener.OnEditorAction(this, actionCode, null)) return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));
        }

        internal override string Describe() => base.Describe() + " \"" + _text + "\"";

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int SelectionStart { get; private set; }
        public void SetSelection(int index) => SelectionStart = index;
        /// <summary>
        /// The stop index is ignored and only the start is stored, whereas Android selects the
        /// whole range from start to stop.
        /// </summary>
        public void SetSelection(int start, int stop) => SelectionStart = start;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Button(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class CompoundButton : Button, ICheckable
    {
        bool _checked;
        IOnCheckedChangeListener _listener;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { _checked = Attr("checked") == "true"; }

        /// <summary>A change raises CheckedChange (and the listener).</summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                _listener?.OnCheckedChanged(this, value);
                (ParentGroup as RadioGroup)?.ChildChecked(this);
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public Drawable ButtonDrawable { get; private set; }
        public void SetButtonDrawable(Drawable d) => ButtonDrawable = d;
        public void SetButtonDrawable(int resid) => ButtonDrawable = Resources.GetDrawable(resid);
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;
        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A click toggles, then raises Click.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal override string Describe() => base.Describe() + (Checked ? " checked" : " unchecked");

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>A checked radio button stays checked when clicked.</summary>
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { TextOn = Attr("textOn"); TextOff = Attr("textOff"); }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    /// <summary>Keeps one of its radio buttons checked and raises CheckedChange with its id.</summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void ChildChecked(CompoundButton b)
        {
            if (!b.Checked) return;
            foreach (var other in Children.OfType<RadioButton>().Where(o => o != b)) other.Checked = false;
            CheckedRadioButtonId = b.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(b.Id));
        }

        public void Check(int id) { if (FindViewById(id) is CompoundButton b) b.Checked = true; }

        public void ClearCheck()
        {
            foreach (var b in Children.OfType<RadioButton>()) b.Checked = false;
            CheckedRadioButtonId = -1;
        }

        public new class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(); }
        protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        void Init() { if (Attr("src") is string src) ImageResource = Android.Content.Res.ResourceTable.IdOfRef(src); }

        /// <summary>The image shown: a drawable resource, or a drawable/bitmap set directly.</summary>
        internal int ImageResource;
        public Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) { ImageResource = resId; Drawable = null; }
        public void SetImageDrawable(Drawable drawable) { ImageResource = 0; Drawable = drawable; }
        public void SetImageBitmap(Bitmap bm) => SetImageDrawable(new BitmapDrawable(Resources, bm));
        /// <summary>
        /// The scale type is discarded, whereas Android stores it and uses it to scale the image.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }
            public static readonly ScaleType CenterInside = new ScaleType();
            public static readonly ScaleType FitXy = new ScaleType();
            public static readonly ScaleType FitCenter = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ImageButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        int _progress, _max = 100;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (int.TryParse(Attr("max"), out var m)) _max = m;
            if (int.TryParse(Attr("progress"), out var p)) _progress = p;
        }

        public int Max { get => _max; set { _max = value; if (_progress > value) Progress = value; } }
        /// <summary>Kept within 0..Max.</summary>
        public int Progress { get => _progress; set => SetProgress(value, false); }
        public Drawable ProgressDrawable { get; set; } = new Drawable();
        public void SetProgressDrawableTiled(Drawable d) => ProgressDrawable = d;

        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(_max, value));
            if (value == _progress) return;
            _progress = value;
            OnProgressChanged(fromUser);
        }

        internal virtual void OnProgressChanged(bool fromUser) { }
        internal override string Describe() => base.Describe() + " " + _progress + "/" + _max;
    }

    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context) : base(context) { }
        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable Thumb { get; private set; }
        public void SetThumb(Drawable thumb) => Thumb = thumb;
    }

    /// <summary>Raises ProgressChanged on every change (FromUser when the host drags it).</summary>
    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        internal override void OnProgressChanged(bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));

        /// <summary>The user drags the thumb to progress: start tracking, change, stop tracking.</summary>
        internal void Drag(int progress)
        {
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            SetProgress(progress, true);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal readonly List<AdapterView> Views = new List<AdapterView>();
        protected BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        /// <summary>The adapter views showing this adapter refill themselves on the looper.</summary>
        public void NotifyDataSetChanged() { foreach (var v in Views.ToList()) v.Refill(); }
        public void NotifyDataSetInvalidated() => NotifyDataSetChanged();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public abstract class ArrayAdapter : BaseAdapter
    {
        internal abstract object ItemAt(int position);
        public override Java.Lang.Object GetItem(int position) => ItemAt(position) as Java.Lang.Object;
    }

    /// <summary>Shows each item's ToString in the TextView of the given item layout.</summary>
    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly Context _context;
        readonly int _resource, _textViewId;
        readonly List<T> _items;

        public ArrayAdapter(Context context, int resource, IList<T> objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
        {
            _context = context; _resource = resource; _textViewId = textViewResourceId; _items = objects.ToList();
        }

        public Context Context => _context;
        public override int Count => _items.Count;
        internal override object ItemAt(int position) => _items[position];
        public new T GetItem(int position) => _items[position];
        public override long GetItemId(int position) => position;
        public void Clear() => _items.Clear();
        /// <summary>
        /// Android's ArrayAdapter notifies its observers after Clear and AddAll by default; here
        /// the caller must call NotifyDataSetChanged so the views refill.
        /// </summary>
        public void AddAll(ICollection<T> collection) => _items.AddRange(collection);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_context).Inflate(_resource, parent, false);
            var text = _textViewId != 0 ? view.FindViewById<TextView>(_textViewId) : view as TextView;
            text.Text = _items[position]?.ToString();
            return view;
        }
    }

    /// <summary>A view whose children are the adapter's views, one an item, refilled on the looper.</summary>
    public abstract class AdapterView : ViewGroup
    {
        bool _refillPending;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal IListAdapter AdapterCore;
        internal void SetAdapterCore(IListAdapter adapter)
        {
            (AdapterCore as BaseAdapter)?.Views.Remove(this);
            AdapterCore = adapter;
            (adapter as BaseAdapter)?.Views.Add(this);
            Refill();
        }

        internal void Refill()
        {
            if (_refillPending) return;
            _refillPending = true;
            Looper.MainLooper.Post(() =>
            {
                _refillPending = false;
                RemoveAllViews();
                if (AdapterCore == null) return;
                // Every item becomes a child with no recycled convertView, unlike Android's
                // ListView, which creates only the visible rows and hands recycled views to
                // GetView.
                for (int i = 0; i < AdapterCore.Count; i++) AddView(AdapterCore.GetView(i, null, this));
                if (this is ListView { EmptyView: { } empty }) empty.Visibility = AdapterCore.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public int SelectedItemPosition { get; private set; } = -1;
        public void SetSelection(int position) => SelectedItemPosition = position;
        public Java.Lang.Object GetItemAtPosition(int position) => AdapterCore?.GetItem(position);

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            /// <summary>
            /// The parent and id arguments are dropped, and the args expose only Handled, View and
            /// Position.
            /// </summary>
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Position = position; View = view; }
            public bool Handled { get; set; }
            public View View { get; }
            public int Position { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ChoiceMode ChoiceMode { get; set; }
        public event EventHandler<ScrollEventArgs> Scroll;
        /// <summary>
        /// The body is empty: nothing scrolls, and the Scroll event is never raised in this stub.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get => AdapterCore; set => SetAdapterCore(value); }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public View EmptyView { get; set; }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get => AdapterCore; set => SetAdapterCore(value); }
        public int NumColumns { get; set; } = 1;
        public StretchMode StretchMode { get; set; }
        public int ColumnWidth { get; private set; }
        public void SetColumnWidth(int columnWidth) => ColumnWidth = columnWidth;
        public void InvalidateViews() => Refill();
    }

    /// <summary>A popup menu from a menu resource; shown popups are listed by the host.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        readonly Android.Views.Menu _menu = new Android.Views.Menu();
        /// <summary>
        /// The context and anchor are ignored, because nothing is positioned on screen.
        /// </summary>
        public PopupMenu(Context context, View anchor) { }

        public IMenu Menu => _menu;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes) => _menu.Inflate(menuRes);

        public void Show()
        {
            Host.Popups.Add(this);
            // Android displays the popup here; this stub adds it to the host's list and records
            // the names of the visible items.
            Host.Record("popup: " + string.Join(", ", _menu.Items.Where(i => i.IsVisible).Select(i => Android.Content.Res.ResourceTable.NameOf(i.ItemId).name)));
        }

        public void Dismiss()
        {
            if (!Host.Popups.Remove(this)) return;
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }

        /// <summary>The user picks an item: MenuItemClick, then the popup closes.</summary>
        internal void Pick(int itemId)
        {
            var item = _menu.FindItem(itemId);
            if (item == null || !item.IsVisible) return;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));
            Dismiss();
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu) { Menu = menu; }
            public PopupMenu Menu { get; }
        }
    }
}
