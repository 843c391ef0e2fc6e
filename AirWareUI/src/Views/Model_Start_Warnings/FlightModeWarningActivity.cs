/*
 * Builds the flight-mode start-warning screen from the selected model. On create it asks which
 * flight-mode switch positions are assigned and builds one row per assigned position, in position
 * order. Each row is either the model entry already stored for that mode number or a new entry
 * that is also added to the model, so the rows and the model entries are the same objects. On
 * pause, SaveSpokenFlightModeData looks each row up again by mode number and copies its reports
 * back. Everything depends on the splash having set up Globals; without it the screen stays empty
 * and the save does nothing.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Views.Model_Start_Warnings;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Debug = System.Diagnostics.Debug;

namespace AirWare.UI.Views.Model_Start_Warnings
{

    /// <summary>
    /// Lists one spoken-report row for each flight-mode switch position that is assigned, up to
    /// five, and saves the reports back to the model on pause.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class FlightModeWarningActivity : AirWareActivity
    {
        /// <summary>
        /// Rows shown in the list, ordered by switch position 0 to 4. It stays null when OnCreate
        /// returns early, and SaveSpokenFlightModeData skips the save in that case.
        /// </summary>
        List<ModelStartFlightMode> lstFlightModes;
        /// <summary>
        /// Scratch field shared by InitializeListView and SaveSpokenFlightModeData. It holds
        /// whichever entry was looked up last and carries no meaning between calls.
        /// </summary>
        ModelStartFlightMode _flightMode;
        FlightModeWarningAdapter adapter;
        ListView listview;
        /// <summary>
        /// Read once in OnCreate and used only for the display-name dictionary. The other methods
        /// fetch the selected model from the cache again.
        /// </summary>
        Model _selectedModel;
        /// <summary>
        /// Becomes the model's own display-name dictionary, keyed by 0-based switch position.
        /// </summary>
        Dictionary<int, string> DictDispName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here skips SetContentView and leaves lstFlightModes null, so the later
            // OnPause writes nothing.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.FlightModeWarnings);
            lstFlightModes = new List<ModelStartFlightMode>();
            // The model and the list view must be set before DisplayNameValueExists runs, because
            // it builds the rows and attaches the adapter to listview.
            _selectedModel = GetSelectedModel();
            FindControls();
            DisplayNameValueExists();
        }
        private void FindControls()
        {
            listview = FindViewById<ListView>(Resource.Id.flightModeWarningListView);
        }
        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        private void DisplayNameValueExists()
        {
            DictDispName = new Dictionary<int, string>();
            // Points straight at the model's dictionary, so the new instance just above is
            // discarded. Keys are 0-based switch positions.
            DictDispName = _selectedModel.FlightModeDisplayName;
            InitializeListView(DictDispName);
        }

        private void InitializeListView(Dictionary<int, string> DictDispName)
        {
            var _Model = Globals.GlobalModelCache.getSelectedModel();
            var ModelStored = _Model.AudioEvent.ModelStartWarningList.FlightModesList;
            // Every created item has a number of at least 1, so this empties the list before it is
            // rebuilt.
            lstFlightModes.RemoveAll(p => p.FlightModeNumber > 0);
            // One slot per switch position 0 to 4. Flight mode numbers are the position plus one.
            var isSwitchFlightModeAssigned = new bool[5];
            var lstSwitchFlightModeAssignment = IXInterface.Constants.DEVID.DEVID_FMODE;
            // Gets the toggle-switch resource ids set for the flight-mode device. Each
            // SwitchValueN id in the result marks position N as assigned. Example: if the result
            // holds SwitchValue0 and SwitchValue2, the flags are true, false, true, false, false
            // and rows are built for modes 1 and 3.
            var resourceIdsForSwtich = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(lstSwitchFlightModeAssignment);

            isSwitchFlightModeAssigned[0] = resourceIdsForSwtich.Contains(Resource.Id.SwitchValue0);
            isSwitchFlightModeAssigned[1] = resourceIdsForSwtich.Contains(Resource.Id.SwitchValue1);
            isSwitchFlightModeAssigned[2] = resourceIdsForSwtich.Contains(Resource.Id.SwitchValue2);
            isSwitchFlightModeAssigned[3] = resourceIdsForSwtich.Contains(Resource.Id.SwitchValue3);
            isSwitchFlightModeAssigned[4] = resourceIdsForSwtich.Contains(Resource.Id.SwitchValue4);
            for (int i = 0; i < isSwitchFlightModeAssigned.Length; i++)
            {
                if (isSwitchFlightModeAssigned[i])
                {
                    // Stores the current mode in a field, not a local, so the lambdas on the next
                    // lines read the same entry.
                    _flightMode = _Model.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == (i + 1));
                    // Example: position i = 2 gives flight mode number 3.
                    int FSNumber = (i + 1);
                    if (_flightMode != null)
                    {
                        _flightMode.FlightModeNumber = FSNumber;
                        // A position with no name in the dictionary keeps the name the entry
                        // already had. A new entry keeps its default name.
                        if (DictDispName.ContainsKey(i))
                        {
                            _flightMode.FlightModeDisplayName = DictDispName[i].ToString();
                        }
                        // These look up the same entry Find returned, so they copy its reports
                        // onto itself.
                        _flightMode.FlightModeReports.data = ModelStored.Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault().FlightModeReports.data;
                        _flightMode.FlightModeReports.type = ModelStored.Where(s => s.FlightModeNumber == _flightMode.FlightModeNumber).FirstOrDefault().FlightModeReports.type;
                    }
                    else
                    {
                        // A position without a stored entry gets a new one, added to the model so
                        // that saving can find it later.
                        _flightMode = new ModelStartFlightMode();
                        // Same rule as for stored entries: the name is set only when the
                        // dictionary has a key for this position.
                        if (DictDispName.ContainsKey(i))
                        {
                            _flightMode.FlightModeDisplayName = DictDispName[i].ToString();
                        }
                        _flightMode.FlightModeNumber = FSNumber;
                        // A new entry keeps its default reports and event id. Only mode 1 gets
                        // event id 195, and only when the screen is saved.
                        ModelStored.Add(_flightMode);
                    }
                    // This row is the same object as the model entry, not a copy, so anything that
                    // changes a row changes the model entry too.
                    lstFlightModes.Add(_flightMode);
                }
            }
            // adapter is null on each fresh OnCreate, so a new adapter is built every time.
            if (adapter == null)
            {
                adapter = new FlightModeWarningAdapter(this, lstFlightModes);
                // The adapter gets lstFlightModes itself, not a copy, so it shows exactly the rows
                // built above.
                listview.Adapter = adapter;
            }
            else
            {
                adapter.NotifyDataSetChanged();
            }

        }
        protected override void OnPause()
        {
            // The save runs before the base pause, so every trip away from this screen copies the
            // rows back first.
            SaveSpokenFlightModeData();
            base.OnPause();
        }
        /// <summary>
        /// Copies each row's report back onto the model entry with the same number. Only mode 1
        /// also rewrites its name and event id 195. Modes 2 to 6 keep the event id they already
        /// had. Nothing here writes the model file or sends anything to the transmitter.
        /// </summary>
        private void SaveSpokenFlightModeData()
        {
            if (lstFlightModes != null)
            {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                foreach (var item in lstFlightModes)
                {
                    // Rows only ever have numbers 1 to 5, so case 6 is never reached from this
                    // screen. Any other number is skipped without a save.
                    switch (item.FlightModeNumber)
                    {
                        case 1:
                            // Find returns the first model entry with this number. If two entries
                            // share a number, only the first one is updated.
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.FlightModeNumber = item.FlightModeNumber;
                                _flightMode.FlightModeDisplayName = item.FlightModeDisplayName;
                                // Event 195 and the display name are written here only for mode 1,
                                // not for the other modes.
                                _flightMode.AssociatedFlightMode.EventId = 195;
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                // The reports are copied by reference, so the model entry ends up
                                // holding the row's own data object.
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }

                            break;
                        case 2:
                            // Modes 2 to 6 repeat the same steps as each other: they set the event
                            // type and copy the reports, but leave the name and the event id as
                            // they are.
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }

                            break;

                        case 3:
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }
                            break;
                        case 4:
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }
                            break;
                        case 5:
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }
                            break;
                        case 6:
                            _flightMode = selectedModel.AudioEvent.ModelStartWarningList.FlightModesList.Find(p => p.FlightModeNumber == item.FlightModeNumber);
                            if (_flightMode != null)
                            {
                                _flightMode.AssociatedFlightMode.AssociatedEvent = ValidEventType.Flight_Mode;
                                _flightMode.FlightModeReports.data = item.FlightModeReports.data;
                                _flightMode.FlightModeReports.type = item.FlightModeReports.type;
                            }
                            break;

                        default:
                            break;

                    }

                }

            }

        }


    }



}
