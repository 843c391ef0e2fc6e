/*
 * Constraint layout row that shows one servo channel's label and lets the user edit its short and
 * long names. Each edit is written straight back to the servo cache. Construction inflates the
 * layout, finds the views and loads the names from the cache, and only then attaches the
 * text-changed handlers, so the initial load is not written back. The _inUpdate flag blocks
 * write-back whenever a name is set through ShortName or LongName. Destroy, Pause and Resume are
 * empty hooks for subclasses to override.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using IAServo = IXInterface.Model.IServo;


namespace AirWare.UI.Controls
{
    public class ChannelNamesControl : ConstraintLayout
    {
        /// <summary>
        /// These limits are applied to the edit fields through SetMaxLength in FindControls.
        /// </summary>
        private const int MAX_SHORT_NAME_LEN = 4;
        private const int MAX_LONG_NAME_LEN = 16;

        private Context _context;
        private TextView _nameLabel;
        private EditTextWithIcon _shortName, _longName;

        protected int ChannelNumber { get; set; }

        /// <summary>
        /// Maps ChannelNumber to a label string ID in _nameLabels. When more than 12 channels are
        /// displayed, channels 12 and 13 jump by 8 to indexes 20 and 21, the AUX13 and AUX14
        /// labels; otherwise they use entries 12 and 13. Any other out-of-range number is clamped
        /// into 0 to 21, so -3 gives index 0 and 30 gives 21.
        /// </summary>
        protected int ChannelNameId
        {
            get
            {
                var channel = ChannelNumber;
                if (channel == 12 || channel == 13)
                {
                    if (AirWare.UI.Util.Utils.MaxChannelsDisplayed > 12)
                        channel += 8;
                }
                if (channel < 0)
                    channel = 0;
                else if (channel >= _nameLabels.Count())
                    channel = _nameLabels.Count() - 1;
                return _nameLabels[channel];
            }
        }

        /// <summary>
        /// True while text is being set from code, so the TextChanged handlers skip writing to the
        /// cache.
        /// </summary>
        bool _inUpdate;

        public string ShortName
        {
            // Reads as empty until FindControls has located the edit views.
            get => _shortName == null ? string.Empty : _shortName.EditText.Text;
            set
            {
                if (_shortName != null)
                {
                    _inUpdate = true;
                    _shortName.EditText.Text = value;
                    _inUpdate = false;
                }
            }
        }

        public string LongName
        {
            get => _longName == null ? string.Empty : _longName.EditText.Text;
            set
            {
                if (_longName != null)
                {
                    _inUpdate = true;
                    _longName.EditText.Text = value;
                    _inUpdate = false;
                }
            }
        }

        /// <summary>
        /// Holds 22 label IDs indexed by channel. The last two are reached only through the 12/13
        /// remap in ChannelNameId.
        /// </summary>
        protected int[] _nameLabels = new int[]
        {
            Resource.String.AirWare_17057_13999,
            Resource.String.AirWare_17058_14004,
            Resource.String.AirWare_17059_14009,
            Resource.String.AirWare_17060_14014,
            Resource.String.AirWare_17061_14019,
            Resource.String.AirWare_17062_14024,
            Resource.String.AirWare_17063_14029,
            Resource.String.AirWare_17064_14034,
            Resource.String.AirWare_17065_14039,
            Resource.String.AirWare_17066_14044,
            Resource.String.AirWare_17067_69215,
            Resource.String.AirWare_17068_69230,
            Resource.String.AirWare_20309_24849,
            Resource.String.AirWare_20310_24854,
            Resource.String.AirWare_20311_24859,
            Resource.String.AirWare_20312_24864,
            Resource.String.AirWare_20313_24869,
            Resource.String.AirWare_20314_24874,
            Resource.String.AirWare_20315_24879,
            Resource.String.AirWare_20316_24884,
            Resource.String.AssignLabel_AUX13,
            Resource.String.AssignLabel_AUX14,
        };

        public ChannelNamesControl(Context context, int channelNumber) : base(context)
        {
            _context = context;
            ChannelNumber = channelNumber;
            InitializeView(context);
        }

        public ChannelNamesControl(Context context, IAttributeSet attrs, int channelNumber) : base(context, attrs, channelNumber)
        {
            _context = context;
            ChannelNumber = channelNumber;
            InitializeView(context);
        }

        void InitializeView(Context context)
        {
            // A failure is logged by its message, and the steps after it do not run. For example,
            // a failure in FindControls leaves no names loaded and no handlers attached.
            try
            {
                _context = context;
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                inflater.Inflate(Resource.Layout.ChannelNamesControl, this);
                FindControls();
                LoadNames();
                RegisterEventHandlers();
            }
            catch (Exception e)
            {
                Shared.SollazaLogger.WriteLine(e.Message ?? "");
            }
        }

        protected void FindControls()
        {
            _nameLabel = FindViewById<TextView>(Resource.Id.nameLabel);
            _nameLabel.Text = this.Resources.GetString(ChannelNameId);

            _shortName = FindViewById<EditTextWithIcon>(Resource.Id.shortName);
            _shortName.SetMaxLength(MAX_SHORT_NAME_LEN);

            _longName = FindViewById<EditTextWithIcon>(Resource.Id.longName);
            _longName.SetMaxLength(MAX_LONG_NAME_LEN);
        }

        protected void LoadNames()
        {
            try
            {
                // The channel number is cast to uint for the cache lookup. A null servo leaves the
                // fields as they were inflated.
                IAServo channel = Globals.CPCache.GetServo((uint)ChannelNumber);
                if (channel != null)
                {
                    string shortName = channel.NameShort;
                    string longName = channel.NameLong;

                    // A stored name that is null or empty falls back to a name derived from the
                    // servo through ChannelNameUtils.
                    if (string.IsNullOrEmpty(shortName))
                        shortName = AirWare.UI.Util.ChannelNameUtils.GetShortName(this.Resources, channel);

                    if (string.IsNullOrEmpty(longName))
                        longName = AirWare.UI.Util.ChannelNameUtils.GetFullName(this.Resources, channel);

                    ShortName = shortName;
                    LongName = longName;
                }
            }
            catch (Exception)
            {
                ShortName = "---";
                LongName = "---";
            }
        }

        protected void RegisterEventHandlers()
        {

            // A change in either field rewrites both names, because WriteServoNames stores the
            // current text of both.
            _shortName.TextChanged += (sender, e) =>
            {
                if (_inUpdate) return;

                WriteServoNames();
            };

            _longName.TextChanged += (sender, e) =>
            {
                if (_inUpdate) return;

                WriteServoNames();
            };
        }

        protected void WriteServoNames()
        {
            // Fetches the servo from the cache again, updates both names and stores it back under
            // the same channel number. A null servo writes nothing.
            IAServo channel = Globals.CPCache.GetServo((uint)ChannelNumber);
            if (channel != null)
            {
                channel.NameShort = ShortName;
                channel.NameLong = LongName;
                Globals.CPCache.SetServo(channel, (uint)ChannelNumber);
            }
        }

        public virtual void Destroy()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }
    }
}
