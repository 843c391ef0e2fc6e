/*
 * Keeps a shared set of on-screen telemetry warnings and tells listeners when it changes.
 * AddNewMessage runs under a lock and replaces any entry for the same warning type. It then drops
 * entries older than five seconds and adds the new one only if the stored configuration enables
 * popups. Finally it raises PropertyChanged with a text-to-position dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Obderex.Toolbox.StorageInterfaces;
using ModelLib.Audio_Events;
using System.Runtime.CompilerServices;

namespace AirWare.UI.Util
{
    public class ShowWarningOnScreen
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Keyed by warning type; each value holds the time added, the display text and the screen
        /// position.
        /// </summary>
        public Dictionary<string, System.Tuple<DateTime, string, int>> _WarningMsgList;
        private SystemConfigurationRequest _systemConfigurationRequest;
       
        private ShowWarningOnScreen()
        {
            _WarningMsgList = new Dictionary<string, System.Tuple<DateTime, string, int>>();
        }
        /// <summary>
        /// Created at type initialization, so GetInstance returns it directly; the locked check
        /// builds one only if the field is null.
        /// </summary>
        private static ShowWarningOnScreen _instance = new ShowWarningOnScreen();
        private static object syncLock = new object();
        private static object obj = new object();
        public static ShowWarningOnScreen GetInstance()
        {
            if (_instance == null)
                {
                    lock (syncLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ShowWarningOnScreen();
                        }
                    }
                }
                return _instance;
        }

        public void AddNewMessage(string warningType,string Text, int position)
        {
            lock (obj)
            {
                try
                {
                    // Storage is read on every message, so a changed popup setting applies from
                    // the next warning.
                    bool popupEnabled = ShowWarningOnScreen.GetInstance().IsPopupEnabled();
                    if (_WarningMsgList.ContainsKey(warningType))
                    {
                        // Removing first lets the Add below succeed for a repeated type and
                        // restarts its five-second window.
                        _WarningMsgList.Remove(warningType);
                    }
                    var dtNow = DateTime.Now;
                    // Example: of entries added 6 s and 3 s ago, the first is dropped and the
                    // second kept.
                    _WarningMsgList = _WarningMsgList.Where(x => dtNow.Subtract(x.Value.Item1).TotalSeconds < 5).ToDictionary(t => t.Key, t => t.Value);
                    if (popupEnabled)
                    {
                        _WarningMsgList.Add(warningType, System.Tuple.Create(dtNow, Text, position));
                    }
                    else {
                        _WarningMsgList.Clear();
                    }
                    // Keyed by text, so two live warnings with identical text make ToDictionary
                    // throw, and the empty catch then skips the event.
                    Dictionary<string, int> result = _WarningMsgList.Select(x => x.Value).ToDictionary(t=>t.Item2,t=>t.Item3);
                    OnPropertyChanged(result);
                }
                catch (Exception ex)
                {

                }
            }
        }
        public void OnPropertyChanged(Dictionary<string, int> MessageList)
        {
            // Listeners receive the message dictionary as the sender, not this object.
            PropertyChanged?.Invoke(MessageList, new PropertyChangedEventArgs(""));
        }
        public  bool IsPopupEnabled()
        {
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
            if(_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
                Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
            }
            return _systemConfigurationRequest.IsTelemetryWarningPopupEnable;

        }
    }
}
