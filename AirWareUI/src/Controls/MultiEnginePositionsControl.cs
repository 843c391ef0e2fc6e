/*
 * Shows a channel name and one or two columns, A and B, each with three position buttons.
 * SetColumnColoration marks a column's active position, its link position and one remaining
 * available position. The link position is a single field shared by both columns, so each call
 * resets it for both. Tapping any position button raises Clicked with only the column, and the
 * caller decides what to change.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public class MultiEnginePositionsControl : LinearLayout
    {
        public enum Column
        {
            A = 0,
            B = 1
        }

        /// <summary>
        /// Raised with the column of the tapped button, not the position.
        /// </summary>
        public EventHandler<Column> Clicked;

        private TextView _name;
        private TextView[] _aButtons;
        private TextView[] _bButtons;
        private LinearLayout _bLayout;

        private uint _aActivePos;
        private uint _bActivePos;
        private uint _linkPos;

        /// <summary>
        /// Setting 1 hides column B, and any other value shows it. The getter reports 2 whenever B
        /// is visible, so setting 3 reads back as 2.
        /// </summary>
        public int SwitchCount
        {
            get { return _bLayout.Visibility != ViewStates.Visible ? 1 : 2; }
            set { _bLayout.Visibility = value == 1 ? ViewStates.Gone : ViewStates.Visible; }
        }

        public string Title
        {
            get { return _name.Text; }
            set { _name.Text = value; }
        }

        /// <summary>
        /// Write-only. True gives the name an orange box and white text; false clears the box and
        /// uses dark grey text.
        /// </summary>
        public bool IsActive
        {
            set
            {
                if (value)
                {
                    _name.SetBackgroundResource(Resource.Drawable.border_box_orange_grey);
                    _name.SetTextColor(GetColor(Resource.Color.White));
                }
                else
                {
                    _name.SetBackgroundResource(Resource.Color.Transparent);
                    _name.SetTextColor(GetColor(Resource.Color.TextDarkGrey));
                }
            }
        }

        public MultiEnginePositionsControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            vi.Inflate(Resource.Layout.MultiEnginePositionsControl, this);
        }

        private void FindControls()
        {
            // The array index is the position number, 0 to 2, which SetColumnColoration uses to
            // pick the button.
            _aButtons = new TextView[]
            {
                FindViewById<TextView>(Resource.Id.SwitchAPos0View),
                FindViewById<TextView>(Resource.Id.SwitchAPos1View),
                FindViewById<TextView>(Resource.Id.SwitchAPos2View)
            };

            _bButtons = new TextView[]
            {
                FindViewById<TextView>(Resource.Id.SwitchBPos0View),
                FindViewById<TextView>(Resource.Id.SwitchBPos1View),
                FindViewById<TextView>(Resource.Id.SwitchBPos2View)
            };

            this._name = FindViewById<TextView>(Resource.Id.ChannelLabel);
            this._bLayout = FindViewById<LinearLayout>(Resource.Id.SwitchBLayout);

            foreach (TextView a in this._aButtons)
            {
                a.Click += OnLayoutClick;
            }

            foreach (TextView b in this._bButtons)
            {
                b.Click += OnLayoutClick;
            }
        }

        private Color GetColor(int id)
        {
            return new Color(AndroidX.Core.Content.ContextCompat.GetColor(Context, id));
        }

        protected override void OnFinishInflate()
        {
            FindControls();
            // With link 2 and active 0, the free position is 1, so each column starts with 0
            // orange, 1 grey and 2 dark grey.
            SetColumnColoration(Column.A, 2, 0);
            SetColumnColoration(Column.B, 2, 0);
        }

        private void OnLayoutClick(object sender, EventArgs e)
        {
            TextView txt = sender as TextView;
            // A sender that has neither column's ids falls back to column A.
            Column column = Column.A;
            if (txt.Id == Resource.Id.SwitchAPos0View ||
                txt.Id == Resource.Id.SwitchAPos1View ||
                txt.Id == Resource.Id.SwitchAPos2View)
            {
                column = Column.A;
            }
            else if (txt.Id == Resource.Id.SwitchBPos0View ||
                txt.Id == Resource.Id.SwitchBPos1View ||
                txt.Id == Resource.Id.SwitchBPos2View)
            {
                column = Column.B;
            }
            Clicked?.Invoke(this, column);
        }

        /// <summary>
        /// Picks the position that is neither active nor linked. For example, active 1 with link 2
        /// gives 0, and active 2 with link 0 gives 1. When active equals link, the result is one of
        /// the other two positions; an active value above 2 is treated as 0.
        /// </summary>
        public uint PickAvailablePos(Column which)
        {
            var pos = which == Column.A ? _aActivePos : _bActivePos;
            switch (pos)
            {
                case 1:
                    return _linkPos == 2 ? (uint)0 : (uint)2;
                case 2:
                    return _linkPos == 0 ? (uint)1 : (uint)0;
                case 0:
                default:
                    return _linkPos == 1 ? (uint)2 : (uint)1;
            }
        }

        public void SetColumnColoration(Column column, uint linkPos, uint activePos)
        {
            TextView[] buttons;
            if (column == Column.A)
            {
                buttons = _aButtons;
                _aActivePos = activePos;
            }
            else
            {
                buttons = _bButtons;
                _bActivePos = activePos;
            }
            // Overwrites the shared link position that later PickAvailablePos calls use for either
            // column.
            _linkPos = linkPos;
            var availablePos = PickAvailablePos(column);

            // Both positions index a three-element array, so values above 2 throw. If active and
            // link are equal, the link styling below replaces the active styling.
            buttons[activePos].SetBackgroundResource(Resource.Drawable.border_box_orange_grey);
            buttons[activePos].SetTextColor(GetColor(Resource.Color.White));

            buttons[linkPos].SetBackgroundResource(Resource.Drawable.border_box_dark_grey);
            buttons[linkPos].SetTextColor(GetColor(Resource.Color.WarmGrey));

            buttons[availablePos].SetBackgroundResource(Resource.Drawable.border_box_grey);
            buttons[availablePos].SetTextColor(GetColor(Resource.Color.BurntOrange));
        }
    }
}
