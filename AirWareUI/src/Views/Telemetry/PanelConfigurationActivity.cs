/*
 * Lets the user edit one panel of the selected model's telemetry configuration: either a gauge
 * panel or a dashboard panel, picked by intent extras. The user sets the panel's name, a grid
 * layout of up to 2 rows by 3 columns, and what each cell shows. OnCreate checks the extras and
 * binds the panel, FindControls wires the views, SetValues loads the name and layout, and
 * UpdatePreview fills each visible preview cell with an add button or a configured item view.
 * Tapping a cell reaches DoEditAction, which opens GaugeConfigurationActivity for gauges or a
 * sensor list dialog for dashboard panels. The model file is written on destroy, and dashboard
 * cell edits are also written as soon as they are made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using static Android.Widget.TextView;
using static AirWare.UI.Util.Utils;
using static Shared.StorageModels.Telemetry.TelemetrySensor;
using static Shared.StorageModels.Telemetry.Configuration.GaugeInputType;
using Model = ModelLib.GenericModel.Model;

namespace AirWare.UI.Views.Telemetry
{
	[Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
	public class PanelConfigurationActivity : AirWareActivity
	{
		#region ~~~ Fields and Constants ~~~

		// Inputs
		public const string INTENT_PANEL_INDEX       = "PanelIndex";
		/// <summary>
		/// The caller passes both extras. A missing index reads as -1 and closes the screen. A
		/// missing gauge flag defaults to true, so the screen is treated as a gauge panel.
		/// </summary>
		public const string INTENT_IS_GAUGE_PANEL    = "IsGaugePanel";

		// UI Elements
		private EditTextWithIcon           _nameTextBox;
		/// <summary>
		/// There are six layout choices, ordered so that their index equals (rows-1)*3 + (cols-1),
		/// which is the mapping DimensionToIndex relies on.
		/// </summary>
		private LayoutItem[]               _layoutItems;
		/// <summary>
		/// The preview grid is indexed [row, col], while both panels' CellMap is indexed [col,
		/// row]. Every lookup below swaps the order to match.
		/// </summary>
		private RelativeLayout[,]          _contentCells;
		/// <summary>
		/// This holds the container of the second preview row, which is hidden as a whole when the
		/// panel has only one row.
		/// </summary>
		private LinearLayout               _contentSecondRow;
		/// <summary>
		/// Holds the (row, col) of the gauge cell handed to GaugeConfigurationActivity. OnResume
		/// uses it to refresh that cell's label and then clears it.
		/// </summary>
		private Tuple<int,int>             _editedCell;

		// Local instance data
		private TelemetryPanel<SensorGaugeModel>         _gaugePanel;
		/// <summary>
		/// Only one of _gaugePanel and _telemPanel is set, depending on _isGaugePanel; OnCreate
		/// nulls the other one.
		/// </summary>
		private TelemetryPanel<SensorConfigurationModel> _telemPanel;
		private Color                                    _inactiveBorderColor;
		private Color                                    _activeBorderColor;
		private int                                      _panelNumber;
		private bool                                     _isGaugePanel;
		private int                                      _activeLayoutIndex;
		/// <summary>
		/// These hold the fixed size of the preview grid (2 x 3), taken from _contentCells.
		/// </summary>
		private int                                      _numPreviewRows;
		private int                                      _numPreviewCols;
		/// <summary>
		/// These hold the current panel dimensions. They start from the stored panel and change
		/// when a layout icon is clicked.
		/// </summary>
		private int                                      _numPanelRows;
		private int                                      _numPanelCols;
		/// <summary>
		/// This is the prefix for default gauge names. It is set only for gauge panels.
		/// </summary>
		private string                                   _itemBaseName;
		private Model                                    _selectedModel;
		private TelemetryConfiguration                   _telemConfig;
		/// <summary>
		/// This is the sensor list offered in the dashboard cell picker. It is filled only for
		/// dashboard panels.
		/// </summary>
		private List<SensorConfigurationModel>           _availableSensor;

		#endregion

		#region <<< Life Cycle Callbacks >>>

		protected override void OnCreate( Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );
			// If the splash has not started, the activity stays without a panel or a layout.
			if ( !Globals.IsSplashStarted ) return;
			_selectedModel = Globals.GlobalModelCache.getSelectedModel();

			// Check our inputs...
			_isGaugePanel = Intent.GetBooleanExtra( INTENT_IS_GAUGE_PANEL, true );
			_panelNumber = Intent.GetIntExtra( INTENT_PANEL_INDEX, -1 );
			// A value of -1 means the extra was absent. The bounds checks below catch an index
			// past the end of the chosen panel list.
			if ( _panelNumber == -1 )
			{
				SollazaLogger.WriteLine( $"Panel configuration - invalid intent value {_panelNumber} {_isGaugePanel}" );
				Finish();
				return;
			}

			_telemConfig = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;

			if ( _isGaugePanel )
			{
				if ( _panelNumber >= _telemConfig.GaugePanel.Panels.Count )
				{
					SollazaLogger.WriteLine( $"Panel configuration - Panel index ({_panelNumber}) greater than panel count ({_telemConfig.GaugePanel.Panels.Count})" );
					Finish();
					return;
				}
				_gaugePanel = _telemConfig.GaugePanel.Panels[_panelNumber];
				_telemPanel = null;
				_numPanelCols = _gaugePanel.ColumnCount;
				_numPanelRows = _gaugePanel.RowCount;
				_itemBaseName = Resources.GetString( Resource.String.Gauge ) + " ";
			}
			else
			{
				if ( _panelNumber >= _telemConfig.TelemetryDashboard.Panels.Count )
				{
					SollazaLogger.WriteLine( $"Panel configuration - Panel index ({_panelNumber}) greater than panel count ({_telemConfig.TelemetryDashboard.Panels.Count})" );
					Finish();
					return;
				}
				_gaugePanel = null;
				_telemPanel = _telemConfig.TelemetryDashboard.Panels[_panelNumber];
				_numPanelCols = _telemPanel.ColumnCount;
				_numPanelRows = _telemPanel.RowCount;
				_availableSensor = TelemetryUtils.PrepareSensorList(true);
			}

			// Do our initialization...
			_inactiveBorderColor = Utils.GetColor( this, Resource.Color.BackgroundGrey );
			_activeBorderColor   = Utils.GetColor( this, Resource.Color.SelectionOrange );
			// FindControls must run before SetValues, because SetValues writes into _nameTextBox
			// and _layoutItems. Setting the name text there also fires the TextChanged handlers
			// wired in FindControls, which write the same name back to the panel.
			SetContentView( Resource.Layout.PanelConfigurationActivity );
			FindControls();
			SetValues();
			_editedCell = null;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The selected model is written to its file on destroy. This is how gauge edits made
			// on this screen are persisted.
			if ( !Globals.IsSplashStarted ) return;
			if ( Globals.GlobalModelCache != null )
			{
				Utils.HandleUpdateModelFile( this, Globals.GlobalModelCache.getSelectedModel() );
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Returning from GaugeConfigurationActivity refreshes only the edited cell's label
			// from the panel record. Child 0 is the name TextView that InsertConfiguredItemView
			// adds first.
			if ( _editedCell != null && _isGaugePanel )
			{
				var row = _editedCell.Item1;
				var col = _editedCell.Item2;
				var textView = (TextView)((ViewGroup)_contentCells[row,col]).GetChildAt(0);
				if ( textView != null )
				{
					textView.Text = _gaugePanel.CellMap[col, row].Name;
				}
				_editedCell = null;
			}
		}

		#endregion

		#region <<< UI Event Handlers >>>

		private void FindControls()
		{
			// Grab pointers to common controls
			var secondRow = FindViewById<LinearLayout>(Resource.Id.secondRowLayout);
			_nameTextBox  = FindViewById<EditTextWithIcon>( Resource.Id.panelNameEdit );

			if ( _isGaugePanel )
			{
				// For gauge panels, the second layout row is shown only when the feature flag
				// allows it. Dashboard panels leave its visibility as the layout defines it.
				secondRow.Visibility = Globals.Features.GaugeLayoutSecondRowSupported 
					? ViewStates.Visible 
					: ViewStates.Gone;
				// Each keystroke copies the edited name into the bound panel record straight away.
				_nameTextBox.TextChanged += ( s, e ) => { _gaugePanel.Name = _nameTextBox.EditText.Text; };
			}
			else
			{
				_nameTextBox.TextChanged += ( s, e ) => { _telemPanel.Name = _nameTextBox.EditText.Text; };
			}

			// LayoutItem is an internal class I just made to simplify the declaration below so
			// we can roll through the options easily while maintaining their state...
			_layoutItems = new[]
			{
				new LayoutItem( this, Resource.Id.layout_1x1_image, Resource.Drawable.panel_layout_1x1, Resource.Drawable.panel_layout_1x1_selected, 1, 1 ),
				new LayoutItem( this, Resource.Id.layout_1x2_image, Resource.Drawable.panel_layout_1x2, Resource.Drawable.panel_layout_1x2_selected, 1, 2 ),
				new LayoutItem( this, Resource.Id.layout_1x3_image, Resource.Drawable.panel_layout_1x3, Resource.Drawable.panel_layout_1x3_selected, 1, 3 ),
				new LayoutItem( this, Resource.Id.layout_2x1_image, Resource.Drawable.panel_layout_2x1, Resource.Drawable.panel_layout_2x1_selected, 2, 1 ),
				new LayoutItem( this, Resource.Id.layout_2x2_image, Resource.Drawable.panel_layout_2x2, Resource.Drawable.panel_layout_2x2_selected, 2, 2 ),
				new LayoutItem( this, Resource.Id.layout_2x3_image, Resource.Drawable.panel_layout_2x3, Resource.Drawable.panel_layout_2x3_selected, 2, 3 ),
			};

			// There are some constants in here, but if you want to change row/column counts, you'll need to add/update
			// the cell mapping as well...
			_contentCells = new[,]
			{
				{
					FindViewById<RelativeLayout>( Resource.Id.previewRow1Col1 ),
					FindViewById<RelativeLayout>( Resource.Id.previewRow1Col2 ),
					FindViewById<RelativeLayout>( Resource.Id.previewRow1Col3 ),
				},
				{
					FindViewById<RelativeLayout>( Resource.Id.previewRow2Col1 ),
					FindViewById<RelativeLayout>( Resource.Id.previewRow2Col2 ),
					FindViewById<RelativeLayout>( Resource.Id.previewRow2Col3 ),
				},
			};
			// GetLength(0) gives rows and GetLength(1) gives columns, so these are 2 and 3 for the
			// grid above.
			_numPreviewRows   = _contentCells.GetLength(0);
			_numPreviewCols   = _contentCells.GetLength(1);
			_contentSecondRow = FindViewById<LinearLayout>( Resource.Id.previewRow2 );

			// Attach our event handlers...
			foreach ( var item in _layoutItems )
			{
				// Each handler passes the clicked icon, and LayoutClicked finds its LayoutItem by
				// view id.
				item.Icon.Click += ( s, e ) => LayoutClicked( s as ImageView );
			}
		}

		private void SetValues()
		{
			if ( _isGaugePanel )
			{
				_nameTextBox.EditText.Text = _gaugePanel.Name;
				// This maps the stored dimensions to a layout index; for example, 2 rows by 3
				// columns gives 2 + 3 = 5, the 2x3 item.
				_activeLayoutIndex         = DimensionToIndex( _gaugePanel.RowCount, _gaugePanel.ColumnCount );
			}
			else
			{
				_nameTextBox.EditText.Text = _telemPanel.Name;
				_activeLayoutIndex         = DimensionToIndex( _telemPanel.RowCount, _telemPanel.ColumnCount );
			}

			// Exactly one icon shows its selected drawable, namely the one matching the stored
			// layout.
			for ( var i = 0; i < _layoutItems.Length; i++ )
			{
				if ( i == _activeLayoutIndex )
				{
					_layoutItems[i].Select();
				}
				else
				{
					_layoutItems[i].Deselect();
				}
			}

			UpdatePreview();
		}

		private void LayoutClicked( ImageView which )
		{
			// FindLayoutItemIndex returns -1 when the clicked view's id matches no layout item.
			var index = FindLayoutItemIndex( which );

			// It is possible not to find the index due to navigation on the screen around the time of async callback
			if ( index != -1 )
			{
				// Handle the previously active option
				_layoutItems[_activeLayoutIndex].Deselect();

				// Update our state
				_layoutItems[index].Select();
				// The old index is deselected above before it is overwritten here. Otherwise two
				// icons would show as selected.
				_activeLayoutIndex = index;
				_numPanelRows      = _layoutItems[_activeLayoutIndex].Rows;
				_numPanelCols      = _layoutItems[_activeLayoutIndex].Columns;

				// Clear cells
				foreach ( var cell in _contentCells )
				{
					// Every preview cell is emptied, including ones that are about to be hidden,
					// so UpdatePreview rebuilds from an empty grid.
					cell.RemoveAllViews();
				}

				// Update data record
				if ( _isGaugePanel )
				{
					_gaugePanel.RowCount    = _numPanelRows;
					_gaugePanel.ColumnCount = _numPanelCols;
					// The new dimensions are stored on the record before Resize is called, and
					// UpdatePreview then reads CellMap at the new size.
					_gaugePanel.Resize();
				}
				else
				{
					_telemPanel.RowCount    = _numPanelRows;
					_telemPanel.ColumnCount = _numPanelCols;
					_telemPanel.Resize();
				}

				UpdatePreview();
			}
		}

		#endregion

		#region <<< Internals >>>

		private void UpdatePreview()
		{
			// Walks the whole 2 x 3 preview. Cells inside the panel's rows and columns are shown
			// and filled, and the rest are hidden.
			for ( var row = 0; row < _numPreviewRows; row++ )
			{
				if ( row == 1 )
				{
					// The second row's container is toggled once, when row 1 is reached. For
					// example, a 1x3 panel hides it, and a 2x1 panel shows it.
					_contentSecondRow.Visibility = row < _numPanelRows ? ViewStates.Visible : ViewStates.Gone;
				}

				for ( var col = 0; col < _numPreviewCols; col++ )
				{
					if ( col < _numPanelCols && row < _numPanelRows )
					{
						_contentCells[row, col].Visibility = ViewStates.Visible;

						if ( _isGaugePanel )
						{
							// An empty cell slot gets an add button; a filled slot gets its name
							// and an options icon.
							if ( _gaugePanel.CellMap[col, row] == null )
							{
								InsertAddItemView( row, col );
							}
							else
							{
								InsertConfiguredItemView( row, col );
							}
						}
						else
						{
							if ( _telemPanel.CellMap[col, row] == null )
							{
								InsertAddItemView( row, col );
							}
							else
							{
								InsertConfiguredItemView( row, col );
							}
						}
					}
					else
					{
						_contentCells[row, col].Visibility = ViewStates.Gone;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the cell's content with a centred add icon, sized to the large icon dimension
		/// on both axes.
		/// </summary>
		private void InsertAddItemView( int row, int col )
		{
			var addBtn = new ImageView( this );
			addBtn.SetImageResource( Resource.Drawable.add );

			var layoutParams = new RelativeLayout.LayoutParams( ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent );
			layoutParams.AddRule( LayoutRules.CenterInParent );
			layoutParams.Width  = (int)Resources.GetDimension( Resource.Dimension.IconHeightLarge );
			layoutParams.Height = (int)Resources.GetDimension( Resource.Dimension.IconHeightLarge );

			_contentCells[row, col].RemoveAllViews();
			// Removing the handler before adding it keeps exactly one OnAddClick subscription,
			// even when a cell is reset to the add state more than once.
			_contentCells[row, col].Click -= OnAddClick;
			_contentCells[row, col].Click += OnAddClick;
			_contentCells[row, col].AddView( addBtn, layoutParams );
			_contentCells[row, col].SetBackgroundResource( Resource.Drawable.border_box_black_grey_fill );
		}

		/// <summary>
		/// Stores a default digital gauge in the given cell for the given input type, with no
		/// overlay.
		/// </summary>
		private void AddGaugeRecord( int row, int col, GaugeInputType inputType )
		{
			// This is the 1-based position in row-major order; for example, with 3 columns, row 1
			// and col 2 give 2 + 1 + 3 = 6, so the name is "Gauge 6".
			var newIndex  = col + 1 + (_numPanelCols * row);
			var baseColor = Utils.GetColor( this, Resource.Color.PumpkinOrange );

			var outlineArray = new float[3];
			// The outline colour is the base colour with its HSV saturation scaled to 80%; hue and
			// value are unchanged.
			Color.ColorToHSV( baseColor, outlineArray );
			outlineArray[1] = outlineArray[1] * 0.8f;
			var outlineColor = Color.HSVToColor( outlineArray );

			var field = new SensorGaugeModel
			{
				Gauge = GaugeType.Digital, InputType = inputType, Name = _itemBaseName + newIndex, OverlayStyle = GaugeOverlayStyle.None,
				Colors = new[] { outlineColor.ToArgb() }
			};
			_gaugePanel.CellMap[col, row] = field;
		}

		/// <summary>
		/// This is the click handler for cells showing the add button. It maps the clicked cell
		/// back to its (row, col) and starts an edit there.
		/// </summary>
		private void OnAddClick( object sender, EventArgs e )
		{
			var contentCell = sender as RelativeLayout;
			// This does a reference match against the preview grid and returns null when the
			// sender is not one of its cells.
			var index       = FindContentCellIndex( contentCell );

			if ( index == null )
			{
				SollazaLogger.WriteLine( "Got an add click but couldn't determine which it was" );
				return;
			}

			var row = index.Item1;
			var col = index.Item2;

			if ( _isGaugePanel )
			{
				// Check that we have inputs available before continuing with the add
				var type = FindFirstType();
				// Adding is refused when no configured sensor can feed a gauge.
				if ( type == None || type == Disabled )
				{
					ShowErrorDialog( Resource.String.GaugeAddError );
					return;
				}

				// For gauges, a default record is created and displayed before the editor opens,
				// so the configuration screen has a gauge to edit at that cell.
				AddGaugeRecord( row, col, type );
				InsertConfiguredItemView( row, col );
			}
			
			// For dashboard panels, the cell itself is passed, so its add handler can be detached
			// once a sensor is chosen.
			DoEditAction( row, col, contentCell );
		}

		/// <summary>
		/// Builds a one-button notice dialog without a title bar. It cannot be dismissed by
		/// touching outside, but the back key and the right button close it.
		/// </summary>
		public void ShowErrorDialog(int stringId )
		{
			var view         = LayoutInflater.From( this ).Inflate( Resource.Layout.NoticeDialog, null );
			var currentDialog = new BusyDialog( this );
			currentDialog.RequestWindowFeature( (int)WindowFeatures.NoTitle );
			currentDialog.SetContentView( view );
			currentDialog.SetCanceledOnTouchOutside( false );
			currentDialog.SetCancelable( true );
			SetWindowLayout( currentDialog.Window, 367, 200 );

			var title   = currentDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
			var message = currentDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);
			var button1 = currentDialog.FindViewById<Button>  (Resource.Id.NoticeButtonLeft);
			var button2 = currentDialog.FindViewById<Button>  (Resource.Id.NoticeButtonRight);
			var divider = currentDialog.FindViewById<View>    (Resource.Id.NoticeButtonDivider);

			message.Text = Resources.GetString( Resource.String.GaugeAddError );
			title.Text   = Resources.GetString( Resource.String.Warning_Title );
			button2.Text = Resources.GetString( Resource.String.AirWare_33151_106814 );

			// Invisible, unlike Gone, keeps the space of the hidden left button and divider in the
			// dialog layout.
			button1.Visibility = ViewStates.Invisible;
			divider.Visibility = ViewStates.Invisible;

			button2.Click += ( s, e ) => currentDialog.Dismiss();
			currentDialog.Show();
		}

		/// <summary>
		/// Replaces the cell's content with the item name, centred, and an options icon in the
		/// top-right corner. Gauges show Name and dashboard items show DisplayName.
		/// </summary>
		private void InsertConfiguredItemView( int row, int col )
		{
			var margin   = (int)Resources.GetDimension( Resource.Dimension.StandardMargin );
			var textSize = (int)Resources.GetDimension( Resource.Dimension.StandardText );

			// Display name
			var contentText = new TextView(this);
			contentText.Text = _isGaugePanel ? _gaugePanel.CellMap[col, row].Name : _telemPanel.CellMap[col, row].DisplayName;
			// The dimension is read in pixels, while TextSize is set in scaled units, so it is
			// converted with pxToDp first.
			contentText.TextSize = pxToDp(textSize);
			contentText.SetTextColor(Utils.GetColor(this, Resource.Color.White));
			contentText.SetPadding(margin, margin, margin, margin);

			var textViewParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent);
			textViewParams.AddRule(LayoutRules.CenterInParent);

			// Delete/Options button
			var iconLayout = new LinearLayout( this );
			var iconLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent);
			iconLayoutParams.AddRule(LayoutRules.AlignParentTop);
			iconLayoutParams.AddRule(LayoutRules.AlignParentRight);
			
			iconLayout.SetPadding(margin, margin, margin, margin);

			var icon = new ImageView(this);
			icon.SetImageResource(Resource.Drawable.icon_more_white);

			var lp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent);
			lp.AddRule(LayoutRules.AlignParentTop);
			lp.AddRule(LayoutRules.AlignParentRight);
			lp.SetMargins(margin, margin, margin, margin);

			// Add it all together
			_contentCells[row, col].RemoveAllViews();
			// A gauge cell drops its add handler once it holds a gauge, so a tap on the cell area
			// does not replace the configured gauge with a new default record.
			if ( _isGaugePanel ) _contentCells[row, col].Click -= OnAddClick;
			// The views are new on each call, so their click handlers below are attached once per
			// view and do not stack.
			_contentCells[row, col].AddView(contentText, textViewParams);
			_contentCells[row, col].AddView(iconLayout, iconLayoutParams);
			_contentCells[row, col].SetBackgroundResource(Resource.Drawable.border_box_orange_grey);

			iconLayout.AddView(icon, lp);

			contentText.Click += ( s, e ) =>
			{
				// Tapping the name opens the editor directly; null is passed because the cell's
				// add handler no longer needs detaching.
				DoEditAction( row, col, null );
			};
			iconLayout.Click += ( s, e ) =>
			{
				var popup = new PopupMenu(this, iconLayout);
				popup.Inflate( Resource.Menu.TelemetryPanelOptions );

				popup.MenuItemClick += ( sender, clickArgs ) =>
				{
					if ( clickArgs.Item.ItemId == Resource.Id.editItem )
					{
						DoEditAction( row, col, null );
					}
					else if ( clickArgs.Item.ItemId == Resource.Id.removeItem )
					{
						if ( _isGaugePanel )
						{
							// Removing a gauge changes only the in-memory record, which OnDestroy
							// writes later. Removing a dashboard item saves the model file
							// immediately.
							_gaugePanel.CellMap[col, row] = null;
						}
						else
						{
							_telemPanel.CellMap[col, row] = null;
							Utils.HandleUpdateModelFile( this, _selectedModel );
						}
						// Putting back the add view also re-attaches OnAddClick, so the now-empty
						// cell can be filled again.
						InsertAddItemView( row, col );
					}
				};
				popup.Show();
			};
		}

		private void DoEditAction( int row, int col, RelativeLayout contentCell )
		{
			if ( _isGaugePanel )
			{
				// The cell is remembered before the editor starts, so OnResume knows which label
				// to refresh when the user comes back.
				_editedCell = new Tuple<int, int>( row, col );
				var intent  = new Intent( this, typeof( GaugeConfigurationActivity ) );
				intent.PutExtra( INTENT_PANEL_INDEX, _panelNumber );
				// GaugeConfigurationActivity receives the panel, row and column, and uses them to
				// locate the CellMap entry.
				intent.PutExtra( "RowIndex", row );
				intent.PutExtra( "ColumnIndex", col );
				StartActivity( intent );
			}
			else
			{
				// Show a dialog to select one of the available sensors...
				var dialog = new AirWareDialog( this );
				dialog.RequestWindowFeature( (int)WindowFeatures.NoTitle );
				dialog.SetContentView( Resource.Layout.AvailableSensorTypesDialog );
				var list = (ListView)dialog.FindViewById( Resource.Id.LstAvailableSensorTypes );
				list.Adapter =
					new AvailableSensorTypesAdapter( this, _availableSensor );
				list.ItemClick += ( sender, eventArgs ) =>
				{
					// The clicked position indexes the same list the adapter was built from, and
					// that entry is stored in the cell.
					var selection   = _availableSensor[eventArgs.Position];
					_telemPanel.CellMap[col, row] = selection;
					Utils.HandleUpdateModelFile( this, _selectedModel );
					dialog.Dismiss();
					InsertConfiguredItemView( row, col );

					if ( contentCell != null )
					{
						// A cell opened through the add button stops reacting as an add button
						// once it holds a sensor.
						contentCell.Click -= OnAddClick;
					}
				};

				dialog.Show();
			}

		}

		/// <summary>
		/// Converts dimensions to a layout index as (cols-1) + (rows-1)*3. For example, 1x1 gives
		/// 0, 1x3 gives 2, and 2x2 gives 1 + 3 = 4, matching the order of _layoutItems.
		/// </summary>
		private int DimensionToIndex( int rowCount, int colCount )
		{
			var index = 0;
			index += colCount-1;
			index += (rowCount-1) * 3;
			return index;
		}

		private int FindLayoutItemIndex( ImageView which )
		{
			var index = -1;
			// The loop stops at the first layout item whose view id matches, and returns -1 when
			// none does.
			for ( var i = 0; i < _layoutItems.Length && index == -1; i++ )
			{
				if ( _layoutItems[i].Is( which.Id ) )
				{
					index = i;
				}
			}

			return index;
		}

		/// <summary>
		/// Matches by reference across the whole preview grid and returns (row, col), or null when
		/// the view is not a preview cell.
		/// </summary>
		private Tuple<int,int> FindContentCellIndex( RelativeLayout which )
		{
			for ( var row = 0; row < _numPreviewRows; row++ )
			{
				for ( var col = 0; col < _numPreviewCols; col++ )
				{
					if ( _contentCells[row,col] == which )
					{
						return new Tuple<int, int>( row, col );
					}
				}
			}

			return null;
		}

		private GaugeInputType FindFirstType()
		{
			// Scans sensor configurations in stored order and returns the gauge input of the first
			// sensor that can feed one. If none can, it returns None; for example, a list of only
			// Rssi and Voltage returns Voltage.
			for ( var i = 0; i < _telemConfig.SensorConfigurations.Length; i++ )
			{
				var item = _telemConfig.SensorConfigurations[i];
				switch ( item.SensorType )
				{
					// Sensors without a gauge input are skipped...
					case SensorType.Qos:
					case SensorType.FlightLog:
					case SensorType.Rssi:
					case SensorType.Gyro:
					case SensorType.Attitude:
					case SensorType.Magnetometer:
					case SensorType.Heading:
					case SensorType.PowerBox:
					case SensorType.JetEngine:
					case SensorType.JetEngineStatus:
					case SensorType.Servo:
					case SensorType.Switch:
					case SensorType.TextMessage:
					case SensorType.DualEnergy:
					case SensorType.Accelerometer:
						break;
					// Assign gauge input type based on SensorType...
					case SensorType.Voltage:
						return GaugeInputType.Voltage;
					case SensorType.Current:
						return GaugeInputType.Current;
					case SensorType.Temperature:
						return GaugeInputType.Temperature;
					// All four ESC readings map to the same Esc input, and later the four smart
					// battery readings map to SmartBattery in the same way.
					case SensorType.EscVoltage:
					case SensorType.EscCurrent:
					case SensorType.EscTemperature:
					case SensorType.EscRpm:
						return GaugeInputType.Esc;
					case SensorType.Airspeed:
						return GaugeInputType.Airspeed;
					case SensorType.Altitude:
						return GaugeInputType.Altitude;
					case SensorType.Rpm:
						return GaugeInputType.Rpm;
					case SensorType.Vario:
						return GaugeInputType.Vario;
					case SensorType.GpsLocation:
						return GaugeInputType.GpsSpeed;
					case SensorType.GpsStatus:
						return GaugeInputType.Satellites;
					case SensorType.FuelFlow:
						return GaugeInputType.Fuel;
					case SensorType.LipoMonitor:
						return GaugeInputType.CellVoltage;
					// Inactive entries have no gauge input and are skipped, so the search goes on.
					case SensorType.Inactive:
						break;
					case SensorType.GForce:
						return GaugeInputType.GForce;
					case SensorType.Receiver:
						return GaugeInputType.ReceiverVoltage;
					case SensorType.FlightPack:
						return GaugeInputType.Capacity;
					case SensorType.SmartBatteryVoltage:
					case SensorType.SmartBatteryCurrent:
					case SensorType.SmartBatteryTemperature:
					case SensorType.SmartBatteryCapacity:
						return GaugeInputType.SmartBattery;
				}
			}
			return None;
		}
        #endregion

        #region --- Private Internals ---

        /// <summary>
        /// Pairs a layout icon with its selected and unselected drawables and the grid size it
        /// stands for. Select and Deselect only swap the drawable and keep no selection state of
        /// their own.
        /// </summary>
        private class LayoutItem
        {
            public int       Rows { get; private set; }
            public int       Columns { get; private set; }
            public ImageView Icon { get; private set; }

            private readonly int _id;
            private readonly int _selected;
            private readonly int _unselected;

            public LayoutItem( Activity activity, int id, int unselected, int selected, int rows, int cols )
            {
                Rows        = rows;
                Columns     = cols;
                _id         = id;
                _selected   = selected;
                _unselected = unselected;
                Icon        = activity.FindViewById<ImageView>( id );
            }

            public bool Is( int id ) => _id == id;

            public void Select()
            {
                Icon.SetImageResource( _selected );
            }

            public void Deselect()
            {
                Icon.SetImageResource( _unselected );
            }
        }

        #endregion
    }
}
