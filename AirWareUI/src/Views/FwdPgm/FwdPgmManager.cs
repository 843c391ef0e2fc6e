/*
 * Runs the transmitter side of a forward-programming session with a receiver, sending small
 * fixed-layout messages through Globals.ixCp and reacting to parsed receiver packets delivered by
 * an observable subscription. Each incoming packet goes through HandleFwdPgmEvent, which updates
 * the cached device info, the current page and its line table, acknowledges the packet with a
 * FwdSimple send, and raises an event. Three one-shot timers watch the link: an inbound watchdog
 * renewed by receiver traffic, an outbound keep-alive re-armed by each non-TERM send, and a
 * page-navigation deadline paired with a single NAV resend. When the inbound or navigation
 * deadline expires, Terminate ends the session. Channel-assignment requests are answered from the
 * servo's limits, travel, sub-trim and a packed balance curve, and GetAxis supplies the axis and
 * mix flags.
 */
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.UI.Util;
using Android;
using Android.App;
using Android.OS;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using Shared.DataStructures;
using Shared.Records;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;

namespace AirWare.UI.Views.FwdPgm
{
    public class FwdPgmManager
    {
        /// <summary>
        /// All timeouts are in milliseconds, as passed to Timer.Change. PAGE_NAVIGATION_TIMEOUT
        /// bounds a NAV request, INITIAL_NAV_TIMEOUT is the delay before its resend, IN_TIMEOUT is
        /// the inbound watchdog and HEART_TIMEOUT is the outbound keep-alive interval.
        /// </summary>
        public const int CONNECT_TIMEOUT = 5000;
        public const int PAGE_NAVIGATION_TIMEOUT = 3000;
        public const int INITIAL_NAV_TIMEOUT = 500;
        public const int IN_TIMEOUT = 5000;
        public const int HEART_TIMEOUT = 1000;
        public const int OPEN_EDIT_TIMEOUT = 100;

        /// <summary>
        /// Each timer is created on its first Update call and starts disarmed. It is always
        /// re-armed with period Timeout.Infinite, so it fires at most once per Change. Its callback
        /// runs on a thread-pool thread.
        /// </summary>
        Timer _outTimer;
        Timer _heartTimer;
        Timer _inTimer;
        Timer _navTimer;

        /// <summary>
        /// Holds a copy of the last NAV message so the nav timer can resend it. Null means no
        /// resend is pending. CancelOutTimer clears it, and so does a NAV sent while a copy is
        /// held.
        /// </summary>
        STRU_QUEMSG _navMsg = null;

        /// <summary>
        /// Handle of the packet subscription. It stays null when Globals.cpEvents was null at
        /// construction.
        /// </summary>
        IDisposable _fwdPgmSubscription;

        /// <summary>
        /// Most events are raised through Application.SynchronizationContext.Post, so handlers run
        /// later on that context rather than on the timer or packet thread. RxCapabilitiesChanged
        /// is the exception: it is invoked directly on the thread that delivered the packet.
        /// </summary>
        public event EventHandler InTimerExpired;
        public event EventHandler OutTimerExpired;
        public event EventHandler HeartTimerExpired;
        public event EventHandler ConnectionEstablished;
        public event EventHandler ConnectionTerminated;
        public event EventHandler<FwdPgmReturn> NewPageReceived;
        public event EventHandler<FwdPgmReturn> FieldInfoReceived;
        public event EventHandler<FwdPgmReturn> FieldValueUpdated;
        public event EventHandler<uint> RxCapabilitiesChanged;
        /// <summary>
        /// UIState starts as Idle and Terminate sets it back to Idle. It becomes Connected only
        /// after an INITACK reports receiver protocol version 16 or above.
        /// </summary>
        public enum EUIState
        {
            Idle,
            Connected,
            Aborted,
        }

        /// <summary>
        /// Set once per session: it takes the parent ID of the first NEWPAGE, or that page's own ID
        /// when the parent is 0. Terminate resets it to 0, so the next session captures it again.
        /// </summary>
        ushort _sessionParentPageID = 0;
        public ushort SessionParentPageID => _sessionParentPageID;

        STRU_FWD_INITACK _deviceInfo;
        public STRU_FWD_INITACK DeviceInfo => _deviceInfo;
        /// <summary>
        /// Takes bits 8 to 15 of typeID, so typeID 0x1A05 gives 0x1A. Before any INITACK it returns
        /// 0.
        /// </summary>
        public int ReceiverType => (_deviceInfo != null) ? (_deviceInfo.typeID >> 8) & 0xFF : 0;

        /// <summary>
        /// Set by SetRxCapabilities as given, or by a FWDRX_CAPABILITIES packet with bit 31 forced
        /// on.
        /// </summary>
        public uint RxCapabilities { get; protected set; }

        /// <summary>
        /// Working copy of the page on screen. It is replaced on every NEWPAGE and by Terminate.
        /// FIELDINFO fills its seven line slots and FIELDVALUE sets their current values.
        /// </summary>
        STRU_FWD_PAGE _fwdPage = new STRU_FWD_PAGE();
        public STRU_FWD_PAGE Page => _fwdPage;

        /// <summary>
        /// Channel-processor field addresses. The first carries every FwdSimple and
        /// FwdSimpleNoSession message, the second the capability word, and the third names the
        /// transmitter system record read in the constructor.
        /// </summary>
        FieldDataX _fwdSimplefieldInfo = new FieldDataX() { GroupId = 0xB4, SubGroupId = 2 };
        FieldDataX _fwdRxCapsfieldInfo = new FieldDataX() { GroupId = 0xB4, SubGroupId = 3 };
        IFieldData txSysFieldId = new FieldDataX() { GroupId = 0xAB, SubGroupId = 0x80 };

        /// <summary>
        /// Read once at construction and may be null. Only its Language value is used, by
        /// FwdSessionInfo.
        /// </summary>
        TxSystemConfigRecord _viewModel;
        public EUIState UIState { get; set; }

        /// <summary>
        /// The packet subscription is made first, then the system record is read, then message
        /// overrides from the data folder are registered.
        /// </summary>
        public FwdPgmManager()
        {
            RegisterFwdPgmHandler();
            _viewModel = GetTxViewModel();
            ProcessOverrides();
        }

        void RegisterFwdPgmHandler()
        {
            // Without Globals.cpEvents no packets reach HandleFwdPgmEvent, but sends through
            // Globals.ixCp still work.
            if (Globals.cpEvents != null) {
                var observable = Globals.cpEvents.GetFwdPgmObservable();
                _fwdPgmSubscription = observable.Subscribe(evt => {
                    HandleFwdPgmEvent(evt);
                });
            }
        }

        #region Override Methods

        private void ProcessOverrides()
        {
            // Each MsgMap entry goes to FwdMsg.AddOverride and each MsgPDMap entry to
            // FwdMsgPD.AddOverride. An empty set, from a missing file or a read error, registers
            // nothing.
            FwdPgmMsgOverrides overrides = LoadOverrides();

            foreach (var pair in overrides.MsgMap)
                FwdMsg.AddOverride(pair.Key, pair.Value);

            foreach (var pair in overrides.MsgPDMap)
                FwdMsgPD.AddOverride(pair.Key, pair.Value);

        }
        private FwdPgmMsgOverrides LoadOverrides()
        {
            // Starts from an empty set. A missing fwdpgmids.json, or any exception while reading
            // or deserializing it, leaves that empty set in place instead of throwing.
            FwdPgmMsgOverrides overrides = new FwdPgmMsgOverrides();
            try {
                string fwdJsonPath = Path.Combine(Globals.AirWareDataPath, "fwdpgmids.json");
                if (File.Exists(fwdJsonPath)) {
                    string fwdJson = File.ReadAllText(fwdJsonPath);
                    overrides = JsonConvert.DeserializeObject<FwdPgmMsgOverrides>(fwdJson);
                }
            }
            catch (Exception) {
                overrides = new FwdPgmMsgOverrides();
            }
            return overrides;
        }

        #endregion
        #region Timer Methods

        /// <summary>
        /// Arms the outbound deadline for dueTime ms and also arms the nav timer for
        /// INITIAL_NAV_TIMEOUT. FwdSimple calls this for every NAV send, so each navigation
        /// restarts both timers. A NEWPAGE stops them through CancelOutTimer.
        /// </summary>
        public void UpdateOutTimer(int dueTime)
        {
            if (_outTimer == null) {
                _outTimer = new Timer(HandleOutTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            }
            _outTimer.Change(dueTime, Timeout.Infinite);

            if (_navTimer == null)
                _navTimer = new Timer(HandleNavTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            _navTimer.Change(INITIAL_NAV_TIMEOUT, Timeout.Infinite);
        }
        /// <summary>
        /// Clears _navMsg first so a nav callback already running finds nothing to resend. The
        /// null-conditional calls make this a no-op for timers not yet created.
        /// </summary>
        public void CancelOutTimer()
        {
            _navMsg = null;
            _outTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _navTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Runs when no NEWPAGE arrived before the navigation deadline. Terminate sends two TERMs,
        /// resets the page and sets Idle. Both outbound timers and the keep-alive are then stopped
        /// before OutTimerExpired is posted.
        /// </summary>
        void HandleOutTimerExpire(object state)
        {
            Terminate();
            CancelOutTimer();
            CancelHeartTimer();
            Application.SynchronizationContext.Post(_ => {
                OutTimerExpired?.Invoke(this, EventArgs.Empty);
            }, null);
        }

        /// <summary>
        /// Resends the stored NAV. FwdSimple clears _navMsg because it is already set, then
        /// restarts the 3000 ms deadline and the 500 ms nav timer. The next nav expiry therefore
        /// finds null and sends nothing, so each stored request gets at most one resend. The field
        /// is copied to a local so a concurrent CancelOutTimer cannot null it between the check and
        /// the use.
        /// </summary>
        void HandleNavTimerExpire(object state)
        {
            Shared.SollazaLogger.WriteLine("Nav request timed out.  Resending");
            var navMsg = _navMsg;
            if (navMsg != null)
                FwdSimple(navMsg.reply, navMsg.bytesUsed, navMsg.field1, navMsg.field2);
        }

        /// <summary>
        /// Inbound watchdog, renewed by almost every accepted receiver packet, as handled in
        /// HandleFwdPgmEvent.
        /// </summary>
        public void UpdateInTimer(int dueTime)
        {
            if (_inTimer == null) {
                _inTimer = new Timer(HandleInTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            }
            _inTimer.Change(dueTime, Timeout.Infinite);
        }
        public void CancelInTimer()
        {
            _inTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// While Idle the expiry only stops the timer, for example after the restart that follows a
        /// received TERM. Otherwise it ends the session as the out timer does and posts
        /// InTimerExpired.
        /// </summary>
        void HandleInTimerExpire(object state)
        {
            if (UIState == EUIState.Idle)
                CancelInTimer();
            else {
                Terminate();
                CancelOutTimer();
                CancelHeartTimer();
                Application.SynchronizationContext.Post(_ => {
                    InTimerExpired?.Invoke(this, EventArgs.Empty);
                }, null);
            }

        }

        /// <summary>
        /// Outbound keep-alive. FwdSimple re-arms it for every reply other than TERM.
        /// </summary>
        public void UpdateHeartTimer(int dueTime)
        {
            if (_heartTimer == null) {
                _heartTimer = new Timer(HandleHeartTimerExpire, null, Timeout.Infinite, Timeout.Infinite);
            }
            _heartTimer.Change(dueTime, Timeout.Infinite);
        }

        public void CancelHeartTimer()
        {
            _heartTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Sends reply 0 with 4 bytes used. Because FwdSimple re-arms this timer for non-TERM
        /// replies, any outgoing message pushes the next keep-alive back by HEART_TIMEOUT.
        /// </summary>
        void HandleHeartTimerExpire(object state)
        {
            FwdSimple(0, 4, 0, 0);
            Application.SynchronizationContext.Post(_ => {
                HeartTimerExpired?.Invoke(this, EventArgs.Empty);
            }, null);
        }

        #endregion

        #region FWD Post Messages To Transmitter
        /// <summary>
        /// Each of the two TERM sends also cancels the keep-alive inside FwdSimple. Clearing the
        /// page and the session parent ID lets the next session's first NEWPAGE set it afresh. The
        /// in and out timers are not touched here; callers cancel them afterwards.
        /// </summary>
        public void Terminate()
        {
            FwdSimple(FwdPgmTx.TERM, 2, 0, 0);
            FwdSimple(FwdPgmTx.TERM, 2, 0, 0);
            _fwdPage = new STRU_FWD_PAGE();
            _sessionParentPageID = 0;

            UIState = EUIState.Idle;
        }
        #endregion

        #region Support Functions
        /// <summary>
        /// Gives the name of a command byte for logging. The enum cast accepts any byte value, and
        /// a value matching none of the comparisons yields "UNKNOWN".
        /// </summary>
        public string FwdtxCmdStr(byte cmdByte)
        {
            string cmdStr = "UNKNOWN";
            FwdPgmTx.Cmd cmd = (FwdPgmTx.Cmd)cmdByte;
            if (cmd == FwdPgmTx.Cmd.NOCMD)
                cmdStr = "NOCMD";
            else if (cmd == FwdPgmTx.Cmd.REQSES)
                cmdStr = "REQSES";
            else if (cmd == FwdPgmTx.Cmd.ACKSES)
                cmdStr = "ACKSES";
            else if (cmd == FwdPgmTx.Cmd.PRCVD)
                cmdStr = "PRCVD";
            else if (cmd == FwdPgmTx.Cmd.LRCVD)
                cmdStr = "LRCVD";
            else if (cmd == FwdPgmTx.Cmd.VRCVD)
                cmdStr = "VRCVD";
            else if (cmd == FwdPgmTx.Cmd.NAV)
                cmdStr = "NAV";
            else if (cmd == FwdPgmTx.Cmd.FV)
                cmdStr = "FV";
            else if (cmd == FwdPgmTx.Cmd.FV_REQ)
                cmdStr = "FV_REQ";
            else if (cmd == FwdPgmTx.Cmd.OE)
                cmdStr = "OE";
            else if (cmd == FwdPgmTx.Cmd.CE)
                cmdStr = "CE";
            else if (cmd == FwdPgmTx.Cmd.SET_TEXT)
                cmdStr = "SET_TEXT";
            else if (cmd == FwdPgmTx.Cmd.GET_HASH)
                cmdStr = "GET_HASH";
            else if (cmd == FwdPgmTx.Cmd.TERM)
                cmdStr = "TERM";
            else if (cmd == FwdPgmTx.Cmd.CASGN)
                cmdStr = "CASGN";
            else if (cmd == FwdPgmTx.Cmd.CABST)
                cmdStr = "CABST";
            else if (cmd == FwdPgmTx.Cmd.CSUBT)
                cmdStr = "CSUBT";
            else if (cmd == FwdPgmTx.Cmd.CTGAN)
                cmdStr = "CTGAN";
            else if (cmd == FwdPgmTx.Cmd.BULK_READY)
                cmdStr = "BULK_READY";
            else if (cmd == FwdPgmTx.Cmd.BULK_ACK)
                cmdStr = "BULK_ACK";
            else if (cmd == FwdPgmTx.Cmd.BULK_END)
                cmdStr = "BULK_END";
            else if (cmd == FwdPgmTx.Cmd.BULK_COMMENCE)
                cmdStr = "BULK_COMMENCE";
            else if (cmd == FwdPgmTx.Cmd.BULK_DATA)
                cmdStr = "BULK_DATA";
            else if (cmd == FwdPgmTx.Cmd.BULK_END2)
                cmdStr = "BULK_END";
            else if (cmd == FwdPgmTx.Cmd.INTERNAL_TIMEOUT_VAL)
                cmdStr = "INTERNAL_TIMEOUT";
            return cmdStr;
        }
        /// <summary>
        /// Sends the same message layout as FwdSimple but with no timer effects: the keep-alive is
        /// not touched and NAV sends are not tracked for resend or deadline.
        /// </summary>
        public void FwdSimpleNoSession(byte reply, byte bytesUsed, UInt16 field1, UInt16 field2)
        {
            STRU_QUEMSG stru_msg = new STRU_QUEMSG();

            stru_msg.reply = reply;
            stru_msg.bytesUsed = bytesUsed;
            stru_msg.field1 = field1;
            stru_msg.field2 = field2;
            Globals.ixCp.SetFieldNoResponse(_fwdSimplefieldInfo, stru_msg);
        }

        /// <summary>
        /// Main send path. Every message except TERM postpones the keep-alive by HEART_TIMEOUT, and
        /// TERM stops it. reply is packed as a byte, so values above 255 lose their high bits.
        /// field2 defaults to 0.
        /// </summary>
        public void FwdSimple(UInt16 reply, byte bytesUsed, UInt16 field1, UInt16 field2 = 0)
        {
            if (reply == FwdPgmTx.TERM) {
                CancelHeartTimer();
            }
            else {
                UpdateHeartTimer(HEART_TIMEOUT);
            }
            STRU_QUEMSG stru_msg = new STRU_QUEMSG();
            stru_msg.reply = (byte)reply;
            stru_msg.bytesUsed = bytesUsed;
            stru_msg.field1 = field1;
            stru_msg.field2 = field2;
            Globals.ixCp.SetFieldNoResponse(_fwdSimplefieldInfo, stru_msg);

            // The first NAV stores a copy. A NAV sent while a copy is held, either the resend from
            // HandleNavTimerExpire or a second request, clears it instead. Both cases restart the
            // navigation deadline.
            if (reply == FwdPgmTx.NAV) {
                if (_navMsg == null)
                    _navMsg = new STRU_QUEMSG() { reply = stru_msg.reply, bytesUsed = stru_msg.bytesUsed, field1 = stru_msg.field1, field2 = stru_msg.field2 };
                else _navMsg = null;
                UpdateOutTimer(PAGE_NAVIGATION_TIMEOUT);
            }

        }

        /// <summary>
        /// Stores the value as given and sends it to the channel processor. Unlike the
        /// FWDRX_CAPABILITIES path, it does not set bit 31 and raises no event.
        /// </summary>
        public void SetRxCapabilities(uint caps)
        {
            RxCapabilities = caps;
            Globals.ixCp.SetFieldNoResponse(_fwdRxCapsfieldInfo, RxCapabilities);
        }

        private TxSystemConfigRecord GetTxViewModel()
        {
            TxSystemConfigRecord sollazaReturned = Globals.ixCp.GetCPField<TxSystemConfigRecord>(txSysFieldId);
            return sollazaReturned;
        }

        /// <summary>
        /// field1 carries the channel count minus 6 in its high byte and 20 in its low byte: 20
        /// channels gives 14 &lt;&lt; 8 | 20 = 0x0E14. A count below 6 wraps in the 16-bit
        /// subtraction, and the shift keeps only the low byte of the result.
        /// </summary>
        public void FwdSessionInfo(byte cmd)
        {
            UInt16 field1 = (UInt16)Globals.Features.MaxChannelsSupported;
            field1 -= 6;
            field1 <<= 8;
            field1 |= 20;

            UInt16 field2 = 0;

            if (_viewModel != null) {
                // Repeats Language in both bytes, so Language 2 gives 0x0202. With no system
                // record, field2 stays 0.
                field2 = (UInt16)((_viewModel.Language << 8) | _viewModel.Language);
            }
            FwdSimple(cmd, 6, field1, field2);
        }
        #endregion

        #region Event Proc
        /// <summary>
        /// Returns the first of the seven line slots whose variableID matches, or -1 if none does.
        /// It scans all seven slots regardless of pageLines.
        /// </summary>
        int IndexOf(UInt16 variableID)
        {
            int index = -1;
            for (int cnt = 0; cnt < 7; cnt++) {
                if (_fwdPage.line[cnt].variableID == variableID) {
                    index = cnt;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Swaps the two bytes, so 0x1234 becomes 0x3412. The compound shift on a UInt16 truncates
        /// back to 16 bits, which drops valueHi's original high byte.
        /// </summary>
        public UInt16 endian16(UInt16 value)
        {
            UInt16 valueHi = value;
            UInt16 swappedValue;
            valueHi <<= 8;
            value >>= 8;
            swappedValue = (UInt16)(valueHi | value);
            return swappedValue;
        }

        /// <summary>
        /// Evaluates the line through (x1,y1) and (x2,y2) at input, using the expanded form of
        /// (input-x1)(y2-y1)/(x2-x1)+y1. Integer division truncates toward zero. Equal x1 and x2
        /// return y1. The Int16 cast wraps results outside its range.
        /// </summary>
        protected Int16 cps_linearInterpolation(int input, int x1, int y1, int x2, int y2)
        {
            Int32 output;
            output = input * y2;
            output -= input * y1;
            output -= x1 * y2;
            output += x1 * y1;
            if (x1 != x2)
                output /= (x2 - x1);
            else
                output = 0;
            output += y1;
            return (Int16)output;
        }

        /// <summary>
        /// Maps 0..4095 to a percentage of -150..150 and clamps it: 0 gives -150, 4095 gives 150,
        /// and 2048 gives 614400 / 4095 = 150, minus 150, which is 0.
        /// </summary>
        protected Int16 mkFwdCurvePct(UInt16 curveData)
        {
            Int16 curveValue;
            curveValue = cps_linearInterpolation(curveData, 0, -150, 4095, 150);
            if (curveValue > 150)
                curveValue = 150;
            else if (curveValue < -150)
                curveValue = -150;
            return curveValue;
        }

        /// <summary>
        /// One step of the curve walk. From the last index or beyond it returns 0, which ends the
        /// walk. Otherwise it moves to the next index and keeps advancing while that point's X
        /// equals its Y, stopping at the last index. With 5 points and X equal to Y only at indexes
        /// 1 and 2, the step from 0 returns 3.
        /// </summary>
        static byte fwdNextPoint(byte thisPoint, byte curvePoints, UInt16[] curveX, UInt16[] curveY)
        {
            byte nextPoint;
            if (thisPoint == (curvePoints - 1)) {
                nextPoint = 0;
            }
            else {
                if (thisPoint > (curvePoints - 1)) {
                    nextPoint = 0;
                }
                else {
                    nextPoint = (byte)(thisPoint + 1);
                    //Now walk forward looking for valid point
                    while (curveX[nextPoint] == curveY[nextPoint]) {
                        ++nextPoint;
                        if (nextPoint >= (curvePoints - 1)) {
                            nextPoint = (byte)(curvePoints - 1);
                            break;
                        }
                    }
                }
            }
            return nextPoint;
        }

        /// <summary>
        /// Raises minAxis and maxAxis to the largest DualRateLow and DualRateHigh among the switch
        /// positions tested. The caller passes in 0, so results are never below the incoming
        /// values. A channel with no dual-rate condition returns 100 for both.
        /// </summary>
        protected void getSurfaceMinMax(ref Int16 minAxis, ref Int16 maxAxis, DEVID axis)
        {
            DEVID ID;
            byte switchPosition, curveAssigned, switchPositions;
            IDualRateExpo drExpo = Globals.CPCache.GetDrExpo(axis);
            ushort definedPositions = 0;

            ID = drExpo.ConditionId;

            if (ID == 0)    //No dual rate for this channel
            {
                minAxis = maxAxis = 100;
                return;
            }
            // The mask value 2 has only bit 1 set, so of the two positions only position 1 is
            // tested.
            if (ID == DEVID.MIX_PEER_TRANSMIT_SW) {
                definedPositions = 2;
                switchPositions = 2;
            }
            else if (ID == DEVID.MODEA_CURRENT_FLIGHT_MODE) {
                // Sets one mask bit per available flight-mode number, while the loop covers
                // positions below the mode count. Modes {0,1,3} give a count of 3 and mask 0b1011,
                // so positions 0 and 1 are tested.
                var fmValues = SwitchSelectorData.GetAvailableDistinctFlightModes();
                switchPositions = (byte)fmValues.Count;
                foreach (int fm in fmValues) {
                    definedPositions |= (ushort)(1 << fm);
                }
            }
            else {
                switchPositions = (byte)SwitchSelectorData.GetSwitchPositions(ID);
                // Marks every position as defined: 3 positions give mask 0b111.
                definedPositions = (ushort)((1 << switchPositions) - 1);
            }

            for (switchPosition = 0; switchPosition < switchPositions; switchPosition++) {
                if ((definedPositions & (1 << switchPosition)) != 0) {
                    // AssignedCurve maps a switch position to a curve index, and that index
                    // selects the entries in DualRateLow and DualRateHigh.
                    curveAssigned = (byte)drExpo.AssignedCurve[switchPosition];

                    minAxis = (Int16)Math.Max(minAxis, drExpo.DualRateLow[curveAssigned]);
                    maxAxis = (Int16)Math.Max(maxAxis, drExpo.DualRateHigh[curveAssigned]);
                }
            }
        }

        /// <summary>
        /// Packets the parser cannot decode are dropped without any reply. Each recognised command
        /// updates state, sends its acknowledgement and mostly renews the inbound watchdog.
        /// </summary>
        void HandleFwdPgmEvent(RawFwdPgmReturn evt) {
            FwdPgmReturn returnedMessage = FwdPgmParser.ParsePacket(evt);
            if (returnedMessage == null)
                return;
            switch (returnedMessage.fwdRx) {
                // A receiver heartbeat only renews the watchdog and sends no reply.
                case FwdPgmRx.Cmd.HEART:
                    UpdateInTimer(IN_TIMEOUT);
                    break;
                case FwdPgmRx.Cmd.INITACK:
                    _deviceInfo = ((STRU_FWD_INITACK)returnedMessage).Copy();

                    // Receivers at protocol version 16 or above are marked Connected, sent session
                    // info as ACKSES and put under the watchdog. Older ones get none of this, yet
                    // ConnectionEstablished is still posted.
                    if (_deviceInfo.rxFwdProgVersion >= 16) {
                        UIState = EUIState.Connected;
                        FwdSessionInfo(FwdPgmTx.ACKSES);
                        UpdateInTimer(IN_TIMEOUT);
                    }
                    Application.SynchronizationContext.Post(_ => {
                        ConnectionEstablished?.Invoke(this, EventArgs.Empty);
                    }, null);

                    break;
                case FwdPgmRx.Cmd.NEWPAGE:
                    STRU_FWD_NEWPAGE newPage = (STRU_FWD_NEWPAGE)returnedMessage;
                    // A new page discards all previous line data. pageLines stays 0 until
                    // FIELDINFO packets arrive.
                    _fwdPage = new STRU_FWD_PAGE();
                    _fwdPage.page = newPage.page;
                    _fwdPage.pageTitleID = newPage.pageTitleID;
                    _fwdPage.prevPageID = newPage.prevPageID;
                    _fwdPage.nextPageID = newPage.nextPageID;
                    _fwdPage.parentPageID = newPage.parentPageID;

                    if(_sessionParentPageID == 0) {
                        if (newPage.parentPageID != 0)
                            _sessionParentPageID = _fwdPage.parentPageID;
                        else
                            _sessionParentPageID = _fwdPage.page;
                    }

                    _fwdPage.pageLines = 0;
                    // Acknowledges with PRCVD and the page ID. CancelOutTimer then ends the
                    // navigation deadline and any pending NAV resend. Handlers receive the parsed
                    // packet, not _fwdPage.
                    FwdSimple(FwdPgmTx.PRCVD, 4, _fwdPage.page, 0);
                    UpdateInTimer(IN_TIMEOUT);
                    CancelOutTimer();
                    Application.SynchronizationContext.Post(_ => {
                        NewPageReceived?.Invoke(this, (FwdPgmReturn)newPage);
                    }, null);

                    break;
                case FwdPgmRx.Cmd.FIELDINFO:
                    STRU_FWD_FIELDINFO fieldInfo = (STRU_FWD_FIELDINFO)returnedMessage;
                    if (_fwdPage.page == fieldInfo.page) {
                        if (fieldInfo.pageLine < 7) {
                            byte pageLine = fieldInfo.pageLine;

                            //Update page lines
                            if (pageLine >= _fwdPage.pageLines)
                                _fwdPage.pageLines = (byte)(pageLine + 1);

                            _fwdPage.line[pageLine].occupied = 1;
                            // Splits the mode byte. Bit 0x80 is signed, 0x40 scroll and 0x20
                            // on-exit, and units keep bits 0x1C unshifted. Mode 0xC8 gives signed
                            // 1, scroll 1, on-exit 0 and units 0x08.
                            _fwdPage.line[pageLine].modeSigned = ((fieldInfo.mode & 0x80) != 0) ? (byte)1 : (byte)0;
                            _fwdPage.line[pageLine].modeScroll = ((fieldInfo.mode & 0x40) != 0) ? (byte)1 : (byte)0;
                            _fwdPage.line[pageLine].modeOnExit = ((fieldInfo.mode & 0x20) != 0) ? (byte)1 : (byte)0;
                            _fwdPage.line[pageLine].modeUnits = (byte)(fieldInfo.mode & 0x1C);
                            _fwdPage.line[pageLine].promptID = fieldInfo.promptID;
                            _fwdPage.line[pageLine].variableID = fieldInfo.variableID;

                            if (_fwdPage.line[(int)pageLine].modeSigned == 1) {
                                _fwdPage.line[pageLine].minValue = fieldInfo.minValue;
                                _fwdPage.line[pageLine].maxValue = fieldInfo.maxValue;
                            }
                            else {
                                _fwdPage.line[pageLine].minValue = (UInt16)fieldInfo.minValue;
                                _fwdPage.line[pageLine].maxValue = (UInt16)fieldInfo.maxValue;
                            }

                            _fwdPage.line[pageLine].defaultValue = fieldInfo.defaultValue;
                        }

                        // Acknowledges with LRCVD, the page and the line number.
                        FwdSimple(FwdPgmTx.LRCVD, 6, fieldInfo.page, fieldInfo.pageLine);
                        Application.SynchronizationContext.Post(_ => {
                            FieldInfoReceived?.Invoke(this, fieldInfo);
                        }, null);
                    }

                    UpdateInTimer(IN_TIMEOUT);
                    break;
                case FwdPgmRx.Cmd.FIELDVALUE:
                    STRU_FWD_FIELDVALUE fieldValue = (STRU_FWD_FIELDVALUE)returnedMessage;
                    // Values are matched by variable ID, not by line. A value for another page or
                    // an unknown ID gets no acknowledgement and does not renew the watchdog.
                    if (_fwdPage.page == fieldValue.page) {
                        int index = IndexOf(fieldValue.variableID);
                        if (index >= 0) {
                            UInt16 wPosition = (UInt16)index;
                            int cValue = fieldValue.currentValue;
                            // On signed lines the low 16 bits are reread as a short, so 0xFFFE is
                            // stored as -2. Unsigned lines keep the raw value.
                            if (_fwdPage.line[wPosition].modeSigned == 1) {
                                short temp = (short)fieldValue.currentValue;
                                cValue = (int)temp;
                            }
                            _fwdPage.line[wPosition].currentValue = cValue;
                            // Acknowledges with VRCVD, the page and the variable ID.
                            FwdSimple(FwdPgmTx.VRCVD, 6, fieldValue.page, fieldValue.variableID);
                            UpdateInTimer(IN_TIMEOUT);
                            Application.SynchronizationContext.Post(_ => {
                                FieldValueUpdated?.Invoke(this, fieldValue);
                            }, null);
                        }
                    }
                    break;
                case FwdPgmRx.Cmd.CHAN_ASSIGN_ACK:

                    STRU_FWD_CHANASSIGN_ACK assignAck = (STRU_FWD_CHANASSIGN_ACK)returnedMessage;
                    // From version 18 the request mask is built little-endian from four bytes:
                    // [0x15,0,0,0] gives 0x15. Bit 0x01 asks for CASGN, 0x02 for CABST, 0x04 for
                    // CTGAN, 0x08 for CSUBT and 0x10 for the balance curve. Older receivers get
                    // 0x000B, which is CASGN, CABST and CSUBT.
                    uint requestMask = UInt32.MaxValue;
                    if (_deviceInfo.rxFwdProgVersion >= 18) {
                        requestMask = assignAck.requestMask[3];
                        requestMask <<= 8;
                        requestMask |= assignAck.requestMask[2];
                        requestMask <<= 8;
                        requestMask |= assignAck.requestMask[1];
                        requestMask <<= 8;
                        requestMask |= assignAck.requestMask[0];
                    }
                    else {
                        //Provide old code default;
                        requestMask = 0x000B;
                    }
                    // Without a servo the defaults below stand. Flags 0x0010 selects no dual-rate
                    // axis, so CABST is sent from limits 0 and 4095.
                    IServo servo = ChannelUtils.GetServo(assignAck.outputServo);

                    //Set defaults, overriden below
                    UInt16 fwdMin = 0;
                    UInt16 fwdMax = 4095;
                    Int16 travelMin = -100;
                    Int16 travelMax = 100;
                    Int16 subTrim = 0;

                    UInt16 flags = 0x0010;
                    if (servo != null) {

                        fwdMin = (UInt16)servo.AbsLimitLow;
                        fwdMax = (UInt16)servo.AbsLimitHigh;

                        travelMin = (Int16)servo.TravelLimitLow;
                        travelMax = (Int16)servo.TravelLimitHigh;

                        subTrim = (Int16)servo.SubTrim;

                        flags = GetAxis(servo);
                    }

                    UInt16 field1 = 0;
                    UInt16 field2 = 0;

                    // Places the output number in both bytes, so servo 3 gives 0x0303.
                    UInt16 portEndpoint = assignAck.outputServo;//port
                    portEndpoint <<= 8;
                    portEndpoint |= assignAck.outputServo; //endpoint

                    // Shifting 0 has no effect, so axis ends up equal to flags.
                    UInt16 axis = 0;
                    axis <<= 8;
                    axis |= flags;

                    if ((requestMask & 0x01) != 0) {
                        FwdSimple(FwdPgmTx.CASGN, 6, portEndpoint, axis);
                    }
                    //Intentionally allow both the travel limit and fwd limit to go out on the same message
                    if ((requestMask & 0x04) != 0) {
                        // Sends the negated lower travel limit and the upper one: travel -100..100
                        // gives field1 100 and field2 100.
                        field1 = (UInt16)(0 - travelMin);
                        field2 = (UInt16)(travelMax);
                        FwdSimple(FwdPgmTx.CTGAN, 6, field1, field2);
                    }

                    if ((requestMask & 0x02) != 0) {
                        // Absolute limits changed from 0..4095 are sent directly. Otherwise the
                        // low three flag bits decide whether the limits come from dual rates.
                        if ((fwdMin != 0) || (fwdMax != 4095)) {
                            field1 = ServoRangeMap.PulseTo2048(fwdMin);
                            field2 = ServoRangeMap.PulseTo2048(fwdMax);
                            FwdSimple(FwdPgmTx.CABST, 6, field1, field2);
                        }
                        else {
                            // Each pair of locals holds the min and max returned by the
                            // getSurfaceMinMax call it is passed to, whatever its name. The first
                            // pair is aileron, the second elevator and the third rudder.
                            short g_monoAileronValue = 0, g_elevatorMaxFwdAdj = 0;
                            short g_monoElevatorValue = 0, g_aileronMaxFwdAdj = 0, g_rudderMinFwdAdj = 0, g_rudderMaxFwdAdj = 0;
                            int left = 0, right = 0;
                            if ((flags & 0x07) == 0)  //Use pulse low/high
                            {
                                field1 = ServoRangeMap.PulseTo2048(fwdMin);
                                field2 = ServoRangeMap.PulseTo2048(fwdMax);
                                FwdSimple(FwdPgmTx.CABST, 6, field1, field2);
                            }
                            else {
                                if ((flags & 1) != 0)//axis Aileron
                                {
                                    getSurfaceMinMax(ref g_monoAileronValue, ref g_elevatorMaxFwdAdj, DEVID.SERVO_AIL_DR_EXPO);
                                }
                                if ((flags & 2) != 0)//axis Elevator
                                {
                                    getSurfaceMinMax(ref g_aileronMaxFwdAdj, ref g_rudderMinFwdAdj, DEVID.SERVO_ELE_DR_EXPO);
                                }
                                if ((flags & 4) != 0)//axis Rudder
                                {
                                    getSurfaceMinMax(ref g_monoElevatorValue, ref g_rudderMaxFwdAdj, DEVID.SERVO_RUD_DR_EXPO);
                                }

                                // With both aileron and elevator set, each rate is weighted by 75
                                // × travel / 10000 and the two sides are summed. Each sum is
                                // scaled by 1364/100, then twice 30000 × travel / 10000 and the
                                // 2048 offset are added.
                                if (((flags & 1) != 0) && ((flags & 2) != 0)) {
                                    g_monoAileronValue = (Int16)((75 * g_monoAileronValue * travelMin) / 10000);
                                    g_elevatorMaxFwdAdj = (Int16)((75 * g_elevatorMaxFwdAdj * travelMax) / 10000);
                                    g_aileronMaxFwdAdj = (Int16)((75 * g_aileronMaxFwdAdj * travelMin) / 10000);
                                    g_rudderMinFwdAdj = (Int16)((75 * g_rudderMinFwdAdj * travelMax) / 10000);

                                    left = g_monoAileronValue + g_aileronMaxFwdAdj;
                                    left *= 1364;
                                    left /= 100;
                                    int tempValue = (30000 * travelMin) / 10000;
                                    left += tempValue + tempValue;
                                    left = 2048 + left;

                                    right = g_elevatorMaxFwdAdj + g_rudderMinFwdAdj;
                                    right *= 1364;
                                    right /= 100;
                                    tempValue = (30000 * travelMax) / 10000;
                                    right += tempValue + tempValue;
                                    right = 2048 + right;
                                }
                                else if (((flags & 4) != 0) && ((flags & 2) != 0)) {
                                    g_monoElevatorValue = (Int16)((50 * g_monoElevatorValue * travelMin) / 10000);
                                    g_rudderMaxFwdAdj = (Int16)((50 * g_rudderMaxFwdAdj * travelMax) / 10000);
                                    g_aileronMaxFwdAdj = (Int16)((50 * g_aileronMaxFwdAdj * travelMin) / 10000);
                                    g_rudderMinFwdAdj = (Int16)((50 * g_rudderMinFwdAdj * travelMax) / 10000);

                                    left = g_aileronMaxFwdAdj + g_monoElevatorValue;
                                    left *= 1364;
                                    left /= 100;
                                    int tempValue = (20000 * travelMin) / 10000;
                                    left += tempValue + tempValue;
                                    left = 2048 + left;

                                    right = g_rudderMinFwdAdj + g_rudderMaxFwdAdj;
                                    right *= 1364;
                                    right /= 100;
                                    tempValue = (20000 * travelMax) / 10000;
                                    right += tempValue + tempValue;
                                    right = 2048 + right;
                                }
                                else {
                                    // Any other mix of axes adds each set axis at weight 100 and a
                                    // single 40000 term. For aileron alone with both rates 100 and
                                    // travel -100..100: left = -100 × 1364 / 100 - 400 + 2048 =
                                    // 284, and right = 1364 + 400 + 2048 = 3812.
                                    if ((flags & 1) != 0)//Aileron
                                    {
                                        g_monoAileronValue = (Int16)((100 * g_monoAileronValue * travelMin) / 10000);
                                        g_elevatorMaxFwdAdj = (Int16)((100 * g_elevatorMaxFwdAdj * travelMax) / 10000);
                                        left += g_monoAileronValue;
                                        right += g_elevatorMaxFwdAdj;
                                    }
                                    if ((flags & 2) != 0) //Elevator
                                    {
                                        g_aileronMaxFwdAdj = (Int16)((100 * g_aileronMaxFwdAdj * travelMin) / 10000);
                                        g_rudderMinFwdAdj = (Int16)((100 * g_rudderMinFwdAdj * travelMax) / 10000);
                                        left += g_aileronMaxFwdAdj;
                                        right += g_rudderMinFwdAdj;
                                    }
                                    if ((flags & 4) != 0)//Rudder
                                    {
                                        g_monoElevatorValue = (Int16)((100 * g_monoElevatorValue * travelMin) / 10000);
                                        g_rudderMaxFwdAdj = (Int16)((100 * g_rudderMaxFwdAdj * travelMax) / 10000);
                                        left += g_monoElevatorValue;
                                        right += g_rudderMaxFwdAdj;
                                    }
                                    left *= 1364;
                                    left /= 100;
                                    int tempValue = (40000 * travelMin) / 10000;
                                    left += tempValue;
                                    left = 2048 + left;

                                    right *= 1364;
                                    right /= 100;
                                    tempValue = (40000 * travelMax) / 10000;
                                    right += tempValue;
                                    right = 2048 + right;
                                }
                                // Sub-trim shifts both ends. Only the low end is clamped at 0 and
                                // only the high end at 4095 before conversion.
                                left += subTrim;
                                if (left < 0)
                                    left = 0;
                                right += subTrim;
                                if (right > 4095)
                                    right = 4095;

                                field1 = ServoRangeMap.PulseTo2048((UInt16)left);
                                field2 = ServoRangeMap.PulseTo2048((UInt16)right);
                                FwdSimple(FwdPgmTx.CABST, 6, field1, field2);
                            }
                        }
                    }

                    // The curve is sent only when bit 0x10 is requested and a servo exists. A
                    // balanceSize outside 3..17 sends nothing.
                    if (((requestMask & 0x10) != 0) && (servo != null)) {
                        UInt32 fwdCurveData;
                        UInt16[] curveX = new UInt16[17];
                        UInt16[] curveY = new UInt16[17];
                        Byte totalCurvePoints; //1-7
                        Byte hasTwoRules;

                        var iCurve = servo.Balance;
                        var smoother = new CurveSmoother() { Curve = iCurve.ToSupportCurve() };

                        // At most 7 points are sent, however large balanceSize is.
                        if ((assignAck.balanceSize >= 3) && (assignAck.balanceSize <= 17)) {
                            //Map Active Points
                            if (assignAck.balanceSize >= 7)
                                totalCurvePoints = 7;
                            else
                                totalCurvePoints = assignAck.balanceSize;

                            // Seven or more points take the first seven balance points directly,
                            // each converted from 0..4095 to percent.
                            if (assignAck.balanceSize >= 7) {
                                for (int i = 0; i < 7; i++) {
                                    //0 point is min, maxPoints is max.  i is x value passed to function
                                    curveX[i] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.XValues[i]));
                                    curveY[i] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.YValues[i]));
                                }
                            }
                            else {
                                totalCurvePoints = assignAck.balanceSize;

                                // The valid-point count is the low 5 bits of Points. The end
                                // points always come from the first and last valid balance points.
                                byte validPoints = (byte)(iCurve.Points & 0x1F);
                                curveX[0] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.XValues[0]));
                                curveY[0] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.YValues[0]));
                                curveX[totalCurvePoints - 1] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.XValues[validPoints - 1]));
                                curveY[totalCurvePoints - 1] = (UInt16)(mkFwdCurvePct((UInt16)iCurve.YValues[validPoints - 1]));

                                //Walk through and see if 'full' model.  If so use interpolation to calc balance 
                                UInt16 xValue;  //used as x-axis value no matter which rule-set applied

                                hasTwoRules = 0;

                                //Determine if there are two rules being applied
                                for (UInt16 i1 = 0; i1 < validPoints; i1++) {
                                    if (iCurve.XValues[i1] != iCurve.YValues[i1]) {
                                        hasTwoRules = 1;
                                        break;
                                    }
                                }

                                //No changing of X-value, is weighted by pos/neg axis
                                if (hasTwoRules == 0) {
                                    // An all-diagonal curve gets evenly spaced middle points with
                                    // Y equal to X. With 5 points they are -75, 0 and 75.
                                    for (UInt16 i1 = 1; i1 < (totalCurvePoints - 1); i1++) {
                                        curveX[i1] = (UInt16)(cps_linearInterpolation(i1, 0, -150, totalCurvePoints - 1, 150));
                                        curveY[i1] = curveX[i1];
                                    }
                                }
                                else {
                                    //Interpolates new x-value on normalized x pin
                                    for (UInt16 i1 = 1; i1 < (totalCurvePoints - 1); i1++) {
                                        // Middle points are spaced evenly over 0..4095. Y comes
                                        // from the smoothed curve at that position. X is rescaled
                                        // from 0..4095 to ±150 percent.
                                        xValue = (UInt16)(cps_linearInterpolation(i1, 0, 0, totalCurvePoints, 4095));
                                        // With 5 points, i1 = 1 gives xValue 1 × 4095 / 5 = 819,
                                        // and curveX becomes 819 × 300 / 4095 - 150 = -90.
                                        UInt16 temp2Byte = (UInt16)smoother.Smooth((short)xValue);

                                        curveX[i1] = (UInt16)(cps_linearInterpolation(xValue, 0, -150, 4095, 150));
                                        curveY[i1] = (UInt16)(mkFwdCurvePct(temp2Byte));
                                    }
                                }
                            }

                            //Now assemble the 3 32 bit values
                            //Walk from lowest x to highest x...
                            byte thisPoint = 0;
                            byte nextPoint;
                            // The walk starts at point 0 and sends one message per visited point.
                            // It stops after a point whose successor is 0, or after
                            // totalCurvePoints messages. An all-diagonal 5-point curve sends
                            // points 0 and 4 only.
                            for (byte i1 = 0; i1 < totalCurvePoints; i1++) {
                                nextPoint = fwdNextPoint(thisPoint, totalCurvePoints, curveX, curveY);
                                fwdCurveData = 0;
                                // Bits 0 to 6 hold this point, bits 7 to 13 the next point, bits
                                // 14 to 22 X and bits 23 to 31 Y. X and Y keep 9 bits of two's
                                // complement, so -150 is stored as 0x16A.
                                fwdCurveData |= (UInt32)(thisPoint & 0x7F);
                                fwdCurveData |= (UInt32)((nextPoint << 7) & 0x3F80);
                                fwdCurveData |= (((UInt32)(curveX[thisPoint]) << 14) & 0x7FC000);
                                fwdCurveData |= (((UInt32)(curveY[thisPoint]) << 23) & 0xFF800000);
                                Int16 curveField = (Int16)(fwdCurveData & 0xFFFF);
                                // Each 16-bit half is byte-swapped before sending, low half as
                                // field1 and high half as field2.
                                Int16 lowCurveData = (Int16)endian16((UInt16)curveField);
                                curveField = (Int16)((fwdCurveData >> 16) & 0xFFFF);
                                Int16 highCurveData = (Int16)endian16((UInt16)curveField);
                                FwdSimple(36, 6, (UInt16)lowCurveData, (UInt16)highCurveData);
                                thisPoint = nextPoint;
                                if (nextPoint == 0)
                                    i1 = (byte)(totalCurvePoints + 1);
                            }
                        }
                    }

                    if ((requestMask & 0x08) != 0) {
                        // Sends the sub-trim through To2048 with 4 bytes used.
                        field1 = (UInt16)(ServoRangeMap.To2048(subTrim));
                        field2 = 0;
                        FwdSimple(FwdPgmTx.CSUBT, 4, field1, field2);
                    }

                    // The watchdog is renewed after all replies to this request have been sent.
                    UpdateInTimer(IN_TIMEOUT);
                    break;
                case FwdPgmRx.Cmd.FWDRX_CAPABILITIES:
                    STRU_FWD_RXCAPS stru = (STRU_FWD_RXCAPS)returnedMessage;
                    // Bit 31 is always set on the stored word. Bit 0x40 is logged as 14-channel
                    // support and the low six bits as the PWM output count: 0x47 logs both with
                    // PWM 7.
                    RxCapabilities = stru.capabilities | 0x80000000;

                    SollazaLogger.WriteLine("fwdevt: FWDRX_CAPABILITIES");

                    if ((RxCapabilities & 0x40) == 0x40)
                        SollazaLogger.WriteLine("  14 Chan OK ");
                    uint pwmout = (RxCapabilities & 0x3F);
                    SollazaLogger.WriteLine($"  PWM Out = {pwmout}");

                    // Invoked directly rather than posted, so handlers run on the packet thread.
                    RxCapabilitiesChanged?.Invoke(this, RxCapabilities);
                    break;
                case FwdPgmRx.Cmd.TERM:
                    // A TERM while Idle only stops the outbound timers and raises no event.
                    if (UIState == EUIState.Idle) {
                        CancelOutTimer();
                        CancelHeartTimer();
                        break;
                    }
                    // Terminate replies with two TERMs and resets state. The watchdog restart then
                    // finds Idle when it fires and simply stops itself.
                    Terminate();
                    CancelOutTimer();
                    CancelHeartTimer();
                    UpdateInTimer(IN_TIMEOUT);
                    Application.SynchronizationContext.Post(_ => {
                        ConnectionTerminated?.Invoke(this, EventArgs.Empty);
                    }, null);
                    break;
            }
        }

        /// <summary>
        /// Builds the flag word used by CASGN and CABST from the servo's name, source and reverse
        /// setting, together with the model, wing and tail types in CPCache. The low bits 0x0001,
        /// 0x0002 and 0x0004 are aileron, elevator and rudder. Bit 0x0040 marks aux and channels 12
        /// to 16, 0x0008 a flight-mode source and 0x0010 a mixer-output source.
        /// </summary>
        public UInt16 GetAxis(IServo servo)
        {
            ModelType modelType = Globals.CPCache.AircraftType;
            WingType wingType = (WingType)Globals.CPCache.SubTypeA;
            TailType tailType = (TailType)Globals.CPCache.SubTypeB;

            UInt16 axis = 0;

            //Define the type of channel with axis
            switch (servo.Name) {
                case ChName.LEFT_AILERON:
                case ChName.LEFT_AILERON_RD:
                case ChName.LEFT_AILERON_2:
                case ChName.LEFT_AILERON_3:
                case ChName.LEFT_AILERON_4:
                case ChName.RGT_AILERON_RD:
                case ChName.RGT_AILERON_2:
                case ChName.LEFT_AILERON_RD_2:
                case ChName.RGT_AILERON_RD_2:
                    axis |= 0x0001;
                    break;
                // On the two delta wing types, reflex channels also get the elevator bit, and one
                // side gets 0x2000, chosen by wing type.
                case ChName.LEFT_AILERON_REFLEX:
                case ChName.LEFT_FWD_AILERON_REFLEX:
                    axis |= 0x0001;
                    if (modelType == ModelType.FIXED_WING) {
                        if (wingType == WingType.STANDARD_WING_DELTA) {
                            axis |= 0x0002;
                            if (servo.Name == ChName.LEFT_FWD_AILERON_REFLEX)
                                axis |= 0x2000;
                        }
                        if (wingType == WingType.STANDARD_DELTA_W_ELEVON) {
                            axis |= 0x0002;
                            if (servo.Name == ChName.LEFT_AILERON_REFLEX) {
                                axis |= 0x2000;
                            }
                        }
                    }
                    break;
                case ChName.ELEVATOR:
                    axis |= 0x0002;
                    break;
                case ChName.ELEVATOR_RD:
                case ChName.RGT_ELEVATOR_RD:
                    axis |= 0x0002;
                    // On fixed wings, V and inverted-V tails add the rudder bit. VEE marks
                    // ELEVATOR_RD with 0x2000 and inverted V marks RGT_ELEVATOR_RD with 0x4000.
                    // The single-servo V variants add the aileron bit instead, plus 0x1000 for the
                    // servo listed for that variant.
                    if (modelType == ModelType.FIXED_WING) {
                        if ((tailType == TailType.VEE) ||
                            (tailType == TailType.INV_VEE)) {
                            axis |= 0x0004;
                            if (tailType == TailType.VEE) {
                                if (servo.Name == ChName.ELEVATOR_RD)
                                    axis |= 0x2000;
                                if (servo.Name == ChName.RGT_ELEVATOR_RD)
                                    break; //no Expo
                            }
                            else if (tailType == TailType.INV_VEE) {
                                // The first test adds nothing, so only RGT_ELEVATOR_RD gets 0x4000
                                // here.
                                if ((servo.Name != ChName.ELEVATOR_RD) &&
                                    (servo.Name == ChName.RGT_ELEVATOR_RD)) {
                                    axis |= 0x4000;
                                }
                            }
                        }
                        else if ((tailType == TailType.ONE_V_TAIL_1) ||
                            (tailType == TailType.ONE_V_TAIL_2) ||
                            (tailType == TailType.ONE_INV_V_1) ||
                            (tailType == TailType.ONE_INV_V_2)) {
                            axis |= 0x0001;
                            if (((tailType == TailType.ONE_V_TAIL_1) && (servo.Name == ChName.ELEVATOR_RD)) ||
                                ((tailType == TailType.ONE_V_TAIL_2) && (servo.Name == ChName.RGT_ELEVATOR_RD)) ||
                                ((tailType == TailType.ONE_INV_V_1) && (servo.Name == ChName.ELEVATOR_RD)) ||
                                ((tailType == TailType.ONE_INV_V_2) && (servo.Name == ChName.RGT_ELEVATOR_RD))) {
                                axis |= 0x1000;
                            }
                        }
                    }
                    else if (modelType == ModelType.INV_FIXED_WING) {
                        // INV_FIXED_WING handles only V and inverted-V tails, marking ELEVATOR_RD
                        // with 0x2000 or 0x4000 respectively.
                        if ((tailType == TailType.VEE) ||
                            (tailType == TailType.INV_VEE)) {
                            axis |= 0x0004;
                            if (tailType == TailType.VEE) {
                                if ((servo.Name == ChName.ELEVATOR_RD))
                                    axis |= 0x2000;
                                else if ((servo.Name == ChName.RGT_ELEVATOR_RD)) {
                                    //no Expo
                                }
                            }
                            else if (tailType == TailType.INV_VEE) {
                                if ((servo.Name == ChName.ELEVATOR_RD)) {
                                    axis |= 0x4000;
                                }
                                else if ((servo.Name == ChName.RGT_ELEVATOR_RD)) {
                                    //no Expo
                                }
                            }
                        }
                    }

                    break;
                case ChName.RUDDER:
                case ChName.RUDDER_2:
                case ChName.RUDDER_3:
                    axis |= 0x0004;
                    break;
                case ChName.AUX_CHANNEL:
                case ChName.CHANNEL_12:
                case ChName.CHANNEL_13:
                case ChName.CHANNEL_14:
                case ChName.CHANNEL_15:
                case ChName.CHANNEL_16:
                    axis |= 0x0040;
                    break;
                default:
                    // Channels not named above are classified by their source: the flight-mode
                    // source or one of the listed mixer-output sources. Any other source adds
                    // nothing.
                    if (servo.SourceId == DEVID.MODEA_CURRENT_FLIGHT_MODE)
                        axis |= 0x0008;
                    else if ((servo.SourceId == DEVID.MIX_1_6_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_7_12_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_13_14_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_15_16_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_17_18_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_19_20_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_21_22_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_23_24_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_25_26_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_27_28_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_29_30_OUTPUTS) ||
                        (servo.SourceId == DEVID.MIX_31_32_OUTPUTS)) {
                        axis |= 0x0010;
                    }
                    break;
            }

            //Now work out the mix type.
            switch (servo.Name) {
                case ChName.LEFT_AILERON_REFLEX:
                case ChName.LEFT_AILERON_RD:
                    axis |= 0x0080;
                    break;
                case ChName.LEFT_AILERON_2:
                    axis |= 0x0080;
                    axis |= 0x0100;
                    break;
                case ChName.RGT_AILERON_2:
                    axis |= 0x0100;
                    break;
                case ChName.LEFT_AILERON_RD_2:
                    axis |= 0x0080;
                    axis |= 0x0200;
                    break;
                case ChName.RGT_AILERON_RD_2:
                    axis |= 0x0200;
                    break;
                case ChName.LEFT_AILERON_3:
                    axis |= 0x0080;
                    axis |= 0x0300;
                    break;
                case ChName.LEFT_AILERON_4:
                    axis |= 0x0300;
                    break;
                case ChName.ELEVATOR_RD:
                case ChName.RUDDER_2:
                    axis |= 0x0080;
                    break;
            }
            // Reverse adds 0x0020 and flips bits 0x1000, 0x2000 and 0x4000. ELEVATOR_RD on a
            // fixed-wing VEE tail gives 0x2086, which reversed becomes 0x20A6 and then 0x50A6.
            axis |= (UInt16)(servo.Reverse == 1 ? 0x0020 : 0);
            if ((axis & 0x0020) != 0)
                axis ^= 0x7000;
            return axis;
        }
        #endregion
    }
}
