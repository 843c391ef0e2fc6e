/*
 * Renders one forward-programming line as a list row and supplies those rows to an Android list.
 * FwdPgmLine keeps a STRU_LINE record and reads the line mode from bits 2 to 4 of modeUnits. It
 * uses that record both to decide whether the row can be selected and to fill a FwdPgmLineControl
 * layout with label, value text, icon and backgrounds. FwdPgmLineAdapter holds a fixed array of
 * lines plus a page id. For each position it reuses or inflates a row view and passes it, with
 * that page id, to the line's SetupView, where the selectability rules compare it against the
 * line's variableID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Shared;
using Debug = System.Diagnostics.Debug;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.FwdPgm
{
    public class FwdPgmLine
    {
        /// <summary>
        /// Starts as an unoccupied, all-zero line, so SetupView collapses the row until real
        /// details are assigned.
        /// </summary>
        private STRU_LINE _lineDetails = new STRU_LINE
        {
            occupied = 0,
            modeSigned = 0,
            modeScroll = 0,
            modeOnExit = 0,
            modeUnits = 0,
            promptID = 0,
            variableID = 0,
            minValue = 0,
            maxValue = 0,
            defaultValue = 0,
            currentValue = 0
        };

        public STRU_LINE LineDetails
        {
            get => _lineDetails;

            // Builds a fresh STRU_LINE from the eleven fields of the given value rather than
            // storing the value itself.
            set => _lineDetails = new STRU_LINE()
            {
                occupied = value.occupied,
                modeSigned = value.modeSigned,
                modeScroll = value.modeScroll,
                modeOnExit = value.modeOnExit,
                modeUnits = value.modeUnits,
                promptID = value.promptID,
                variableID = value.variableID,
                minValue = value.minValue,
                maxValue = value.maxValue,
                defaultValue = value.defaultValue,
                currentValue = value.currentValue
            };
        }

        /// <summary>
        /// True only for pickAList lines whose range holds exactly two entries, e.g. minValue 3 and
        /// maxValue 4; SetupView then leaves out the drop-up arrow.
        /// </summary>
        public bool IsTwoElementList()
        {
            var returnValue = false;
            // Masking with 28 keeps only bits 2, 3 and 4 of modeUnits, which carry the line mode
            // compared below.
            if ((FwdPgmRx.Mode)(byte)(_lineDetails.modeUnits & 28) == FwdPgmRx.Mode.pickAList)
            {
                returnValue = _lineDetails.maxValue == (_lineDetails.minValue + 1);
            }

            return returnValue;
        }

        public bool IsSelectable(ushort pageId)
        {
            // Lines default to selectable; slider and unlisted modes stay so, while the cases
            // below and the two verify-page prompt ids can turn it off.
            var isSelectable = true;
            switch ((FwdPgmRx.Mode)(byte)(_lineDetails.modeUnits & 28))
            {
                case FwdPgmRx.Mode.alphaNumeric:
                case FwdPgmRx.Mode.khzDecimal:
                case FwdPgmRx.Mode.secDecimal:
                case FwdPgmRx.Mode.pickAList:
                    // A range of a single value, e.g. min 5 and max 5, leaves nothing to choose.
                    if (_lineDetails.minValue == _lineDetails.maxValue)
                    {
                        isSelectable = false;
                    }
                    break;
                case FwdPgmRx.Mode.verify:
                    // A verify line is selectable when its variableID differs from pageId, or when
                    // bit 0 of defaultValue is set.
                    var isSlave = (_lineDetails.variableID != pageId);
                    isSelectable = (isSlave || ((_lineDetails.defaultValue & 1) == 1));
                    break;
            }
            // These prompts are label-only rows and are never selectable, whatever the mode.
            if (_lineDetails.promptID == FwdPgmRx.VerifyPageModeFlightName ||
                _lineDetails.promptID == FwdPgmRx.VerifyPageModeName)
                isSelectable = false;

            return isSelectable;
        }

        /// <summary>
        /// Matches the fixed ranges 0 to 100, 125 or 150 and the symmetric ranges -100 to 100, -125
        /// to 125 and -150 to 150; SetupView appends a percent sign for these, e.g. range 0 to 125
        /// shows 80 as 80%.
        /// </summary>
        public bool IsPerentField(int minValue, int maxValue)
        {
            switch (minValue)
            {
                case 0:
                    switch (maxValue)
                    {
                        case 100:
                        case 125:
                        case 150:
                            return true;
                    }
                    break;
                case -100:
                    if (maxValue == 100)
                    {
                        return true;
                    }
                    break;
                    case -125:
                    if (maxValue == 125)
                    {
                        return true;
                    }
                    break;
                case -150:
                    if (maxValue == 150)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Fills a new or recycled row view from the line details; properties are set on every call
        /// because a recycled view still carries the previous row's state.
        /// </summary>
        public void SetupView(View view, ushort pageId)
        {
            try
            {
                var mainLayout = view.FindViewById<LinearLayout>(Resource.Id.MainLayout);
                var numericLayout = view.FindViewById<LinearLayout>(Resource.Id.NumericLayout);
                var selectableLayout = view.FindViewById<RelativeLayout>(Resource.Id.SelectableLayout);
                var lineLabel = view.FindViewById<TextView>(Resource.Id.LineLabel);
                var lineValue = view.FindViewById<TextView>(Resource.Id.LineValue);
                var menuDrawable = view.FindViewById<ImageView>(Resource.Id.MenuDrawable);
                var lineLayout = view.FindViewById<LinearLayout>(Resource.Id.LineLayout);

                var menuDrawableId = Resource.Drawable.icon_blank;

                // Rows whose occupied flag is not 1 collapse completely.
                mainLayout.Visibility = (_lineDetails.occupied == 1) ? ViewStates.Visible : ViewStates.Gone;
                // Reset explicitly because the verify-page prompts and the verify mode below hide
                // this layout, and the view may be reused for another line.
                lineLayout.Visibility = ViewStates.Visible;

                // VerifyPageModeFlightName/VerifyPageModeName is a special case where we need to see the Index value
                // to get the Mode name.
                if (_lineDetails.promptID == FwdPgmRx.VerifyPageModeFlightName)
                {
                    // The low byte of currentValue is a zero-based flight mode index; the fallback
                    // label shows it one-based, e.g. index 0 becomes the resource text followed by
                    // 1.
                    var index = (byte)_lineDetails.currentValue;
                    var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                    var availableFlightModes = SwitchSelectorData.GetTotalAvailableFlightModes();

                    // The model's display name is used only when more than one flight mode is
                    // available and a name exists for this index.
                    if (availableFlightModes.Count > 1 && 
                        selectedModel.FlightModeDisplayName.ContainsKey(index))
                        lineLabel.Text = selectedModel.FlightModeDisplayName[index];
                    else
                    {
                        var txt = view.Resources.GetString(Resource.String.AirWare_31925_95584);
                        lineLabel.Text = $"{txt} {index+1}";
                    }
                    lineLayout.Visibility = ViewStates.Gone;
                }
                else if (_lineDetails.promptID == FwdPgmRx.VerifyPageModeName)
                {
                    var index = (byte)_lineDetails.currentValue;
                    var txt = view.Resources.GetString(Resource.String.AirWare_31925_95584);
                    lineLabel.Text = $"{txt} {index+1}";
                    lineLayout.Visibility = ViewStates.Gone;
                }
                else
                    lineLabel.Text = FwdMsg.Message(view.Resources, _lineDetails.promptID);

                // Theme 0 uses the grey background, any other theme the dark one.
                var numericValueBg = 
                    ((int) Globals.Theme == 0) ? 
                    Resource.Color.BackgroundGrey :
                    Resource.Color.themeDark;
                
                var lineType = (byte)(_lineDetails.modeUnits & 28);
                var postFix = (IsPerentField(_lineDetails.minValue, _lineDetails.maxValue)) ? "%" : "";
                switch ((FwdPgmRx.Mode)lineType)
                {
                    case FwdPgmRx.Mode.slider:  // e.g. See 'P1 Level' on the Sim P2 Advanced screen.
                        lineValue.Text = $"{_lineDetails.currentValue}{postFix}";
                        numericLayout.SetBackgroundResource(numericValueBg);
                        break;
                    case FwdPgmRx.Mode.khzDecimal:
                        // The splitter takes the raw value and a digit count; its Decimal is shown
                        // with one decimal place here and with two for secDecimal.
                        var numDecimal = new FwdPgmNumSplitter(_lineDetails.currentValue, 1);
                        lineValue.Text = $"{numDecimal.Decimal:F1}{postFix}";
                        numericLayout.SetBackgroundResource(numericValueBg);
                        break;
                    case FwdPgmRx.Mode.secDecimal:
                        var numDecimal2 = new FwdPgmNumSplitter(_lineDetails.currentValue, 2);
                        lineValue.Text = $"{numDecimal2.Decimal:F2}{postFix}";
                        numericLayout.SetBackgroundResource(numericValueBg);
                        break;
                    case FwdPgmRx.Mode.pickAList:
                        // currentValue is an offset from minValue, so the message id is their sum,
                        // e.g. minValue 10 and currentValue 2 show message 12.
                        lineValue.Text = FwdMsgPD.Message(view.Resources, _lineDetails.currentValue + _lineDetails.minValue);
                        // The drop-up arrow needs a selectable line with more than two entries;
                        // two-entry lists keep the blank icon.
                        if (IsSelectable(pageId) && !IsTwoElementList())
                        {
                            menuDrawableId = Resource.Drawable.material_icons_blackarrow_drop_up;
                        }
                        numericLayout.SetBackgroundResource(numericValueBg);
                        break;
                    case FwdPgmRx.Mode.verify:
                        lineLayout.Visibility = ViewStates.Gone;
                        // Same rule as the verify case in IsSelectable; lines pointing at another
                        // page get a chevron, and selectable ones a grey border.
                        var isSlave = (_lineDetails.variableID != pageId);
                        var isSelectable = (isSlave || ((_lineDetails.defaultValue & 1) == 1));
                        menuDrawableId = (isSlave) ? Resource.Drawable.icon_chevron : Resource.Drawable.Transparent;
                        numericLayout.SetBackgroundResource((isSelectable) ? Resource.Drawable.border_box_grey_unfilled : numericValueBg);
                        break;
                    default:
                        // Unknown modes are only logged; the row keeps the blank icon and whatever
                        // value text and numeric background the view already had.
                        SollazaLogger.WriteLine($"Unknown Line Type: {lineType}");
                        break;
                }

                var defaultStyle = new TypedValue();
                // Resolves the theme's selectableItemBackground so selectable rows get the
                // platform's touch feedback.
                view.Context.Theme.ResolveAttribute(Resource.Attribute.selectableItemBackground, defaultStyle, true);
                var lineLableId = (IsSelectable(pageId) ? defaultStyle.ResourceId : numericValueBg);
                // Zero clears the line background for rows that cannot be selected.
                var lineLayoutId = (IsSelectable(pageId) ? Resource.Drawable.border_box_orange_unfilled : 0);

                menuDrawable.SetImageResource(menuDrawableId);
                selectableLayout.SetBackgroundResource(lineLableId);
                lineLayout.SetBackgroundResource(lineLayoutId);
            }
            catch (System.Exception e)
            {
                // Any failure while binding is swallowed; Debug.Assert only acts in debug builds,
                // so otherwise the row is left partly filled.
                Debug.Assert(false);
            }
        }
    }

    /// <summary>
    /// Serves lines copied once into an array to a list view, binding each row with the page id
    /// given to the constructor.
    /// </summary>
    public class FwdPgmLineAdapter : BaseAdapter<FwdPgmLine>, FwdPgmDataProvider<FwdPgmLine>
    {
        private Activity _context;
        private FwdPgmLine[] _items;
        private ushort _pageId;

        public FwdPgmLineAdapter(Activity context, IEnumerable<FwdPgmLine> items, ushort pageId) : base()
        {
            _context = context;
            // ToArray copies the sequence once, so later changes to the source collection do not
            // reach the list.
            _items = items.ToArray();
            _pageId = pageId;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public FwdPgmLine GetItemAt(int index)
        {
            return _items[index];
        }

        public override int Count
        {
            get { return _items.Length; }
        }

        public override FwdPgmLine this[int index]
        {
            get { return _items[index];}
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];

            var view = convertView;
            if (view == null)
            {
                // A view is inflated only when the list has none to recycle; with a null parent
                // the layout's root layout parameters are not applied.
                view = _context.LayoutInflater.Inflate(Resource.Layout.FwdPgmLineControl, null);
            }

            item.SetupView(view, _pageId);

            return view;
        }
    }
}
