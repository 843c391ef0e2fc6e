/*
 * Spinner selector whose options are the DualRateChannelOption values, shown under names localized
 * for the device's default language.
 */
using Android.Content;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using AirWare.UI.Util;

namespace AirWare.UI.Controls {
    class DualRatesExponentialChannelSelectorControl : SelectorControl {

        public DualRatesExponentialChannelSelectorControl(Context context, IAttributeSet attrs) : base(context, attrs) {
        }

        protected override Dictionary<string, int> GetSpinnerOptions() {
            //use the current language for display
            string Lang = Java.Util.Locale.Default.Language;
            // Keys are display names and values are the enum integers; ToDictionary throws if two
            // options map to the same name.
            return Enum.GetValues(typeof(DualRateChannelOption)).Cast<DualRateChannelOption>().ToDictionary(enumValue => Utils.GetSwitchLangValue(enumValue.ToString(), Lang), enumValue => (int)enumValue);
        }

    }

}
