/*
 * Holds the description of one telemetry attribute: its display name, units, data type, input and
 * expected ranges, default value and trigger, voice alert and a list of macro names. Macros are
 * stored upper-cased, so the AddMacro and ContainsMacro checks ignore letter case. The first macro
 * added becomes MacroName. Copy builds a new instance from these values and re-adds each macro
 * through AddMacro.
 */
#nullable enable // enable null checking Xamarin:https://devblogs.microsoft.com/xamarin/nullable-reference-types-in-xamarin/

using AirWare.UI.Util;
using ModelLib.Audio_Events;
using System;
using System.Collections.Generic;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Describes one telemetry attribute: its display name, units, input and expected ranges,
    /// default value and trigger, voice alert and the macros that identify it.
    /// </summary>
    public class TelemAttributeInfo
    {
        public TeleAttributesDataType DataType { get; set; }
        /// <summary>
        /// AddMacro keeps this list upper-cased, free of duplicates and in the order the macros
        /// were first added.
        /// </summary>
        protected List<string> _macros { get; set; } = new List<string>();
        public string DisplayName { get; set; } = string.Empty;
        public UnitType Units { get; set; } = UnitType.NONE;
        public string WarningVoiceAlert { get; set; } = string.Empty;
        /// <summary>
        /// Both ranges start as 0 to 100 until the caller sets them.
        /// </summary>
        public Range InputRange { get; set; } = new Range(0, 100);
        public Range ExpectedRage { get; set; } = new Range(0, 100);
        public float DefaultValue { get; set; }
        public CompareableState DefaultTrigger { get; set; }

        /// <summary>
        /// The first macro added acts as the primary name; with no macros this is an empty string.
        /// </summary>
        public string MacroName => _macros.Count > 0 ? _macros[0] : string.Empty;
        public void AddMacro(string macro)
        {
            // Upper-casing before the duplicate check means "rpm" and "RPM" are stored once, as
            // "RPM".
            var m = macro.ToUpper();
            if (!_macros.Contains(m))
            {
                _macros.Add(m);

            }

        }

        public bool ContainsMacro(string macro)
        {
            // The argument is upper-cased the same way, so a lookup of "rpm" matches a stored
            // "RPM".
            return _macros.Contains(macro.ToUpper());

        }
        public TelemAttributeInfo Copy()
        {
            TelemAttributeInfo info = new TelemAttributeInfo
            {
                DisplayName = DisplayName,
                Units = Units,
                DataType = DataType,
                DefaultValue = DefaultValue,
                DefaultTrigger = DefaultTrigger,
                WarningVoiceAlert = WarningVoiceAlert,
                InputRange = InputRange.Copy(),
                ExpectedRage = ExpectedRage.Copy()
            };
            // Each macro is re-added through AddMacro, which keeps the source's order.
            foreach (string s in _macros)
            {
                info.AddMacro(s);
            }
            return info;

        }
    }
}
