/*
 * Shows a dialog that lets the user pick one value for one programming line from a single-column
 * grid of images, then sends the choice back through the shared forward-programming manager.
 * OnCreate reads the line's options as JSON and the line index from the intent, and builds the
 * grid from the option range. A grid tap, the reset button or a matching field update from the
 * manager stores a new offset in _lineOptions.currentValue and calls Finish. OnPause then sends
 * that stored value and two further line messages. While resumed, a 100 ms timer repeatedly sends
 * a message for the line. The second class maps a message id and a receiver type to a drawable for
 * each grid cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using Shared;

using AirWare.ChannelProcessor.FwdPgm;
using AirWare.UI.Views.Adapters;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;

namespace AirWare.UI.Views.FwdPgm
{
    /// <summary>
    /// Runs as a landscape dialog with no title bar. Exported is false, so it can only be started
    /// from inside this app, with the option JSON and line index passed as intent extras.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Dialog", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class FwdPgmGraphicalListActivity : AirWareActivity
    {
        /// <summary>
        /// Intent extra key for the STRU_LINE options serialized as JSON. If the extra is missing
        /// or empty, the field initializer below is used.
        /// </summary>
        public static readonly string SPINNER_OPTIONS_JSON = "SpinOptions";
        /// <summary>
        /// Intent extra key for the line number. When it is absent, OnCreate uses 65535, which the
        /// timer handler treats as having no line.
        /// </summary>
        public static readonly string LINE_INDEX = "LineIdx";

        /// <summary>
        /// Stays null when OnCreate returns early. OnPause, OnDestroy and the timer handler all
        /// check for that case.
        /// </summary>
        private FwdPgmManager _fwdPgmManager;

        Button _resetButton;
        TextView _titleTextView;
        GridView _gridView;

        string _title;
        /// <summary>
        /// Set from an int extra by a cast to ushort. The value 0xFFFF means no line and suppresses
        /// the timer pulse.
        /// </summary>
        ushort _line;

        /// <summary>
        /// Created on first resume and only stopped by Change, never disposed here. Its callback
        /// runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer _openEditTimer;

        /// <summary>
        /// Absolute option value whose cell starts highlighted. It equals currentValue plus
        /// minValue, because currentValue holds an offset from minValue.
        /// </summary>
        int _preSelectedKey = -1;
        /// <summary>
        /// Defaults used when no JSON extra is given. With minValue 3 and maxValue 4 the grid shows
        /// two items, values 3 and 4, and item 3 is preselected because 0 + 3 = 3.
        /// </summary>
        STRU_LINE _lineOptions = new STRU_LINE
        {
            occupied = 0,
            modeSigned = 0,
            modeScroll = 0,
            modeOnExit = 0,
            modeUnits = 12,
            promptID = 0,
            variableID = 0,
            minValue = 3,
            maxValue = 4,
            defaultValue = 0,
            currentValue = 0
        };

        /// <summary>
        /// Setup order matters. The manager and options must be loaded before the grid is built,
        /// because GetOrientationItems reads ReceiverType and the range. The layout must be set
        /// before views are looked up, and the controls must exist before handlers are attached.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If Main Activity has not been started, the behaviour is not deterministic.
            if (!Globals.IsSplashStarted)
                return;

            // If the splash check above returns first, this assignment never happens. Later
            // lifecycle methods see a null manager and skip sending.
            _fwdPgmManager = Globals.FwdPgmMgr;

            var optionsJson = Intent.GetStringExtra(SPINNER_OPTIONS_JSON);
            if (!string.IsNullOrEmpty(optionsJson))
            {
                // Replaces the whole default struct, so any field missing from the JSON takes the
                // deserializer's default, not the initializer value.
                _lineOptions = JsonConvert.DeserializeObject<STRU_LINE>(optionsJson);
            }

            // 65535 fits exactly in ushort, so the missing-extra case becomes the 0xFFFF marker
            // that HandleOpenEditTimerExpire tests.
            _line = (ushort)Intent.GetIntExtra(LINE_INDEX, 65535);

            // Converts the stored offset into an item value. For example, minValue 203 with
            // currentValue 2 preselects the item whose Value is 205.
            _preSelectedKey = _lineOptions.currentValue + _lineOptions.minValue;

            // An empty result hides the title view in SetupControls.
            _title = FwdMsg.Message(Resources, _lineOptions.promptID); 

            // SetupDialogWindow has to run first. It calls RequestWindowFeature, which Android
            // requires before SetContentView, and FindControls can only find views once the layout
            // is set.
            SetupDialogWindow();
            FindControls();
            SetupControls();
            SetupGridAdapter();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Detaches from the manager's events so a finished activity no longer receives field
        /// updates or connection callbacks. The null check covers the early return in OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_fwdPgmManager != null)
            {
                _fwdPgmManager.FieldValueUpdated -= HandleFieldValueUpdated;
                _fwdPgmManager.ConnectionTerminated -= HandleConnectionTerminated;
                _fwdPgmManager.InTimerExpired -= HandleConnectionTerminated;
                _fwdPgmManager.OutTimerExpired -= HandleConnectionTerminated;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// The timer restarts on every resume, including the first, and StopOpenEditTimer halts it
        /// again in OnPause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // The due time is also used as the period, so the pulse repeats every 100 ms, not just
            // once.
            StartOpenEditTimer(100);
        }

        /// <summary>
        /// Every exit path goes through here: grid tap, reset, remote update and connection loss
        /// all call Finish, and OnPause then runs. That makes this the one place where the chosen
        /// value is sent.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            // Sends whatever offset currentValue holds at this moment, including one just copied
            // from a remote field update.
            if (_fwdPgmManager != null)
                NotifyUpdate();
            // The timer stops before the closing messages below, so no further pulses follow once
            // the line messages are sent.
            StopOpenEditTimer();
            if (_fwdPgmManager == null)
                return;
            // These messages use the line index, not the variable id. They go out even when _line
            // is 0xFFFF, unlike the timer pulse.
            _fwdPgmManager.FwdSimple(27, 4, _line, 0);
            _fwdPgmManager.FwdSimple(27, 4, _line, 0);
        }

        /// <summary>
        /// Called last in OnCreate, so _fwdPgmManager and _resetButton are already assigned.
        /// OnDestroy removes every manager subscription made here.
        /// </summary>
        void RegisterEventHandlers()
        {
            // One handler serves connection loss and both timer-expiry events, so any of the three
            // closes the dialog.
            _fwdPgmManager.FieldValueUpdated += HandleFieldValueUpdated;

            _fwdPgmManager.ConnectionTerminated += HandleConnectionTerminated;
            _fwdPgmManager.InTimerExpired += HandleConnectionTerminated;
            _fwdPgmManager.OutTimerExpired += HandleConnectionTerminated;

            // The button handler is not removed in OnDestroy. It is attached to a view owned by
            // this activity.
            _resetButton.Click += HandleResetButtonClicked;
        }

        /// <summary>
        /// Restores the line's default and closes the dialog. The value itself is sent by OnPause,
        /// not here.
        /// </summary>
        void HandleResetButtonClicked(object sender, EventArgs e)
        {
            // Stores the default as an offset. For example, defaultValue 205 with minValue 203
            // stores 2, which OnPause sends.
            _lineOptions.currentValue = _lineOptions.defaultValue - _lineOptions.minValue;
            Finish();
        }

        // Sends data to IX 
        //
        void NotifyUpdate()
        {
            ushort to_send;    // Value we are sending - best if only one place does actual send (here!)

            // Narrowing cast from int. Offsets from 0 to 65535 pass unchanged, while a negative
            // offset wraps, so -1 becomes 65535.
            to_send = (ushort)_lineOptions.currentValue;

            // This pair of messages is addressed by variableID, while the messages in OnPause and
            // the timer use the line index.
            _fwdPgmManager.FwdSimple(24, 6, _lineOptions.variableID, to_send);
            _fwdPgmManager.FwdSimple(25, 4, _lineOptions.variableID, 0);       // Now send the update request
        }
        /// <summary>
        /// Sets up the dialog window: no title bar, the selection layout, a fixed window size and
        /// centered placement.
        /// </summary>
        void SetupDialogWindow()
        {
            // Android accepts this call only before content is set, which is why it comes before
            // SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.FwdPgmGraphicalListActivity);

            // Fixes the dialog at 333 by 325, whatever the screen size.
            Utils.SetWindowLayout(Window, 333, 325);
            Window.Attributes.Gravity = GravityFlags.Center;
        }

        /// <summary>
        /// Looks up the title, reset button and grid in the loaded layout. It needs SetContentView
        /// to have run, or FindViewById returns null.
        /// </summary>
        void FindControls()
        {
            _titleTextView = FindViewById<TextView>(Resource.Id.SpinnerTitle);
            _resetButton = FindViewById<Button>(Resource.Id.ResetButton);
          
            _gridView = FindViewById<GridView>(Resource.Id.GridView);
            // A single column gives one image item per row.
            _gridView.NumColumns = 1;
        }

        /// <summary>
        /// Hides the title view when the prompt text is an empty string, so no empty header row is
        /// shown.
        /// </summary>
        void SetupControls()
        {
            _titleTextView.Text = _title;
            // Gone removes the view from the layout entirely, so it takes no space.
            _titleTextView.Visibility = _title == "" ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Builds the items and handles taps. A tap takes its item through the adapter, so the
        /// position refers to the array GetOrientationItems returned.
        /// </summary>
        void SetupGridAdapter()
        {
            _gridView.Adapter = new MenuItemAdapter(this, GetOrientationItems());
            // The lambda is never unsubscribed. It only touches this activity's own fields and
            // views.
            _gridView.ItemClick += (sender, args) =>
            {
                MenuItemAdapter adapter = ((MenuItemAdapter)_gridView.Adapter);
                var selectedItem = (ImageGridMenuItem)adapter.GetMenuItemAt(args.Position);

                // Converts the item's absolute value back to an offset. For example, a tap on
                // Value 207 with minValue 203 stores 4.
                _lineOptions.currentValue = selectedItem.Value - _lineOptions.minValue;

                Finish();
            };
        }

        /// <summary>
        /// Closes the dialog when the connection ends or either manager timer expires. OnPause
        /// still runs afterward and tries to send the current value.
        /// </summary>
        void HandleConnectionTerminated(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine("GraphicalListActivity: Connection Terminated");
            // Posting to the application's synchronization context runs Finish there rather than
            // on the thread that raised the event.
            Application.SynchronizationContext.Post(_ =>
            {
                SollazaLogger.WriteLine("GraphicalListActivity: Connection Terminated, Finishing");
                Finish();
            }, null);
        }

        /// <summary>
        /// Keeps the dialog in step with changes reported by the manager. A value change for this
        /// line's variable on the current page closes the dialog.
        /// </summary>
        void HandleFieldValueUpdated(object sender, FwdPgmReturn tlm)
        {
            // Explicit conversion from the event payload. Any payload that cannot be converted
            // throws here, before the filter below.
            var fieldValue = (STRU_FWD_FIELDVALUE)tlm;

            // Only Interested in Variable Updates for the same page
            if ((_fwdPgmManager.Page.page != fieldValue.page) || (_lineOptions.variableID != fieldValue.variableID))
                return;

            // update if there is a change
            if (_lineOptions.currentValue != fieldValue.currentValue)
            {
                // The stored value is replaced with the reported value as it stands. It is then
                // sent again by NotifyUpdate in OnPause.
                _lineOptions.currentValue = fieldValue.currentValue;
                // Only a changed value closes the dialog. An update that repeats the current value
                // is ignored.
                Application.SynchronizationContext.Post(_ => { Finish(); }, null);
            }
        }

        /// <summary>
        /// Creates the timer lazily and disabled, then arms it. Calling this again only reschedules
        /// the same timer, so there is never more than one.
        /// </summary>
        public void StartOpenEditTimer(int dueTime)
        {
            if (_openEditTimer == null)
            {
                // Timeout.Infinite for both arguments creates the timer without starting it.
                // Change on the next line starts it.
                _openEditTimer = new Timer(HandleOpenEditTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            }
            // Passing dueTime as the period makes the callback repeat at that interval until it is
            // stopped.
            _openEditTimer.Change(dueTime, dueTime);
        }

        /// <summary>
        /// Disables the timer without disposing it. This does nothing if the timer was never
        /// created.
        /// </summary>
        public void StopOpenEditTimer()
        {
            _openEditTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Timer callback. It runs on a thread-pool thread and can still fire briefly after OnPause
        /// stops the timer.
        /// </summary>
        private void HandleOpenEditTimerExpire(object state)
        {
            // Pulse Open Edit if linenumber is valid
            if (_line != 0xFFFF && _fwdPgmManager != null)
            {
                _fwdPgmManager.FwdSimple(26, 4, _line, 0);
            }
        }

        /// <summary>
        /// Builds one item for each value from minValue to maxValue inclusive, with a name, an
        /// image and the value. It marks one item as selected. With minValue 203 and maxValue 210
        /// it yields eight items.
        /// </summary>
        public ImageGridMenuItem[] GetOrientationItems()
        {
            List<ImageGridMenuItem> items = new List<ImageGridMenuItem>();

            // If minValue is greater than maxValue, the list is empty and the selection lookup
            // below throws.
            for (int i = _lineOptions.minValue; i <= _lineOptions.maxValue; i++)
            {
                // Picks the image for this value from the map chosen by the value range and the
                // receiver type. Values not in that map get the unknown-orientation drawable.
                int resourceId = FwdPgmId2ResMap.GetResource(i, _fwdPgmManager.ReceiverType);

                items.Add(new ImageGridMenuItem()
                {
                    Name = FwdMsgPD.Message(Resources, i),
                    ImageResourceId = resourceId,
                    Value = i
                });
            }
            // The same array goes to the adapter, so IsSelected set below is seen by the grid.
            var itemArray = items.ToArray();

            // First throws InvalidOperationException when no item matches. The catch turns that
            // into a second lookup.
            try
            {
                // Selects the item for currentValue plus minValue, computed in OnCreate.
                var preSelectedItem = itemArray.First(x => x.Value == _preSelectedKey);
                preSelectedItem.IsSelected = true;
            }
            catch (Exception)
            {
                // This second search compares item values with defaultValue directly. If it also
                // finds nothing, First throws again and the exception leaves this method.
                int selectedKey = _lineOptions.defaultValue;
                var selected = itemArray.First(x => x.Value == selectedKey);
                selected.IsSelected = true;
            }

            return itemArray;
        }

    }

    /// <summary>
    /// Static lookup tables from message id to drawable resource, one table per receiver family
    /// plus one for swash types. GetResource chooses a table and falls back to the
    /// unknown-orientation image.
    /// </summary>
    public class FwdPgmId2ResMap
    {
        /// <summary>
        /// Fallback table, used for any receiver type the chain in GetResource does not name. It
        /// covers ids 86 to 93 and 203 to 227.
        /// </summary>
        static Dictionary<int, int> _as3kId2resMap = new Dictionary<int, int>()
        { { 86, Resource.Drawable.AS3000_Orient1 },
          { 87, Resource.Drawable.AS3000_Orient2 },
          { 88, Resource.Drawable.AS3000_Orient3 },
          { 89, Resource.Drawable.AS3000_Orient4 },
          { 90, Resource.Drawable.AS3000_Orient5 },
          { 91, Resource.Drawable.AS3000_Orient6 },
          { 92, Resource.Drawable.AS3000_Orient7 },
          { 93, Resource.Drawable.AS3000_Orient8 },
          { 203, Resource.Drawable.AR637T_Orient1 },
          { 204, Resource.Drawable.AR637T_Orient2 },
          { 205, Resource.Drawable.AR637T_Orient3 },
          { 206, Resource.Drawable.AR637T_Orient4 },
          { 207, Resource.Drawable.AR637T_Orient5 },
          { 208, Resource.Drawable.AR637T_Orient6 },
          { 209, Resource.Drawable.AR637T_Orient7 },
          { 210, Resource.Drawable.AR637T_Orient8 },
          { 211, Resource.Drawable.AR637T_Orient9 },
          { 212, Resource.Drawable.AR637T_Orient10 },
          { 213, Resource.Drawable.AR637T_Orient11 },
          { 214, Resource.Drawable.AR637T_Orient12 },
          { 215, Resource.Drawable.AR637T_Orient13 },
          { 216, Resource.Drawable.AR637T_Orient14 },
          { 217, Resource.Drawable.AR637T_Orient15 },
          { 218, Resource.Drawable.AR637T_Orient16 },
          { 219, Resource.Drawable.AR637T_Orient17 },
          { 220, Resource.Drawable.AR637T_Orient18 },
          { 221, Resource.Drawable.AR637T_Orient19 },
          { 222, Resource.Drawable.AR637T_Orient20 },
          { 223, Resource.Drawable.AR637T_Orient21 },
          { 224, Resource.Drawable.AR637T_Orient22 },
          { 225, Resource.Drawable.AR637T_Orient23 },
          { 226, Resource.Drawable.AR637T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        /// <summary>
        /// Shared by receiver types 21, 22 and 26. In every table that has key 227, that key points
        /// to the same drawable.
        /// </summary>
        static Dictionary<int, int> _ar637Id2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR637T_Orient1 },
          { 204, Resource.Drawable.AR637T_Orient2 },
          { 205, Resource.Drawable.AR637T_Orient3 },
          { 206, Resource.Drawable.AR637T_Orient4 },
          { 207, Resource.Drawable.AR637T_Orient5 },
          { 208, Resource.Drawable.AR637T_Orient6 },
          { 209, Resource.Drawable.AR637T_Orient7 },
          { 210, Resource.Drawable.AR637T_Orient8 },
          { 211, Resource.Drawable.AR637T_Orient9 },
          { 212, Resource.Drawable.AR637T_Orient10 },
          { 213, Resource.Drawable.AR637T_Orient11 },
          { 214, Resource.Drawable.AR637T_Orient12 },
          { 215, Resource.Drawable.AR637T_Orient13 },
          { 216, Resource.Drawable.AR637T_Orient14 },
          { 217, Resource.Drawable.AR637T_Orient15 },
          { 218, Resource.Drawable.AR637T_Orient16 },
          { 219, Resource.Drawable.AR637T_Orient17 },
          { 220, Resource.Drawable.AR637T_Orient18 },
          { 221, Resource.Drawable.AR637T_Orient19 },
          { 222, Resource.Drawable.AR637T_Orient20 },
          { 223, Resource.Drawable.AR637T_Orient21 },
          { 224, Resource.Drawable.AR637T_Orient22 },
          { 225, Resource.Drawable.AR637T_Orient23 },
          { 226, Resource.Drawable.AR637T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        /// <summary>
        /// Used for receiver type 24. It only has ids 203 to 210, so 211 and above show the
        /// unknown-orientation image.
        /// </summary>
        static Dictionary<int, int> _fc6250Id2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.FC6250HX_Orientation_1 },
          { 204, Resource.Drawable.FC6250HX_Orientation_2 },
          { 205, Resource.Drawable.FC6250HX_Orientation_3 },
          { 206, Resource.Drawable.FC6250HX_Orientation_4 },
          { 207, Resource.Drawable.FC6250HX_Orientation_5 },
          { 208, Resource.Drawable.FC6250HX_Orientation_6 },
          { 209, Resource.Drawable.FC6250HX_Orientation_7 },
          { 210, Resource.Drawable.FC6250HX_Orientation_8 }
        };
        /// <summary>
        /// Chosen by message id alone. Ids 144 to 152 use this table whatever the receiver type.
        /// </summary>
        static Dictionary<int, int> _swashId2resMap = new Dictionary<int, int>()
        { { 144, Resource.Drawable.swash_normal_1 },
          { 145, Resource.Drawable.swash_3_servos_120_r_2 },
          { 146, Resource.Drawable.swash_3_servos_120_3 },
          { 147, Resource.Drawable.swash_3_servos_135_r_4 },
          { 148, Resource.Drawable.swash_3_servos_135_5 },
          { 149, Resource.Drawable.swash_3_servos_140_r_6 },
          { 150, Resource.Drawable.swash_3_servos_140_7 },
          { 151, Resource.Drawable.swash_3_servos_90_r_8 },
          { 152, Resource.Drawable.swash_3_servos_90_9 },
        };
        static Dictionary<int, int> _ar630Id2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR630_Orient1 },
          { 204, Resource.Drawable.AR630_Orient2 },
          { 205, Resource.Drawable.AR630_Orient3 },
          { 206, Resource.Drawable.AR630_Orient4 },
          { 207, Resource.Drawable.AR630_Orient5 },
          { 208, Resource.Drawable.AR630_Orient6 },
          { 209, Resource.Drawable.AR630_Orient7 },
          { 210, Resource.Drawable.AR630_Orient8 },
          { 211, Resource.Drawable.AR630_Orient9 },
          { 212, Resource.Drawable.AR630_Orient10 },
          { 213, Resource.Drawable.AR630_Orient11 },
          { 214, Resource.Drawable.AR630_Orient12 },
          { 215, Resource.Drawable.AR630_Orient13 },
          { 216, Resource.Drawable.AR630_Orient14 },
          { 217, Resource.Drawable.AR630_Orient15 },
          { 218, Resource.Drawable.AR630_Orient16 },
          { 219, Resource.Drawable.AR630_Orient17 },
          { 220, Resource.Drawable.AR630_Orient18 },
          { 221, Resource.Drawable.AR630_Orient19 },
          { 222, Resource.Drawable.AR630_Orient20 },
          { 223, Resource.Drawable.AR630_Orient21 },
          { 224, Resource.Drawable.AR630_Orient22 },
          { 225, Resource.Drawable.AR630_Orient23 },
          { 226, Resource.Drawable.AR630_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _ar631Id2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR631_Orient1 },
          { 204, Resource.Drawable.AR631_Orient2 },
          { 205, Resource.Drawable.AR631_Orient3 },
          { 206, Resource.Drawable.AR631_Orient4 },
          { 207, Resource.Drawable.AR631_Orient5 },
          { 208, Resource.Drawable.AR631_Orient6 },
          { 209, Resource.Drawable.AR631_Orient7 },
          { 210, Resource.Drawable.AR631_Orient8 },
          { 211, Resource.Drawable.AR631_Orient9 },
          { 212, Resource.Drawable.AR631_Orient10 },
          { 213, Resource.Drawable.AR631_Orient11 },
          { 214, Resource.Drawable.AR631_Orient12 },
          { 215, Resource.Drawable.AR631_Orient13 },
          { 216, Resource.Drawable.AR631_Orient14 },
          { 217, Resource.Drawable.AR631_Orient15 },
          { 218, Resource.Drawable.AR631_Orient16 },
          { 219, Resource.Drawable.AR631_Orient17 },
          { 220, Resource.Drawable.AR631_Orient18 },
          { 221, Resource.Drawable.AR631_Orient19 },
          { 222, Resource.Drawable.AR631_Orient20 },
          { 223, Resource.Drawable.AR631_Orient21 },
          { 224, Resource.Drawable.AR631_Orient22 },
          { 225, Resource.Drawable.AR631_Orient23 },
          { 226, Resource.Drawable.AR631_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _ar10360tId2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR10360T_Orient1 },
          { 204, Resource.Drawable.AR10360T_Orient2 },
          { 205, Resource.Drawable.AR10360T_Orient3 },
          { 206, Resource.Drawable.AR10360T_Orient4 },
          { 207, Resource.Drawable.AR10360T_Orient5 },
          { 208, Resource.Drawable.AR10360T_Orient6 },
          { 209, Resource.Drawable.AR10360T_Orient7 },
          { 210, Resource.Drawable.AR10360T_Orient8 },
          { 211, Resource.Drawable.AR10360T_Orient9 },
          { 212, Resource.Drawable.AR10360T_Orient10 },
          { 213, Resource.Drawable.AR10360T_Orient11 },
          { 214, Resource.Drawable.AR10360T_Orient12 },
          { 215, Resource.Drawable.AR10360T_Orient13 },
          { 216, Resource.Drawable.AR10360T_Orient14 },
          { 217, Resource.Drawable.AR10360T_Orient15 },
          { 218, Resource.Drawable.AR10360T_Orient16 },
          { 219, Resource.Drawable.AR10360T_Orient17 },
          { 220, Resource.Drawable.AR10360T_Orient18 },
          { 221, Resource.Drawable.AR10360T_Orient19 },
          { 222, Resource.Drawable.AR10360T_Orient20 },
          { 223, Resource.Drawable.AR10360T_Orient21 },
          { 224, Resource.Drawable.AR10360T_Orient22 },
          { 225, Resource.Drawable.AR10360T_Orient23 },
          { 226, Resource.Drawable.AR10360T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _ar10460tId2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR14460T_Orient1 },
          { 204, Resource.Drawable.AR10460T_Orient2 },
          { 205, Resource.Drawable.AR14460T_Orient3 },
          { 206, Resource.Drawable.AR14460T_Orient4 },
          { 207, Resource.Drawable.AR14460T_Orient5 },
          { 208, Resource.Drawable.AR14460T_Orient6 },
          { 209, Resource.Drawable.AR14460T_Orient7 },
          { 210, Resource.Drawable.AR10460T_Orient8 },
          { 211, Resource.Drawable.AR14460T_Orient9 },
          { 212, Resource.Drawable.AR14460T_Orient10 },
          { 213, Resource.Drawable.AR14460T_Orient11 },
          { 214, Resource.Drawable.AR10460T_Orient12 },
          { 215, Resource.Drawable.AR14460T_Orient13 },
          { 216, Resource.Drawable.AR10460T_Orient14 },
          { 217, Resource.Drawable.AR14460T_Orient15 },
          { 218, Resource.Drawable.AR14460T_Orient16 },
          { 219, Resource.Drawable.AR14460T_Orient17 },
          { 220, Resource.Drawable.AR14460T_Orient18 },
          { 221, Resource.Drawable.AR14460T_Orient19 },
          { 222, Resource.Drawable.AR14460T_Orient20 },
          { 223, Resource.Drawable.AR10460T_Orient21 },
          { 224, Resource.Drawable.AR10460T_Orient22 },
          { 225, Resource.Drawable.AR10460T_Orient23 },
          { 226, Resource.Drawable.AR10460T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _ar14460tId2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR14460T_Orient1 },
          { 204, Resource.Drawable.AR14460T_Orient2 },
          { 205, Resource.Drawable.AR14460T_Orient3 },
          { 206, Resource.Drawable.AR14460T_Orient4 },
          { 207, Resource.Drawable.AR14460T_Orient5 },
          { 208, Resource.Drawable.AR14460T_Orient6 },
          { 209, Resource.Drawable.AR14460T_Orient7 },
          { 210, Resource.Drawable.AR14460T_Orient8 },
          { 211, Resource.Drawable.AR14460T_Orient9 },
          { 212, Resource.Drawable.AR14460T_Orient10 },
          { 213, Resource.Drawable.AR14460T_Orient11 },
          { 214, Resource.Drawable.AR14460T_Orient12 },
          { 215, Resource.Drawable.AR14460T_Orient13 },
          { 216, Resource.Drawable.AR14460T_Orient14 },
          { 217, Resource.Drawable.AR14460T_Orient15 },
          { 218, Resource.Drawable.AR14460T_Orient16 },
          { 219, Resource.Drawable.AR14460T_Orient17 },
          { 220, Resource.Drawable.AR14460T_Orient18 },
          { 221, Resource.Drawable.AR14460T_Orient19 },
          { 222, Resource.Drawable.AR14460T_Orient20 },
          { 223, Resource.Drawable.AR14460T_Orient21 },
          { 224, Resource.Drawable.AR14460T_Orient22 },
          { 225, Resource.Drawable.AR14460T_Orient23 },
          { 226, Resource.Drawable.AR14460T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _ar20460tId2resMap = new Dictionary<int, int>()
        { { 203, Resource.Drawable.AR20460T_Orient1 },
          { 204, Resource.Drawable.AR20460T_Orient2 },
          { 205, Resource.Drawable.AR20460T_Orient3 },
          { 206, Resource.Drawable.AR20460T_Orient4 },
          { 207, Resource.Drawable.AR20460T_Orient5 },
          { 208, Resource.Drawable.AR20460T_Orient6 },
          { 209, Resource.Drawable.AR20460T_Orient7 },
          { 210, Resource.Drawable.AR20460T_Orient8 },
          { 211, Resource.Drawable.AR20460T_Orient9 },
          { 212, Resource.Drawable.AR20460T_Orient10 },
          { 213, Resource.Drawable.AR20460T_Orient11 },
          { 214, Resource.Drawable.AR20460T_Orient12 },
          { 215, Resource.Drawable.AR20460T_Orient13 },
          { 216, Resource.Drawable.AR20460T_Orient14 },
          { 217, Resource.Drawable.AR20460T_Orient15 },
          { 218, Resource.Drawable.AR20460T_Orient16 },
          { 219, Resource.Drawable.AR20460T_Orient17 },
          { 220, Resource.Drawable.AR20460T_Orient18 },
          { 221, Resource.Drawable.AR20460T_Orient19 },
          { 222, Resource.Drawable.AR20460T_Orient20 },
          { 223, Resource.Drawable.AR20460T_Orient21 },
          { 224, Resource.Drawable.AR20460T_Orient22 },
          { 225, Resource.Drawable.AR20460T_Orient23 },
          { 226, Resource.Drawable.AR20460T_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };
        static Dictionary<int, int> _as6420Id2resMap = new Dictionary<int, int>()
        {
          { 203, Resource.Drawable.AS6420_Orient1 },
          { 204, Resource.Drawable.AS6420_Orient2 },
          { 205, Resource.Drawable.AS6420_Orient3 },
          { 206, Resource.Drawable.AS6420_Orient4 },
          { 207, Resource.Drawable.AS6420_Orient5 },
          { 208, Resource.Drawable.AS6420_Orient6 },
          { 209, Resource.Drawable.AS6420_Orient7 },
          { 210, Resource.Drawable.AS6420_Orient8 },
          { 211, Resource.Drawable.AS6420_Orient9 },
          { 212, Resource.Drawable.AS6420_Orient10 },
          { 213, Resource.Drawable.AS6420_Orient11 },
          { 214, Resource.Drawable.AS6420_Orient12 },
          { 215, Resource.Drawable.AS6420_Orient13 },
          { 216, Resource.Drawable.AS6420_Orient14 },
          { 217, Resource.Drawable.AS6420_Orient15 },
          { 218, Resource.Drawable.AS6420_Orient16 },
          { 219, Resource.Drawable.AS6420_Orient17 },
          { 220, Resource.Drawable.AS6420_Orient18 },
          { 221, Resource.Drawable.AS6420_Orient19 },
          { 222, Resource.Drawable.AS6420_Orient20 },
          { 223, Resource.Drawable.AS6420_Orient21 },
          { 224, Resource.Drawable.AS6420_Orient22 },
          { 225, Resource.Drawable.AS6420_Orient23 },
          { 226, Resource.Drawable.AS6420_Orient24 },
          { 227, Resource.Drawable.AR637T_OrientInvalid }
        };

        /// <summary>
        /// Returns a drawable id for a message id. The id range is checked first, then the receiver
        /// type, then the id is looked up in the chosen table. For example, msgId 146 gives a swash
        /// image for any receiver, and msgId 205 with receiverType 25 uses that type's table. A
        /// missing key always yields the unknown-orientation drawable, never an exception.
        /// </summary>
        public static int GetResource(int msgId, int receiverType)
        {
            int resourceId = 0;

            Dictionary<int, int> MenuIdtoResMap;

            // This range test comes before any receiver check, so a receiver's own table is never
            // asked for ids 144 to 152.
            if (msgId >= 144 && msgId <= 152)
                MenuIdtoResMap = _swashId2resMap;

            else if (receiverType == 21 || receiverType == 22 || receiverType == 26)
                MenuIdtoResMap = _ar637Id2resMap;

            else if (receiverType == 25)
                MenuIdtoResMap = _ar630Id2resMap;

            else if (receiverType == 30)
                MenuIdtoResMap = _ar631Id2resMap;

            else if (receiverType == 28)
                MenuIdtoResMap = _ar10360tId2resMap;

            else if (receiverType == 24)
                MenuIdtoResMap = _fc6250Id2resMap;

            else if (receiverType == 36)
                MenuIdtoResMap = _ar10460tId2resMap;

            else if (receiverType == 38)
                MenuIdtoResMap = _ar14460tId2resMap;

            else if (receiverType == 40)
                MenuIdtoResMap = _ar20460tId2resMap;

            else if (receiverType == 41)
                MenuIdtoResMap = _as6420Id2resMap;

            else
                MenuIdtoResMap = _as3kId2resMap;

            // ContainsKey guards the indexer, which would otherwise throw KeyNotFoundException for
            // an id that is not in the table.
            if (MenuIdtoResMap.ContainsKey(msgId))
            {
                resourceId = MenuIdtoResMap[msgId];
            }
            else
            {
                // Shared fallback image for ids that the chosen table does not cover.
                resourceId = Resource.Drawable.UnknownOrientation;
            }

            return resourceId;
        }
    }
}
