/*
 * Shows a grid of up to ten rows by five columns of byte values and lets the user change one cell
 * through a picker activity; rows follow switch A's positions and columns follow switch B's.
 * Callers supply the positions, the position counts and the table through the Set methods or
 * UpdateOutputTableInfo, and each of these can redraw through UpdateOutputTable. Cells beyond the
 * position counts are hidden, and the cell at both current positions gets the highlight colours.
 * Tapping a cell records it in _reqInfo and starts SpinnerActivity with the option list as JSON
 * and two broadcast ids unique to this instance. A reply on the item-changed id reaches
 * SetSelectedItemAndClose, which writes the value, raises CellUpdated and redraws; a reply on the
 * cancel id only clears the open flag.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text;

using AndroidX.Core.Content;
using AndroidX.LocalBroadcastManager.Content;

using System.Linq;
using AirWare.UI.Views;
using Newtonsoft.Json;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Dialogs;

#endregion //USING_DIRECTIVES

namespace AirWare.UI.Controls
{
    public partial class OutputTableControl : FrameLayout
    {
        #region PUBLIC_CLASSES

        /// <summary>
        /// Carries a cell's row and column as a view Tag, which must be a Java object. For the
        /// pending edit it also carries the cell's value, which goes to the picker and to
        /// CellUpdated subscribers.
        /// </summary>
        public class CellInfo : Java.Lang.Object
        {
            public int Row;
            public int Col;
            public int Value;
        }
        #endregion //PUBLIC_CLASSES

        #region PUBLIC_PROPERTIES
        #endregion //PUBLIC_PROPERTIES

        #region PUBLIC_FIELDS
        #endregion //PUBLIC_FIELDS

        #region EVENTS

        /// <summary>
        /// Raised only when a picked value differs from the stored byte and notify is true. The
        /// argument holds the row, the column and the new value.
        /// </summary>
        public event EventHandler<CellInfo> CellUpdated;

        #endregion EVENTS

        #region PRIVATE_CLASSES

        /// <summary>
        /// Receives the picker's choice on this control's item-changed id as a JSON key/value pair
        /// of option label and number. Any failure to read or parse the extra is swallowed, so a
        /// malformed message leaves the table unchanged.
        /// </summary>
        private class OTCItemChangedReceiver : BroadcastReceiver
        {
            private Action<KeyValuePair<string, int>> _callback;

            public OTCItemChangedReceiver(Action<KeyValuePair<string, int>> callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    string fileName = intent.GetStringExtra(SpinnerActivity.SELECTED_ITEM_INTENT_LABEL);
                    _callback(JsonConvert.DeserializeObject<KeyValuePair<string, int>>(fileName));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Listens on this control's cancel id and runs the callback. The callback only clears the
        /// open flag.
        /// </summary>
        private class OTCCancelReceiver : BroadcastReceiver
        {
            private Action _callback;

            public OTCCancelReceiver(Action callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _callback();
            }
        }

        #endregion //PRIVATE_CLASSES

        #region PRIVATE_PROPERTIES

        private string Title { get; set; }
        private string HelperText { get; set; }

        /// <summary>
        /// Set to true when a cell tap launches the picker and set to false on a choice or a
        /// cancel. It is only written, never read.
        /// </summary>
        private bool _isOpen { get; set; }

        #endregion //PRIVATE_PROPERTIES

        #region PRIVATE_FIELDS

        private OTCItemChangedReceiver _itemChangedReceiver = null;
        private OTCCancelReceiver _cancelReceiver = null;

        /// <summary>
        /// Maps option labels to the values 0 to 9. The picker gets the JSON form, and the chosen
        /// value is written into the table as a byte.
        /// </summary>
        private Dictionary<string, int> _options = null;
        private string _optionsJson = null;

        /// <summary>
        /// Milliseconds since boot of the last tap that was accepted, used for the 400 ms debounce.
        /// </summary>
        private long mLastClickTime;

        /// <summary>
        /// Cell views indexed [row, column]. The row matches a switch A position and the column a
        /// switch B position.
        /// </summary>
        private TextView[,] _outputTableViews = null;
        private TableRow[] _tableRows = null;
        /// <summary>
        /// A fresh GUID string per instance, used as the broadcast action, so each control's
        /// receivers only see replies to its own picker.
        /// </summary>
        private string _itemChangedBroadcastId = null;
        private string _cancelBroadcastId = null;
        /// <summary>
        /// The cell being edited while the picker is open, otherwise null. While it is null,
        /// UpdateRequestedItem does nothing.
        /// </summary>
        private CellInfo _reqInfo = null;
        /// <summary>
        /// This control's own copy of the caller's table; values chosen in the picker are written
        /// here.
        /// </summary>
        private byte[,] _outputTable = null;
        private int _switchACurrentPos = 0;
        private int _switchANumPositions = 0;
        private int _switchBCurrentPos = 0;
        private int _switchBNumPositions = 0;

        private Context _context = null;
        private int _txtResId;
        private int _dashResId;

        private Color _txtColor;
        private Color _whiteColor;
        private Color _dashColor;

        public const int MAX_ROWS = 10;
        public const int MAX_COLS = 5;

        #endregion

        #region PRIVATE_METHODS
        #endregion //PRIVATE_METHODS

        #region PUBLIC_METHODS

        /// <summary>
        /// Colours depend on the theme. The light theme uses dark grey text and border grey dashes;
        /// any other theme uses white text and warm grey dashes. White is resolved separately for
        /// highlighted text.
        /// </summary>
        public OutputTableControl(Context context, IAttributeSet attrs)
                : base(context, attrs)
        {
            _context = context;
            _itemChangedBroadcastId = Guid.NewGuid().ToString();
            _cancelBroadcastId = Guid.NewGuid().ToString();

            var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            layoutInflater.Inflate(Resource.Layout.OutputTableControl, this);

            Title = Resources.GetString(AirWare.UI.Resource.String.AirWare_10178_10598);
            HelperText = string.Empty;

            _txtResId = (Globals.Theme == AppTheme.Light) ? Resource.Color.TextDarkGrey : Resource.Color.White;
            _dashResId = (Globals.Theme == AppTheme.Light) ? Resource.Color.BorderGrey : Resource.Color.WarmGrey;

            _txtColor = new Color(ContextCompat.GetColor(_context, _txtResId));
            _whiteColor = new Color(ContextCompat.GetColor(_context, Resource.Color.White));
            _dashColor = new Color(ContextCompat.GetColor(_context, _dashResId));
        }

        #region DISPOSE_METHODS
        /// <summary>
        /// FreeResources nulls each receiver after unregistering it, so running it here after a
        /// detach does nothing further.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            FreeResources();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The receivers are registered only in OnFinishInflate, so once they are released here no
        /// broadcast reaches this control.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            FreeResources();

            base.OnDetachedFromWindow();
        }

        public void FreeResources()
        {
            if (_itemChangedReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_itemChangedReceiver);
            }

            _itemChangedReceiver = null;

            if (_cancelReceiver != null)
            {
                LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_cancelReceiver);
            }

            _cancelReceiver = null;
        }
        #endregion //DISPOSE_METHODS

        #region CONTROL_INIT_METHODS

        /// <summary>
        /// Runs after the layout is inflated, so the cell views exist when FindControls looks them
        /// up. Both receivers are registered here and stay registered until FreeResources.
        /// </summary>
        protected override void OnFinishInflate()
        {
            FindControls();

            _options = new Dictionary<string, int>()
            {
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_20672_25843), 0 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_20673_25848), 1 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_20678_25863), 2 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_10198_12271), 3 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_10206_12272), 4 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_15147_10566), 5 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_15148_10568), 6 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_15149_10570), 7 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_15150_10572), 8 },
                { Resources.GetString(AirWare.UI.Resource.String.AirWare_15151_10574), 9 },
            };

            // Serialised once and reused for every picker launch.
            _optionsJson = JsonConvert.SerializeObject(_options);

            _itemChangedReceiver = new OTCItemChangedReceiver(SetSelectedItemAndClose);
            IntentFilter intentFilter = new IntentFilter(_itemChangedBroadcastId);
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_itemChangedReceiver, intentFilter);

            // A cancel leaves _reqInfo in place; the next tap replaces it.
            _cancelReceiver = new OTCCancelReceiver(() => { _isOpen = false; });     
            IntentFilter intentFilterCancel = new IntentFilter(_cancelBroadcastId);
            LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_cancelReceiver, intentFilterCancel);

        }

        /// <summary>
        /// Keeps the rows so ShowHideExtraRows can hide whole rows, and wires every cell through
        /// CreateCell with its coordinates.
        /// </summary>
        private void FindControls()
        {
            _tableRows = new TableRow[MAX_ROWS];
            _tableRows[0] = FindViewById<TableRow>(Resource.Id.tableRow0);
            _tableRows[1] = FindViewById<TableRow>(Resource.Id.tableRow1);
            _tableRows[2] = FindViewById<TableRow>(Resource.Id.tableRow2);
            _tableRows[3] = FindViewById<TableRow>(Resource.Id.tableRow3);
            _tableRows[4] = FindViewById<TableRow>(Resource.Id.tableRow4);
            _tableRows[5] = FindViewById<TableRow>(Resource.Id.tableRow5);
            _tableRows[6] = FindViewById<TableRow>(Resource.Id.tableRow6);
            _tableRows[7] = FindViewById<TableRow>(Resource.Id.tableRow7);
            _tableRows[8] = FindViewById<TableRow>(Resource.Id.tableRow8);
            _tableRows[9] = FindViewById<TableRow>(Resource.Id.tableRow9);

            _outputTableViews = new TextView[MAX_ROWS, MAX_COLS]
            {
                        {
                                CreateCell(Resource.Id.POS_0_0, 0, 0),
                                CreateCell(Resource.Id.POS_0_1, 0, 1),
                                CreateCell(Resource.Id.POS_0_2, 0, 2),
                                CreateCell(Resource.Id.POS_0_3, 0, 3),
                                CreateCell(Resource.Id.POS_0_4, 0, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_1_0, 1, 0),
                                CreateCell(Resource.Id.POS_1_1, 1, 1),
                                CreateCell(Resource.Id.POS_1_2, 1, 2),
                                CreateCell(Resource.Id.POS_1_3, 1, 3),
                                CreateCell(Resource.Id.POS_1_4, 1, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_2_0, 2, 0),
                                CreateCell(Resource.Id.POS_2_1, 2, 1),
                                CreateCell(Resource.Id.POS_2_2, 2, 2),
                                CreateCell(Resource.Id.POS_2_3, 2, 3),
                                CreateCell(Resource.Id.POS_2_4, 2, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_3_0, 3, 0),
                                CreateCell(Resource.Id.POS_3_1, 3, 1),
                                CreateCell(Resource.Id.POS_3_2, 3, 2),
                                CreateCell(Resource.Id.POS_3_3, 3, 3),
                                CreateCell(Resource.Id.POS_3_4, 3, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_4_0, 4, 0),
                                CreateCell(Resource.Id.POS_4_1, 4, 1),
                                CreateCell(Resource.Id.POS_4_2, 4, 2),
                                CreateCell(Resource.Id.POS_4_3, 4, 3),
                                CreateCell(Resource.Id.POS_4_4, 4, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_5_0, 5, 0),
                                CreateCell(Resource.Id.POS_5_1, 5, 1),
                                CreateCell(Resource.Id.POS_5_2, 5, 2),
                                CreateCell(Resource.Id.POS_5_3, 5, 3),
                                CreateCell(Resource.Id.POS_5_4, 5, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_6_0, 6, 0),
                                CreateCell(Resource.Id.POS_6_1, 6, 1),
                                CreateCell(Resource.Id.POS_6_2, 6, 2),
                                CreateCell(Resource.Id.POS_6_3, 6, 3),
                                CreateCell(Resource.Id.POS_6_4, 6, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_7_0, 7, 0),
                                CreateCell(Resource.Id.POS_7_1, 7, 1),
                                CreateCell(Resource.Id.POS_7_2, 7, 2),
                                CreateCell(Resource.Id.POS_7_3, 7, 3),
                                CreateCell(Resource.Id.POS_7_4, 7, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_8_0, 8, 0),
                                CreateCell(Resource.Id.POS_8_1, 8, 1),
                                CreateCell(Resource.Id.POS_8_2, 8, 2),
                                CreateCell(Resource.Id.POS_8_3, 8, 3),
                                CreateCell(Resource.Id.POS_8_4, 8, 4)
                        },
                        {
                                CreateCell(Resource.Id.POS_9_0, 9, 0),
                                CreateCell(Resource.Id.POS_9_1, 9, 1),
                                CreateCell(Resource.Id.POS_9_2, 9, 2),
                                CreateCell(Resource.Id.POS_9_3, 9, 3),
                                CreateCell(Resource.Id.POS_9_4, 9, 4)
                        }
            };
        }

        /// <summary>
        /// Tags the view with its coordinates so the one shared click handler knows which table
        /// entry was tapped.
        /// </summary>
        private TextView CreateCell(int resId, int row, int col)
        {
            TextView tv = FindViewById<TextView>(resId);
            tv.Tag = new CellInfo() { Row = row, Col = col };
            tv.Click += HandleViewClick;
            return tv;
        }

        #endregion //CONTROL_INIT_METHODS

        #region INTERNAL_EVENT_HANDLERS

        /// <summary>
        /// Returns the first option label whose value equals the pending cell's value. First throws
        /// when nothing matches, for example a stored byte of 12, and that case yields an empty
        /// string.
        /// </summary>
        private string KeyForValue(int value)
        {
            string key = string.Empty;

            try
            {
                key = _options.First(e => e.Value == _reqInfo.Value).Key;
            }
            catch (Exception)
            {
                key = string.Empty;
            }

            return key;
        }

        private void HandleViewClick(object sender, EventArgs e)
        {
            TextView txtView = sender as TextView;

            // Taps are ignored while the control is disabled.
            if (txtView == null || !this.Enabled)
            {
                return;
            }

            // A tap within 400 ms of the last accepted one is dropped. With taps at 1000 ms and
            // 1300 ms, the second is ignored and mLastClickTime stays at 1000.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 400)
            {
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();

            CellInfo info = (CellInfo)txtView.Tag;
            bool isHighlighted = IsCellHighlighted(info.Row, info.Col);

            // Snapshot of the tapped cell. Its row and column decide where the picked value is
            // written later, even if the table is replaced in the meantime.
            _reqInfo = new CellInfo()
            {
                Row = info.Row,
                Col = info.Col,
                Value = _outputTable[info.Row, info.Col]
            };

            _isOpen = true;

            Intent newIntent = new Intent(this.Context, typeof(SpinnerActivity));
            newIntent.PutExtra(SpinnerActivity.LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL, _optionsJson);
            newIntent.PutExtra(SpinnerActivity.SELECTED_OPTION_EXTRA_INTENT_LABEL, KeyForValue(_reqInfo.Value));
            newIntent.PutExtra(SpinnerActivity.ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _itemChangedBroadcastId);
            newIntent.PutExtra(SpinnerActivity.CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL, _cancelBroadcastId);
            newIntent.PutExtra(SpinnerActivity.TITLE_EXTRA_INTENT_LABEL, Title);
            newIntent.PutExtra(SpinnerActivity.HELPER_TEXT_EXTRA_INTENT_LABEL, HelperText);
            // Started from the activity that AirWareActivityManager reports as current, not from
            // this view's context.
            AirWareActivityManager.CurrentActivity.StartActivity(newIntent);
        }

        #endregion

        #region INTERFACE_METHODS

        /// <summary>
        /// Clamps only the top, so 12 becomes 9. A negative position is kept as given, and then no
        /// cell is highlighted.
        /// </summary>
        public void SetSwitchAPosition(int pos, bool updateTable = true)
        {
            _switchACurrentPos = pos;
            if (_switchACurrentPos >= OutputTableControl.MAX_ROWS)
            {
                _switchACurrentPos = OutputTableControl.MAX_ROWS - 1;
            }

            if (updateTable)
            {
                UpdateOutputTable();
            }
        }

        /// <summary>
        /// Zero or a negative count becomes 1. There is no upper limit: a count of 15 shows all ten
        /// rows.
        /// </summary>
        public void SetSwitchANumPositions(int numPos, bool updateTable = true)
        {
            _switchANumPositions = numPos;
            if (_switchANumPositions < 1)
            {
                _switchANumPositions = 1;
            }

            if (updateTable)
            {
                UpdateOutputTable();
            }
        }
        /// <summary>
        /// Clamps only the top, so 7 becomes 4. A negative position matches no column.
        /// </summary>
        public void SetSwitchBPosition(int pos, bool updateTable = true)
        {
            _switchBCurrentPos = pos;
            if (_switchBCurrentPos >= OutputTableControl.MAX_COLS)
            {
                _switchBCurrentPos = OutputTableControl.MAX_COLS - 1;
            }

            if (updateTable)
            {
                UpdateOutputTable();
            }
        }

        /// <summary>
        /// Zero or a negative count becomes 1. There is no upper limit: a count of 8 enables all
        /// five columns.
        /// </summary>
        public void SetSwitchBNumPositions(int numPos, bool updateTable = true)
        {
            _switchBNumPositions = numPos;
            if (_switchBNumPositions < 1)
            {
                _switchBNumPositions = 1;
            }

            if (updateTable)
            {
                UpdateOutputTable();
            }
        }

        /// <summary>
        /// A null table is ignored and the previous one is kept. Clone copies the bytes, so later
        /// picker edits don't reach the caller's array, and the caller's later changes don't reach
        /// this copy.
        /// </summary>
        public void SetOutputTable(byte[,] table, bool updateTable = true)
        {
            if (table == null)
            {
                return;
            }

            _outputTable = (byte[,])table.Clone();

            if (updateTable)
            {
                UpdateOutputTable();
            }
        }

        /// <summary>
        /// Sets all four switch values and the table without drawing, then draws once. The grid
        /// therefore never shows a mix of old and new settings.
        /// </summary>
        public void UpdateOutputTableInfo(int switchACurrentPos, int switchANumPositions, int switchBCurrentPos, int switchBNumPositions, byte[,] table)
        {
            SetSwitchAPosition(switchACurrentPos, false);
            SetSwitchANumPositions(switchANumPositions, false);
            SetSwitchBPosition(switchBCurrentPos, false);
            SetSwitchBNumPositions(switchBNumPositions, false);
            SetOutputTable(table, false);

            UpdateOutputTable();
        }

        /// <summary>
        /// Rewrites text, background, text colour and visibility for all 50 cells. Every cell that
        /// isn't disabled reads _outputTable, so a table covering those cells has to be set first.
        /// </summary>
        private void UpdateOutputTable()
        {
            ShowHideExtraRows(_switchANumPositions);

            for (var rowIndex = 0; rowIndex < OutputTableControl.MAX_ROWS; rowIndex++)
            {
                for (var colIndex = 0; colIndex < OutputTableControl.MAX_COLS; colIndex++)
                {
                    var drawable = Resource.Color.Transparent;

                    Color textColor;
                    string text = string.Empty;
                    bool disabled = IsCellDisabled(rowIndex, colIndex);
                    bool highlighted = IsCellHighlighted(rowIndex, colIndex);
                    ViewStates viewState = ViewStates.Visible;

                    // Disabled cells are set to Gone, so their dash text and dash colour don't
                    // show.
                    if (disabled)
                    {
                        text = "--";
                        textColor = _dashColor;
                        drawable = Resource.Color.Transparent;
                        viewState = ViewStates.Gone;
                    }
                    else
                    {
                        text = string.Format("{0}", _outputTable[rowIndex, colIndex]);
                        textColor = _txtColor;
                        drawable = Resource.Drawable.border_box_grey_unfilled;
                    }

                    // The highlight overrides the background and text colour chosen above, even on
                    // a disabled cell; the cell's visibility doesn't change.
                    if (highlighted)
                    {
                        drawable = Resource.Color.PeacockBlue;
                        textColor = _whiteColor;
                    }

                    _outputTableViews[rowIndex, colIndex].Text = text;

                    _outputTableViews[rowIndex, colIndex].SetBackgroundResource(drawable);
                    _outputTableViews[rowIndex, colIndex].SetTextColor(textColor);
                    _outputTableViews[rowIndex, colIndex].Visibility = viewState;
                }
            }
        }

        /// <summary>
        /// Toggles only rows 5 to 9; rows 0 to 4 stay visible whatever the count. With numRows 7,
        /// rows 5 and 6 show and rows 7 to 9 are gone.
        /// </summary>
        private void ShowHideExtraRows(int numRows)
        {
            for (var index = OutputTableControl.MAX_COLS; index < OutputTableControl.MAX_ROWS; index++)
            {
                _tableRows[index].Visibility = (numRows > index) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// A cell is disabled when its column is at or past switch B's position count, or its row
        /// is at or past switch A's count, with each count taken as at least 1. With an A count of
        /// 3 and a B count of 2, cell (1,1) is enabled while (1,2) and (3,0) are disabled.
        /// </summary>
        private bool IsCellDisabled(int a, int b)
        {
            //Assumptions : no disabled row other than table extension line
            bool disabled = false;
            switch (_switchACurrentPos)
            {
                default:
                    if (b >= Math.Max(_switchBNumPositions, 1))
                    {
                        disabled = true;
                    }
                    else if (a >= Math.Max(_switchANumPositions, 1))
                    {
                        disabled = true;
                    }
                    break;
            }

            return disabled;
        }

        /// <summary>
        /// One cell matches when both current positions are in range; a negative position matches
        /// none.
        /// </summary>
        private bool IsCellHighlighted(int a, int b)
        {
            return (_switchACurrentPos == a) && (_switchBCurrentPos == b);
        }

        /// <summary>
        /// Called through the item-changed receiver. It first finishes the picker if it is still
        /// the current activity, then applies the value to the pending cell.
        /// </summary>
        public void SetSelectedItemAndClose(KeyValuePair<string, int> input)
        {
            _isOpen = false;

            AirWareActivity activity = AirWareActivityManager.CurrentActivity;
            if (activity.GetType() == typeof(SpinnerActivity))
            {
                activity.Finish();
            }

            UpdateRequestedItem(input.Value);
        }

        /// <summary>
        /// Writes only when the value differs from the stored byte; the grid is redrawn only in
        /// that case. With notify false, the table and grid still change, but no event fires and
        /// _reqInfo.Value keeps the old value. _reqInfo is cleared either way, so a second call
        /// without a new tap does nothing.
        /// </summary>
        public void UpdateRequestedItem(int newValue, bool notify=true)
        {
            if (_reqInfo != null)
            {
                if (newValue != _outputTable[_reqInfo.Row, _reqInfo.Col])
                {
                    // The byte cast keeps only the low eight bits, so 300 would be stored as 44.
                    // The picker's options only produce 0 to 9.
                    _outputTable[_reqInfo.Row, _reqInfo.Col] = (byte)newValue;

                    if (notify)
                    {
                        _reqInfo.Value = newValue;
                        CellUpdated?.Invoke(this, _reqInfo);
                    }

                    UpdateOutputTable();
                }

                _reqInfo = null;
            }
        }

        #endregion //INTERFACE_METHODS

        #endregion //PUBLIC_METHODS
    }
}
