using System.Collections.Generic;

namespace AirWare.UI
{
    /// <summary>
    /// The receivers a model's menu can be set up for; choosing one sets the monitor channel count
    /// and X-Plus.
    /// </summary>
    public class ReceiverList
    {
        public List<ReceiverInfo> Receivers { get; set; } = new List<ReceiverInfo>();

        public class ReceiverInfo
        {
            /// <summary>
            /// The receiver's name, as the model's menu setup stores it.
            /// </summary>
            public string Reciever { get; set; }

            /// <summary>
            /// Only active receivers are offered.
            /// </summary>
            public bool Active { get; set; }

            /// <summary>
            /// Channels to monitor with this receiver; 0 leaves the count as it is.
            /// </summary>
            public int MonitorChannels { get; set; }

            public bool X_Plus { get; set; }
        }
    }
}
