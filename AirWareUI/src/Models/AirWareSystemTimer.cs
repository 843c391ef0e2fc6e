using System;
using Obderex.Toolbox.StorageInterfaces;

namespace AirWare.UI.Models
{
    /// <summary>
    /// The transmitter's running time, kept in storage under one fixed Id so it survives a
    /// restart; the application adds a second to TotalSeconds every second.
    /// </summary>
    public class AirWareSystemTimer : IStorable
    {
        public string Id { get; set; } = "ABC";
        public bool IsDeleted { get; set; }

        public long TotalSeconds { get; set; }

        /// <summary>
        /// When the application last started counting.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.Now;
    }
}
