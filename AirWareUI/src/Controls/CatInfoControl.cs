/*
 * Edits a category's subcategories in a collapsible panel. The header toggles between a count
 * summary and the list of rows, and the plus button appends an empty row with a freshly generated
 * id. The control works on a copy of CategoryInfo, and the rows in _container are the source of
 * truth: on each add, text edit or delete, UpdateCatInfo rebuilds the copy's subcategory list from
 * them and raises CatInfoChanged. SetCatInfo replaces all rows without raising that event.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using ModelLib;
using System;

namespace AirWare.UI.Controls
{
    public class CatInfoControl : LinearLayout
    {
        /// <summary>
        /// Every assignment rewrites the summary text, for example "(3 &lt;label&gt;)", where the
        /// label comes from the Label_SubCategories string resource.
        /// </summary>
        private int SubCatCount
        {
            get => _subCatCnt;
            set
            {
                _subCatCnt = value;
                _infoText.Text = $"({_subCatCnt} {_subCatLabel})";
            }
        }

        private Context _context;

        private ConstraintLayout _headerLayout;
        private ImageView _chevronImg;
        private ImageView _btnAdd;
        private TextView _labelText;
        private TextView _infoText;

        private LinearLayout _container;
        private LinearLayout _subCatLayout;

        private CategoryInfo _catInfo;

        private int _subCatCnt;
        private string _subCatLabel;

        /// <summary>
        /// A public delegate field rather than an event; it is invoked with null event args.
        /// </summary>
        public EventHandler CatInfoChanged;

        public CatInfoControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            InitializeViews(context);
            // The visibility change is only posted here, so it runs after the constructor returns.
            SubCategoriesVisible = false;
            RegisterEventHandlers();
            _subCatLabel = _context.Resources.GetString(Resource.String.Label_SubCategories);
            // The placeholder CategoryInfo(-1) ensures _catInfo is never null before a caller sets
            // one. It comes after _subCatLabel is loaded because the SubCatCount setter builds the
            // summary text from that label.
            SetCatInfo(new CategoryInfo(-1));
        }

        private void InitializeViews(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.CatInfoControl, this);
            _headerLayout = FindViewById<ConstraintLayout>(Resource.Id.HeaderLayout);
            _chevronImg = FindViewById<ImageView>(Resource.Id.imgviewArrow);
            _btnAdd = FindViewById<ImageView>(Resource.Id.imageButtonPlus);
            _labelText = FindViewById<TextView>(Resource.Id.LabelTextView);
            _infoText = FindViewById<TextView>(Resource.Id.InfoTextView);
            _container = FindViewById<LinearLayout>(Resource.Id.container);
            _subCatLayout = FindViewById<LinearLayout>(Resource.Id.SubCatLayout);

            var drawableId = Globals.Theme == AppTheme.Light ? Resource.Drawable.add : Resource.Drawable.add_dark;
            _btnAdd.SetImageResource(drawableId);
        }

        protected bool _subCategoriesVisible;
        protected bool SubCategoriesVisible
        {
            get => _subCategoriesVisible;
            set
            {
                _subCategoriesVisible = value;

                // The field changes at once, but the view updates are posted to the application's
                // synchronization context, so they take effect on a later pass of the main loop.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    _infoText.Visibility = _subCategoriesVisible ? ViewStates.Gone : ViewStates.Visible;
                    _subCatLayout.Visibility = _subCategoriesVisible ? ViewStates.Visible : ViewStates.Gone;

                    var drawableId = _subCategoriesVisible ? Resource.Drawable.icon_chevron_down : Resource.Drawable.icon_chevron;
                    _chevronImg.SetImageResource(drawableId);
                }, null);
            }
        }

        private void RegisterEventHandlers()
        {
            _headerLayout.Click += (s, e) => SubCategoriesVisible = !SubCategoriesVisible;
            _btnAdd.Click += delegate (object sender, EventArgs args)
            {
                // An empty name and a negative id make AddSubCategory generate a new id for the
                // row.
                AddSubCategory(string.Empty, -1);
                UpdateCatInfo();
            };
        }

        private void AddSubCategory(string name, int catId)
        {
            var newItem = new CatInfoControlItem(_context, null);

            // A negative id marks a new subcategory, and it is replaced with
            // SubcategoryInfo.NewId(); ids of existing subcategories are kept.
            int useId = catId;
            if (useId < 0)
            {
                useId = SubcategoryInfo.NewId();
            }

            // Label is assigned before the TextChanged handler is attached, so filling in the
            // initial name does not trigger UpdateCatInfo.
            newItem.Label = name;
            newItem.CatId = useId;
            newItem.TextChanged += (s, e) => UpdateCatInfo();
            // The lambda captures newItem, so delete removes exactly this row. UpdateCatInfo runs
            // after the removal, so the rebuilt list no longer contains it.
            newItem.DeleteClicked += (s, e) =>
            {
                SubCatCount--;
                _container.RemoveView(newItem);
                UpdateCatInfo();
            };
            _container.AddView(newItem);
            SubCatCount++;
        }

        public void SetCatInfo(ModelLib.CategoryInfo catInfo)
        {
            // Stores the result of Copy(), so edits made here go to that object and not to the
            // caller's argument.
            _catInfo = catInfo.Copy();

            // A null or empty name keeps whatever label text was shown before.
            if (!string.IsNullOrEmpty(_catInfo.Name))
            {
                _labelText.Text = _catInfo.Name;
            }

            // Rows are cleared and the count reset before rebuilding, so repeated calls don't
            // stack rows.
            _container.RemoveAllViews();
            SubCatCount = 0;

            foreach (var subCat in _catInfo.SubCategories)
            {
                AddSubCategory(subCat.Name, subCat.CatId);
            }
        }

        public ModelLib.CategoryInfo GetCatInfo()
        {
            return _catInfo.Copy();
        }

        /// <summary>
        /// Rebuilds the list in on-screen order; any child that is not a CatInfoControlItem is
        /// skipped.
        /// </summary>
        public void UpdateCatInfo()
        {
            _catInfo.SubCategories.Clear();

            for (var i = 0; i < _container.ChildCount; ++i)
            {
                var item = _container.GetChildAt(i) as CatInfoControlItem;
                if (item != null)
                {
                    _catInfo.SubCategories.Add(new SubcategoryInfo(item.Label, item.CatId));
                }
            }

            CatInfoChanged?.Invoke(this, null);
        }
    }
}
