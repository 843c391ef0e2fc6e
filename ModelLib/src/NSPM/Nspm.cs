/*
 * Loads model GUI settings from a JSON object and holds them, together with model-level data, in
 * NspmModel. NspmGui.Deserialize parses the text, sets scalar fields through JUtils with
 * fallbacks, and hands each nested section's token to that section's own Deserialize. Fixed-size
 * timer arrays are filled only up to the shorter of the JSON array and the field array. NspmModel
 * is a plain property container whose Gui starts as an empty NspmGui.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;

namespace ModelLib.NSPM
{
    public class NspmGui
    {
        /// <summary>
        /// Sizes of the rhythm and timer arrays. JSON entries beyond these counts are ignored.
        /// </summary>
        public const int SOLLAZA_TARGET_GUI_RHYTHM_TIMERS = 2;
        public const int SOLLAZA_TARGET_GUI_MODEL_TIMERS  = 2;
        public STRU_LCD_PALETTE   customPalette = new STRU_LCD_PALETTE();
        public byte               soundEnabled;
        public byte               trimDisplayMode;
        public byte               modelImage;
        public byte               allowMMIDedit;
        public byte               bindAlerts;
        public string             Name;
        public string             bnf;
        public string             Comment;
        public STRU_WARNING       warning                = new STRU_WARNING();
        /// <summary>
        /// Array slots start as null and get objects only when Deserialize finds matching JSON
        /// entries.
        /// </summary>
        public STRU_RHYTHM_TIMER[]    rhythm                 = new STRU_RHYTHM_TIMER[SOLLAZA_TARGET_GUI_RHYTHM_TIMERS];
        public STRU_TIMER[]           timer                  = new STRU_TIMER[SOLLAZA_TARGET_GUI_MODEL_TIMERS];
        public STRU_VTX           vtx                    = new STRU_VTX();
        public STRU_LAPTIMER       lapTimer                  = new STRU_LAPTIMER();
        public STRU_VOX_MODELINFO vox                    = new STRU_VOX_MODELINFO();
        public byte               chanDisplayMode;
        public byte               LEDdutyPercent;
        public byte               paletteID;
        public STRU_PREFLIGHT     chklist                = new STRU_PREFLIGHT();
        public STRU_FMNAMES       FMode_Names            = new STRU_FMNAMES();
        public STRU_TELEMETRY     tlm                    = new STRU_TELEMETRY();
        public string             telefile;
        public STRU_TICKERTAPE    tickerTape             = new STRU_TICKERTAPE();
        public STRU_MYLIST        myList                 = new STRU_MYLIST();


        public string Serialize()
        {
            return "{}"; //!LT
        }

        /// <summary>
        /// Throws if the value is not a JSON object. Absent keys keep the existing value, except
        /// telefile, which is reset to an empty string when its key is absent.
        /// </summary>
        public void Deserialize(string value)
        {
            var json = JObject.Parse(value);
            // Each read passes the current value as the fallback, so a missing key leaves the
            // field as it was.
            soundEnabled           = (byte)JUtils.GetUIntVal(json["soundEnabled"],           soundEnabled);
            trimDisplayMode        = (byte)JUtils.GetUIntVal(json["trimDisplayMode"],        trimDisplayMode);
            modelImage             = (byte)JUtils.GetUIntVal(json["modelImage"],             modelImage);
            allowMMIDedit          = (byte)JUtils.GetUIntVal(json["allowMMIDedit"],          allowMMIDedit);
            bindAlerts             = (byte)JUtils.GetUIntVal(json["bindAlerts"],             bindAlerts);
            chanDisplayMode        = (byte)JUtils.GetUIntVal(json["chanDisplayMode"],        chanDisplayMode);
            LEDdutyPercent         = (byte)JUtils.GetUIntVal(json["LEDdutyPercent"],         LEDdutyPercent);
            paletteID              = (byte)JUtils.GetUIntVal(json["paletteID"],              paletteID);
            // Nested sections are changed in place by their own Deserialize, which receives the
            // token for its key, possibly null.
            customPalette         .Deserialize      (json["customPalette"]);

            Name                   = JUtils.GetString  (json["Name"],                    Name);
            bnf                    = JUtils.GetString  (json["bnf"],                     bnf);
            Comment                = JUtils.GetString  (json["Comment"],                 Comment);
            warning         .Deserialize      (json["warning"]);
            // The explicit cast throws InvalidCastException if "rhythm" holds something other than
            // an array. A missing key yields null, and the array is then skipped.
            var jarr  = (Newtonsoft.Json.Linq.JArray)json["rhythm"];
            if (jarr != null)
            {
                // With 3 JSON entries and 2 slots, only 2 are read. With 1 entry, slot 1 keeps its
                // previous value.
                int loopCount = Math.Min(jarr.Count, rhythm.Length);
                for (int i=0; i<loopCount; i++)
                {
                    // Each read slot gets a new object, so earlier values in that slot are
                    // discarded, not merged.
                    rhythm[i]  = new STRU_RHYTHM_TIMER();
                    rhythm[i].Deserialize(jarr[i]);
                }
            }
            // Same rules as rhythm: the cast throws on a non-array, and a missing key leaves every
            // slot untouched.
            jarr  = (Newtonsoft.Json.Linq.JArray)json["timer"];
            if (jarr != null)
            {
                int loopCount = Math.Min(jarr.Count, timer.Length);
                for (int i=0; i < loopCount; i++)
                {
                    timer[i]  = new STRU_TIMER();
                    timer[i].Deserialize(jarr[i]);
                }
            }
            vtx                    .Deserialize            (json["vtx"]);
            lapTimer                   .Deserialize            (json["lapTimer"]);
            vox                    .Deserialize            (json["vox"]);
            chklist                .Deserialize            (json["chklist"]);
            FMode_Names            .Deserialize        (json["FMode_Names"]);
            tlm                    .Deserialize            (json["tlm"]);
            // This falls back to an empty string rather than the current value.
            telefile               = JUtils.GetString  (json["telefile"],                string.Empty);
            tickerTape             .Deserialize        (json["tickerTape"]);
            myList                 .Deserialize            (json["myList"]);

        }
    }


    public class NspmModel
    {
        /// <summary>
        /// Constant model format version, kept separately from the Version property, which holds
        /// whatever was set.
        /// </summary>
        public const int CurrentVersion = 1;
        public int                          Version        { get; set;}
        /// <summary>
        /// The internal setter allows only code in this assembly to assign it.
        /// </summary>
        public string                       Generator      { get; internal set; }
        public IXInterface.Constants.ModelType     Type           { get; set; }
        public string                       Name           { get; set; }
        public byte[]                       CreatingVersion{ get; set; }

        public IXInterface.Constants.DEVID         AutoTrim       { get; set; }
        public byte                         BindInfo       { get; set; }
        public byte                         EnableXPlusAccess             { get; set; }
        public byte                         TrainerAlertModes { get; set;}
        public byte                         UsbMode        { get; set; }
        public byte[]                       RFphaseTable   { get; set;  }
        public Int16[]                      TrainerAlert   { get; set; }
        public byte[]                       RawCache       { get; set; }
        public byte[]                       alternativeTrimCache { get; set;  }

        /// <summary>
        /// Starts as an empty NspmGui, so Gui is not null unless it is set to null.
        /// </summary>
        public NspmGui                      Gui            { get; set; } = new NspmGui();
    }
}
