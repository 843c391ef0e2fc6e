/*
 * Selectable color swatch that inflates its own layout, shows a chosen color and highlights itself
 * when selected. Clicking the item raises Tap, and clicking its delete icon raises DeleteTap.
 * Callers own the Index field and the selection state; nothing here sets either.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using System;

namespace AirWare.UI.Controls
{
    public class ColorSelectionItem : RelativeLayout
    {
        private readonly Context _context;
        private readonly ImageView _deleteButton;
        private readonly LinearLayout _colorSwatch;
        private readonly RelativeLayout _parent;

        private bool _isSelected;

        private Color _selectedColor;
        private Color _unselectedColor;
        private Color _chosenColor;

        /// <summary>
        /// These are plain delegate fields rather than events, so callers can assign or combine
        /// handlers directly. A null field means no listener and nothing is raised.
        /// </summary>
        public EventHandler Tap;
        public EventHandler DeleteTap;

        public int Index;

        public bool IsSelected
        {
            set
            {
                _isSelected = value;
                // A selected item uses the panelItemGrey color and an unselected one
                // BackgroundGrey. Both colors are resolved once in the constructor.
                _parent.SetBackgroundColor(_isSelected ? _selectedColor : _unselectedColor);
            }
            get
            {
                return _isSelected;
            }
        }

        public Color Color
        {
            set
            {
                _chosenColor = value;
                _colorSwatch.SetBackgroundColor(_chosenColor);
            }
            get
            {
                return _chosenColor;
            }
        }

        public bool IsDeletable
        {
            get
            {
                return _deleteButton.Visibility == ViewStates.Visible;
            }
            set
            {
                // Gone is used rather than Invisible, so the hidden icon takes no layout space.
                _deleteButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public ColorSelectionItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // Inflating with this view as the root attaches the layout and returns this view, so
            // the child lookups search the inflated content.
            RelativeLayout view = (RelativeLayout)inflater.Inflate(Resource.Layout.ColorSelectionItem, this);

            _parent = view.FindViewById<RelativeLayout>(Resource.Id.parentLayout);
            _deleteButton = view.FindViewById<ImageView>(Resource.Id.deleteButton);
            _colorSwatch = view.FindViewById<LinearLayout>(Resource.Id.colorSwatch);

            _selectedColor = Utils.GetColor(_context, Resource.Color.panelItemGrey);
            _unselectedColor = Utils.GetColor(_context, Resource.Color.BackgroundGrey);
            _deleteButton.Click += (s, e) =>
            {
                DeleteTap?.Invoke(this, new EventArgs());
            };

            this.Click += (s, e) =>
            {
                Tap?.Invoke(this, new EventArgs());
            };
        }
    }
}
