/*
 * Works out a battery voltage in millivolts and a charge percentage. The voltage comes from the CP
 * link through Globals.ixCp when that read is allowed and succeeds, and otherwise from Android's
 * battery-changed broadcast. That voltage is mapped linearly onto a fixed mV range, while the
 * broadcast's level and scale give a second percentage. A feature flag picks which pair is
 * reported, but a low-battery threshold can override the reported percentage. All state is static
 * and shared across calls.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using IXInterface.CPComms;
using ModelLib.Audio_Events;
using Obderex.Toolbox;
using Obderex.Toolbox.StorageInterfaces;
using Shared;

namespace AirWare.UI.Util
{
  internal class BatteryUtils
  {
    private static int DEFAULT_PERCENT_THRESHOLD = 30;
    /// <summary>
    /// Ends of the linear voltage-to-percent mapping in mV, a 600 mV span; for example 3700 mV
    /// gives (3700 - 3400) / 600 = 50%.
    /// </summary>
    private static int _highBatteryScale = 4000;
    private static int _lowBatteryScale = 3400;
    /// <summary>
    /// Cleared after the first negative return from ReadWordsWithRetry, so every later call skips
    /// the CP and uses the broadcast voltage. Hibernation and exceptions leave it set.
    /// </summary>
    private static bool _tryCpForVoltage = true;
    /// <summary>
    /// Field descriptor passed to ReadWordsWithRetry, which fills the one-element buffer.
    /// </summary>
    private static IFieldData _fieldData = new FieldDataX
    {
      GroupId = 209,
      SubGroupId = 23
    };
    private static bool _firstTime = true;

    public static void CalcPercent(out int mV, out int percent)
    {
      var useCPvalue = false;
      var cpVoltage = 0;

      if (_tryCpForVoltage)
        try
        {
          short[] vals = new short[1];

          var hibernating = Globals.ixCp.hibernateActive();
          if (!hibernating)
          {
            var ret = Globals.ixCp.ReadWordsWithRetry(_fieldData, vals);
            if (ret >= 0)
            {
              // The ushort cast reads the word as unsigned, so values above 32767 stay positive.
              cpVoltage = (ushort)vals[0];
              useCPvalue = true;
            }
            else
            {
              _tryCpForVoltage = false;
            }
          }
          else // while hibernating, can't read CP
          {
            useCPvalue = false;
          }
        }
        catch (Exception ex)
        {
          useCPvalue = false;
        }


      var batteryFilter = new IntentFilter(Intent.ActionBatteryChanged);
      // Registering a null receiver only returns the current sticky battery intent and subscribes
      // to nothing.
      var batteryIntent = Application.Context.RegisterReceiver(null, batteryFilter);

      var batteryIntentVoltage = batteryIntent.GetIntExtra("voltage", -1);

      if (!useCPvalue) cpVoltage = batteryIntentVoltage;
      var level = batteryIntent.GetIntExtra("level", -1);
      var scale = batteryIntent.GetIntExtra("scale", -1);
      // Floored level/scale percentage; for example level 45 and scale 50 give 90.
      var batterypct = (int)Math.Floor(level * 100 / (double)scale);

      var range = _highBatteryScale - _lowBatteryScale;

      var subvalue = cpVoltage - _lowBatteryScale;
      // Keeps the division below from ever dividing by zero.
      if (range <= 0)
        range = 1000; // what to do if unit is operating off our specified range?

      if (subvalue < 0)
        subvalue = 0; // make sure we don't go out of range

      // Voltages above the range overshoot here; for example 4300 mV gives 900 / 600 = 150, which
      // is clamped to 100 below.
      var pct = (int)Math.Round(100 * subvalue / (double)range);

      if (pct > 100)
        pct = 100;

      // With the flag set, both values come from the broadcast even when a CP voltage was read.
      mV = Globals.Features.PreferUIBatteryPercentage ? batteryIntentVoltage : cpVoltage;
      percent = Globals.Features.PreferUIBatteryPercentage ? batterypct : pct;

      // The stored alarm percentage is consulted only with the flag set; otherwise the default of
      // 30 applies.
      var percentFieldValue = DEFAULT_PERCENT_THRESHOLD;
      if (Globals.Features.PreferUIBatteryPercentage)
        try
        {
          var config = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
          if (config != null) percentFieldValue = config.BatteryAlarmPercentage;
        }
        catch (Exception _)
        {
          percentFieldValue = DEFAULT_PERCENT_THRESHOLD;
        }

      // If either percentage is under the threshold, the lower one is reported whatever the flag
      // says; for example pct 25 and batterypct 60 with threshold 30 give 25.
      if (pct < percentFieldValue || batterypct < percentFieldValue)
        percent = Math.Min(pct, batterypct);
    }

    /// <summary>
    /// Appends one line per call to battDebug.csv, reopening the file each time. It logs the path
    /// only on the first call and logs write failures instead of throwing them.
    /// </summary>
    private static void WriteDebugLineAtomic(string input)
    {
      var dir = Globals.AirWareDataPath;
      var fullName = System.IO.Path.Combine(dir, "battDebug.csv");
      if (_firstTime) SollazaLogger.WriteLine("BATT: Path = " + fullName);
      _firstTime = false;
      try
      {
        using (var w = new System.IO.StreamWriter(fullName, true))
        {
          w.WriteLine(input);
        }
      }
      catch (Exception e)
      {
        SollazaLogger.WriteLine("Failed -----------------------------");
        SollazaLogger.WriteLine(e.Message);
      }
    }
  }
}
