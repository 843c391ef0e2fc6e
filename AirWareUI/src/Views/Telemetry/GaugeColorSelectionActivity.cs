/*
 * Landscape activity that edits the color list, up to three entries, of one gauge cell picked by
 * panel, row and column indices passed in the Intent. OnCreate checks those indices, inflates the
 * layout, then finds the views, sizes the picker, wires handlers and loads colors, in that order.
 * Three item views act as the slots: _itemsShown counts the visible ones, _selectedItemIndex
 * tracks the one the HSL picker edits, and SaveColors writes the visible colors back to the cell's
 * model.
 */
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry.Configuration;
using Shared;
using Shared.ViewModels;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class GaugeColorSelectionActivity : AirWareActivity
    {
        private HslColorPicker _colorPicker;
        private LinearLayout _listLayout;
        private RelativeLayout _addBtnLayout;
        private ImageView _addButton;
        private ColorSelectionItem[] _colorItems;
        private int _selectedItemIndex;
        /// <summary>
        /// Number of visible slots, from 0 to the slot count; the visible slots are always the
        /// first ones.
        /// </summary>
        private int _itemsShown;

        public const string INTENT_PANEL_INDEX = "PanelIndex";
        public const string INTENT_ROW_INDEX = "RowIndex";
        public const string INTENT_COL_INDEX = "ColumnIndex";

        SensorGaugeModel _gaugeModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // do not go further if Splash didn't start
            if (!Globals.IsSplashStarted)
                return;

            // A missing extra reads as -1, which the check below rejects.
            int panelIndex = Intent.GetIntExtra(INTENT_PANEL_INDEX, -1);
            int rowIndex = Intent.GetIntExtra(INTENT_ROW_INDEX, -1);
            int colIndex = Intent.GetIntExtra(INTENT_COL_INDEX, -1);

            if (panelIndex == -1 || rowIndex == -1 || colIndex == -1)
            {
                SollazaLogger.WriteLine($"Gauge configuration - invalid intent value {panelIndex} {rowIndex} {colIndex}");
                Finish();
                return;
            }

            var panel = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.GaugePanel;
            // Only the panel index is range-checked here; row and column are used directly.
            if (panelIndex >= panel.Panels.Count)
            {
                SollazaLogger.WriteLine($"Gauge configuration - Panel index ({panelIndex}) greater than panel count ({panel.Panels.Count})");
                Finish();
                return;
            }

            // The cell map is indexed column first, then row.
            _gaugeModel = panel.Panels[panelIndex].CellMap[colIndex, rowIndex];

            SetContentView(Resource.Layout.GaugeColorSelectionActivity);

            // The views must be found before sizing, handlers and colors, because all three use
            // them.
            FindControls();
            SetPickerDimensions();
            SetHandlers();

            SetColors();
        }

        private void FindControls()
        {
            _colorPicker = FindViewById<HslColorPicker>(Resource.Id.colorPicker);
            _listLayout = FindViewById<LinearLayout>(Resource.Id.colorListLayout);
            _addButton = FindViewById<ImageView>(Resource.Id.addButton);
            _addBtnLayout = FindViewById<RelativeLayout>(Resource.Id.addItemLayout);

            var addID = Globals.Theme == AppTheme.Light ? Resource.Drawable.add : Resource.Drawable.add_dark;
            _addButton.SetImageResource(addID);

            _colorItems = new[]
            {
                FindViewById<ColorSelectionItem>( Resource.Id.colorItem1),
                FindViewById<ColorSelectionItem>(Resource.Id.colorItem2),
                FindViewById<ColorSelectionItem>(Resource.Id.colorItem3),
            };
        }

        private void SetHandlers()
        {
            for (int i = 0; i < _colorItems.Length; i++)
            {
                _colorItems[i].Index = i;

                _colorItems[i].Tap += (s, e) => { SelectItem(s as ColorSelectionItem); };
                // Deleting hides the slot and frees a place, so the add button is shown again.
                // Selection moves to the previous slot, which becomes deletable unless it is the
                // first, so only the last visible slot can ever be deleted.
                _colorItems[i].DeleteTap += (s, e) =>
                {
                    var item = s as ColorSelectionItem;
                    var index = item.Index;

                    _itemsShown--;
                    item.Visibility = ViewStates.Gone;
                    _addBtnLayout.Visibility = ViewStates.Visible;

                    if (item.IsSelected)
                    {
                        _colorItems[index - 1].IsSelected = true;
                        item.IsSelected = false;
                        _selectedItemIndex = index - 1;
                    }

                    if (index > 1)
                    {
                        _colorItems[index - 1].IsDeletable = true;
                    }

                    SaveColors();
                };
            }

            // Adding shows the next hidden slot in the picker's current color, makes it the only
            // deletable slot and selects it. Once all slots are visible, the add button is hidden.
            _addButton.Click += (s, e) =>
            {
                _colorItems[_itemsShown - 1].IsDeletable = false;
                _colorItems[_itemsShown].Visibility = ViewStates.Visible;
                _colorItems[_itemsShown].IsDeletable = true;
                _colorItems[_itemsShown].Color = _colorPicker.Color;
                _itemsShown++;
                if (_itemsShown == _colorItems.Length)
                {
                    _addBtnLayout.Visibility = ViewStates.Gone;
                }
                SelectItem(_colorItems[_itemsShown - 1]);
                SaveColors();
            };

            // Color changes are applied to the selected slot live, but they are saved only when
            // the picker reports it is done.
            _colorPicker.ColorChanged += (s, e) =>
            {
                if (_selectedItemIndex >= 0 && _selectedItemIndex < _colorItems.Length)
                {
                    _colorItems[_selectedItemIndex].Color = _colorPicker.Color;
                }
            };

            _colorPicker.ColorChangeDone += (s, e) =>
            {
                SaveColors();
                // After a pick is done, the model is written out to file. Adding and deleting only
                // update the in-memory cell.
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            };
        }

        /// <summary>
        /// Shows one slot per stored color. With 2 stored colors, slots 0 and 1 are visible, slot 1
        /// is deletable (1 + 1 == 2 and 1 != 0), slot 2 is hidden and the add button stays visible.
        /// </summary>
        private void SetColors()
        {
            _itemsShown = 0;
            for (int i = 0; i < _colorItems.Length; i++)
            {
                if (i< _gaugeModel.Colors.Length)
                {
                    _colorItems[i].Color = new Color(_gaugeModel.Colors[i]);
                    _colorItems[i].IsDeletable = i + 1== _gaugeModel.Colors.Length && i != 0;
                    _colorItems[i].Visibility = ViewStates.Visible;
                    _itemsShown++;
                }
                else
                {
                    _colorItems[i].Visibility = ViewStates.Gone;
                }
            }

            if (_itemsShown == _colorItems.Length)
            {
                _addBtnLayout.Visibility = ViewStates.Gone;
            }

            // The first slot always starts selected, and its color is loaded into the picker.
            _selectedItemIndex = 0;
            _colorItems[_selectedItemIndex].IsSelected = true;
            _colorPicker.SetColor(_colorItems[_selectedItemIndex].Color);
        }

        /// <summary>
        /// Stores the visible slots in order as ARGB integers, so the model's color count matches
        /// _itemsShown.
        /// </summary>
        private void SaveColors()
        {
            var list = new List<int>();
            for (int i = 0; i < _colorItems.Length; i++)
            {
                if (_colorItems[i].Visibility == ViewStates.Visible)
                {
                    int color = _colorItems[i].Color.ToArgb();
                    list.Add(color);
                }
            }
            _gaugeModel.Colors = list.ToArray();
        }

        private void SelectItem(ColorSelectionItem which)
        {
            _colorItems[_selectedItemIndex].IsSelected = false;
            which.IsSelected = true;
            _selectedItemIndex = which.Index;

            _colorPicker.SetColor(which.Color);
        }

        /// <summary>
        /// Makes the picker a square whose side is the screen height minus the spinner height. The
        /// list takes the remaining width minus padding: for a 2340×1080 screen with a 120 spinner
        /// and 16 padding, that is a 960 square and a 1364 wide list.
        /// </summary>
        private void SetPickerDimensions()
        {
            var metrics = Resources.DisplayMetrics;
            var height = metrics.HeightPixels;
            var width = metrics.WidthPixels;
            var spinnerHeight = (int)Resources.GetDimension(Resource.Dimension.AirWareSpinnerHeight);
            var padding = (int)Resources.GetDimension(Resource.Dimension.padding);

            var pickerDim = height - spinnerHeight;
            var pickerLayout = _colorPicker.LayoutParameters;
            pickerLayout.Height = pickerDim;
            pickerLayout.Width = pickerDim;
            _colorPicker.LayoutParameters = pickerLayout;

            var layout = _listLayout.LayoutParameters;
            layout.Width = width - pickerDim - padding;
            _listLayout.LayoutParameters = layout;
        }
    }
}
