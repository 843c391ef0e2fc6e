/*
 * Provides one subcategory row: an editable name and a delete icon, inflated from a layout. The
 * edit text is exposed as Label and an owner-assigned integer as CatId. Text changes and delete
 * clicks are re-raised through the public TextChanged and DeleteClicked delegates with this row as
 * the sender, so the owner can tell which row acted.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;

namespace AirWare.UI.Controls
{
    public class CatInfoControlItem : ConstraintLayout
    {
        public string Label { 
            get
            {
                // Before the views are found, Label reads as empty and writes are ignored.
                if (_labelText == null) { return string.Empty; }
                else { return _labelText.EditText.Text; }
            }
            set
            {
                if (_labelText != null) { _labelText.EditText.Text = value; }
            }
        }

        public int CatId { get; set; }

        private Context _context;
        private EditTextWithIcon _labelText;
        private ImageView _deleteBtn;

        public EventHandler TextChanged;
        public EventHandler DeleteClicked;

        public CatInfoControlItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            InitializeViews(context);
        }

        private void InitializeViews(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(Resource.Layout.CatInfoControlItem, this);
            _labelText = view.FindViewById<EditTextWithIcon>(Resource.Id.categoryName);
            _deleteBtn = view.FindViewById<ImageView>(Resource.Id.DeleteRow);
            // The 10 px bottom padding spaces out stacked rows.
            SetPadding(0, 0, 0, 10);

            // The icon is chosen from the theme once, when the row is created.
            var drawableId = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
            _deleteBtn.SetImageResource(drawableId);

            // Re-raised with this as the sender, so handlers get the row itself rather than the
            // inner EditText.
            _labelText.EditText.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
            _deleteBtn.Click += (s, e) => DeleteClicked?.Invoke(this, e);
        }
    }
}
