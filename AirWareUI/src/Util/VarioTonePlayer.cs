/*
 * Plays pre-recorded square-wave clips through an Android SoundPool, picking one of 80 rising or
 * 80 falling clips from the sign and size of a signed rate. The Context constructor builds the
 * pool, copies the raw resource ids into per-direction tables and queues every clip for loading.
 * PlayTone then turns a rate into a direction and a clamped index and plays that clip, optionally
 * repeating it with a pause. The volume stored by SetVolume is shared by every later play. Loading
 * is asynchronous and nothing waits for it, so a tone requested right after construction may not
 * be ready yet.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Runtime;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets the class implement the Java listener interface, so it
    /// can register itself as the pool's load callback.
    /// </summary>
    public class VarioTonePlayer : Java.Lang.Object, SoundPool.IOnLoadCompleteListener
    {
        //sound 
        private SoundPool _soundPool;
        private Context _context;
        private Resources _resources;
        /// <summary>
        /// Sizes all four working arrays and must equal the length of both resource tables, because
        /// the copy and load loops read indexes 0 to 79 from them.
        /// </summary>
        private const int MAX_SOUNDS = 80;
        /// <summary>
        /// Holds the sample ids returned by SoundPool.Load, indexed by clamped rate; these are the
        /// ids Play expects, not resource ids.
        /// </summary>
        private readonly int[] _soundsUp = new int[MAX_SOUNDS];
        private readonly int[] _soundsDown = new int[MAX_SOUNDS];
        /// <summary>
        /// Holds raw resource ids copied from the square tables; AddSoundsToSoundPool passes them
        /// to Load.
        /// </summary>
        private int[] _soundIdsUp = new int[MAX_SOUNDS];
        private int[] _soundIdsDown = new int[MAX_SOUNDS];
        /// <summary>
        /// Applied equally to the left and right channels; SetVolume keeps it within 0 to 1.
        /// </summary>
        private float _volume = 1.0f;

        /// <summary>
        /// Falling clips in index order: entry i is the clip PlayTone uses for a negative rate
        /// whose magnitude clamps to i.
        /// </summary>
        private readonly int[] _squareIdsDown =
        {
            Resource.Raw.square_down_0_294_11025,
            Resource.Raw.square_down_1_293_11025,
            Resource.Raw.square_down_2_292_11025,
            Resource.Raw.square_down_3_291_11025,
            Resource.Raw.square_down_4_290_11025,
            Resource.Raw.square_down_5_289_11025,
            Resource.Raw.square_down_6_288_11025,
            Resource.Raw.square_down_7_287_11025,
            Resource.Raw.square_down_8_286_11025,
            Resource.Raw.square_down_9_285_11025,
            Resource.Raw.square_down_10_284_11025,
            Resource.Raw.square_down_11_283_11025,
            Resource.Raw.square_down_12_282_11025,
            Resource.Raw.square_down_13_281_11025,
            Resource.Raw.square_down_14_280_11025,
            Resource.Raw.square_down_15_279_11025,
            Resource.Raw.square_down_16_278_11025,
            Resource.Raw.square_down_17_277_11025,
            Resource.Raw.square_down_18_276_11025,
            Resource.Raw.square_down_19_275_11025,
            Resource.Raw.square_down_20_274_11025,
            Resource.Raw.square_down_21_273_11025,
            Resource.Raw.square_down_22_272_11025,
            Resource.Raw.square_down_23_271_11025,
            Resource.Raw.square_down_24_270_11025,
            Resource.Raw.square_down_25_269_11025,
            Resource.Raw.square_down_26_268_11025,
            Resource.Raw.square_down_27_267_11025,
            Resource.Raw.square_down_28_266_11025,
            Resource.Raw.square_down_29_265_11025,
            Resource.Raw.square_down_30_264_11025,
            Resource.Raw.square_down_31_263_11025,
            Resource.Raw.square_down_32_262_11025,
            Resource.Raw.square_down_33_261_11025,
            Resource.Raw.square_down_34_260_11025,
            Resource.Raw.square_down_35_259_11025,
            Resource.Raw.square_down_36_258_11025,
            Resource.Raw.square_down_37_257_11025,
            Resource.Raw.square_down_38_256_11025,
            Resource.Raw.square_down_39_255_11025,
            Resource.Raw.square_down_40_254_11025,
            Resource.Raw.square_down_41_253_11025,
            Resource.Raw.square_down_42_252_11025,
            Resource.Raw.square_down_43_251_11025,
            Resource.Raw.square_down_44_250_11025,
            Resource.Raw.square_down_45_249_11025,
            Resource.Raw.square_down_46_248_11025,
            Resource.Raw.square_down_47_247_11025,
            Resource.Raw.square_down_48_246_11025,
            Resource.Raw.square_down_49_245_11025,
            Resource.Raw.square_down_50_244_11025,
            Resource.Raw.square_down_51_243_11025,
            Resource.Raw.square_down_52_242_11025,
            Resource.Raw.square_down_53_241_11025,
            Resource.Raw.square_down_54_240_11025,
            Resource.Raw.square_down_55_239_11025,
            Resource.Raw.square_down_56_238_11025,
            Resource.Raw.square_down_57_237_11025,
            Resource.Raw.square_down_58_236_11025,
            Resource.Raw.square_down_59_235_11025,
            Resource.Raw.square_down_60_234_11025,
            Resource.Raw.square_down_61_233_11025,
            Resource.Raw.square_down_62_232_11025,
            Resource.Raw.square_down_63_231_11025,
            Resource.Raw.square_down_64_230_11025,
            Resource.Raw.square_down_65_229_11025,
            Resource.Raw.square_down_66_228_11025,
            Resource.Raw.square_down_67_227_11025,
            Resource.Raw.square_down_68_226_11025,
            Resource.Raw.square_down_69_225_11025,
            Resource.Raw.square_down_70_224_11025,
            Resource.Raw.square_down_71_223_11025,
            Resource.Raw.square_down_72_222_11025,
            Resource.Raw.square_down_73_221_11025,
            Resource.Raw.square_down_74_220_11025,
            Resource.Raw.square_down_75_219_11025,
            Resource.Raw.square_down_76_218_11025,
            Resource.Raw.square_down_77_217_11025,
            Resource.Raw.square_down_78_216_11025,
            Resource.Raw.square_down_79_215_11025
        };

        /// <summary>
        /// Rising clips in index order: entry i is the clip PlayTone uses for a rate of zero or
        /// more that clamps to i.
        /// </summary>
        private readonly int[] _squareIdsUp =
        {
            Resource.Raw.square_up_0_523_11025,
            Resource.Raw.square_up_1_575_11025,
            Resource.Raw.square_up_2_627_11025,
            Resource.Raw.square_up_3_679_11025,
            Resource.Raw.square_up_4_732_11025,
            Resource.Raw.square_up_5_784_11025,
            Resource.Raw.square_up_6_836_11025,
            Resource.Raw.square_up_7_889_11025,
            Resource.Raw.square_up_8_941_11025,
            Resource.Raw.square_up_9_993_11025,
            Resource.Raw.square_up_10_1046_11025,
            Resource.Raw.square_up_11_1098_11025,
            Resource.Raw.square_up_12_1150_11025,
            Resource.Raw.square_up_13_1202_11025,
            Resource.Raw.square_up_14_1255_11025,
            Resource.Raw.square_up_15_1307_11025,
            Resource.Raw.square_up_16_1359_11025,
            Resource.Raw.square_up_17_1412_11025,
            Resource.Raw.square_up_18_1464_11025,
            Resource.Raw.square_up_19_1516_11025,
            Resource.Raw.square_up_20_1569_11025,
            Resource.Raw.square_up_21_1621_11025,
            Resource.Raw.square_up_22_1673_11025,
            Resource.Raw.square_up_23_1725_11025,
            Resource.Raw.square_up_24_1778_11025,
            Resource.Raw.square_up_25_1830_11025,
            Resource.Raw.square_up_26_1882_11025,
            Resource.Raw.square_up_27_1935_11025,
            Resource.Raw.square_up_28_1987_11025,
            Resource.Raw.square_up_29_2039_11025,
            Resource.Raw.square_up_30_2092_11025,
            Resource.Raw.square_up_31_2144_11025,
            Resource.Raw.square_up_32_2196_11025,
            Resource.Raw.square_up_33_2248_11025,
            Resource.Raw.square_up_34_2301_11025,
            Resource.Raw.square_up_35_2353_11025,
            Resource.Raw.square_up_36_2405_11025,
            Resource.Raw.square_up_37_2458_11025,
            Resource.Raw.square_up_38_2510_11025,
            Resource.Raw.square_up_39_2562_11025,
            Resource.Raw.square_up_40_2615_11025,
            Resource.Raw.square_up_41_2667_11025,
            Resource.Raw.square_up_42_2719_11025,
            Resource.Raw.square_up_43_2771_11025,
            Resource.Raw.square_up_44_2824_11025,
            Resource.Raw.square_up_45_2876_11025,
            Resource.Raw.square_up_46_2928_11025,
            Resource.Raw.square_up_47_2981_11025,
            Resource.Raw.square_up_48_3033_11025,
            Resource.Raw.square_up_49_3085_11025,
            Resource.Raw.square_up_50_3138_11025,
            Resource.Raw.square_up_51_3190_11025,
            Resource.Raw.square_up_52_3242_11025,
            Resource.Raw.square_up_53_3294_11025,
            Resource.Raw.square_up_54_3347_11025,
            Resource.Raw.square_up_55_3399_11025,
            Resource.Raw.square_up_56_3451_11025,
            Resource.Raw.square_up_57_3504_11025,
            Resource.Raw.square_up_58_3556_11025,
            Resource.Raw.square_up_59_3608_11025,
            Resource.Raw.square_up_60_3661_11025,
            Resource.Raw.square_up_61_3713_11025,
            Resource.Raw.square_up_62_3765_11025,
            Resource.Raw.square_up_63_3817_11025,
            Resource.Raw.square_up_64_3870_11025,
            Resource.Raw.square_up_65_3922_11025,
            Resource.Raw.square_up_66_3974_11025,
            Resource.Raw.square_up_67_4027_11025,
            Resource.Raw.square_up_68_4079_11025,
            Resource.Raw.square_up_69_4131_11025,
            Resource.Raw.square_up_70_4184_11025,
            Resource.Raw.square_up_71_4236_11025,
            Resource.Raw.square_up_72_4288_11025,
            Resource.Raw.square_up_73_4340_11025,
            Resource.Raw.square_up_74_4393_11025,
            Resource.Raw.square_up_75_4445_11025,
            Resource.Raw.square_up_76_4497_11025,
            Resource.Raw.square_up_77_4550_11025,
            Resource.Raw.square_up_78_4602_11025,
            Resource.Raw.square_up_79_4654_11025
        };

        /// <summary>
        /// Builds no pool and loads no sounds; only the Context overload prepares the player for
        /// PlayTone.
        /// </summary>
        public VarioTonePlayer()
        {
        }

        public VarioTonePlayer(Context context)
        {
            // The context is stored before InitResources runs because AddSoundsToSoundPool loads
            // each clip through _context.
            _resources = context.Resources;
            _context = context;
            InitResources(context);
            Handle = context.Handle;
        }

        /// <summary>
        /// Used by the Xamarin runtime when a Java-side reference needs a managed wrapper; like the
        /// parameterless constructor, it builds no pool.
        /// </summary>
        public VarioTonePlayer(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        public IntPtr Handle { get; private set; }


        /// <summary>
        /// The order matters: the pool must exist before clips are loaded, and the resource ids
        /// must be copied before AddSoundsToSoundPool reads them.
        /// </summary>
        private void InitResources(Context context)
        {
            MakeSoundPool();
            GetSoundResources();
            AddSoundsToSoundPool();
        }

        private void GetSoundResources()
        {
            // Copies index for index, so the position of a clip in the square tables becomes its
            // rate index.
            for (int i = 0; i < MAX_SOUNDS; ++i)
            {
                _soundIdsUp[i] = _squareIdsUp[i];
                _soundIdsDown[i] = _squareIdsDown[i];
            }
        }

        private void MakeSoundPool()
        {
            var builder = new SoundPool.Builder();
            // With two streams, a third play that overlaps two others makes SoundPool stop one of
            // the running streams, for example when repeated tones overlap.
            builder.SetMaxStreams(2);

            // Notification usage tells Android how to route the clips and which volume settings
            // apply to them.
            var audioAttributes = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.Notification)
                    .Build();
            builder.SetAudioAttributes(audioAttributes);
            _soundPool = builder.Build();
            // Registered before any Load call so that completion callbacks for every clip reach
            // this object.
            _soundPool.SetOnLoadCompleteListener(this);
        }

        private void AddSoundsToSoundPool()
        {
            for (int i = 0; i < MAX_SOUNDS; ++i)
            {
                // Each call queues an asynchronous load at priority 1 and returns a sample id at
                // once; the loop queues 160 loads in total.
                _soundsUp[i] = _soundPool.Load(_context, _soundIdsUp[i], 1);
                _soundsDown[i] = _soundPool.Load(_context, _soundIdsDown[i], 1);
            }
        }

        /// <summary>
        /// The callback ignores the status and records nothing, so the player does not track which
        /// samples are ready.
        /// </summary>
        public void OnLoadComplete(SoundPool soundPool, int sampleId, int status)
        {
        }


        /// <summary>
        /// Returns 1 in every case. Examples: -5 plays falling clip 5, 0 plays rising clip 0, 120
        /// plays rising clip 79, and -200 plays falling clip 79. The clip plays numRepeats times,
        /// but a numRepeats of 0 or less still plays it once.
        /// </summary>
        public int PlayTone(int rateValue, int numRepeats = 1)
        {
            int ret = 1;
            var rate = rateValue;
            int direction = 1;

            if (rate < 0)
            {
                //negative is down so flip it
                direction = -1;
            }

            //change a -2 into 2
            rate *= direction;

            //make sure index valid
            if (rate < 0)
            {
                rate = 0;
            }
            else if (rate >= MAX_SOUNDS)
            {
                rate = MAX_SOUNDS - 1;
            }

            PlaySound(direction, rate);

            for (int i = 0; i < numRepeats - 1; ++i)
            {
                // Blocks the calling thread for 140 ms before each repeat, so three repeats hold
                // the caller for at least 280 ms; on the UI thread this stalls the interface.
                Task.Delay(140).Wait();
                PlaySound(direction, rate);
            }

            return ret;
        }

        private void PlaySound(int direction, int index)
        {
            int soundNumber;
            // Direction is only ever 1 or -1 when called from PlayTone, and index is already
            // clamped to 0 to 79.
            if (direction < 0)
            {
                soundNumber = _soundsDown[index];
            }
            else
            {
                soundNumber = _soundsUp[index];
            }

            // The arguments are equal left and right volume, priority 0, loop 0 (play once) and a
            // playback rate of 1.0 (normal speed); the stream id that Play returns is discarded.
            _soundPool.Play(soundNumber, _volume, _volume, 0, 0, 1.0f);
        }

        public int SetVolume(float volume)
        {
            // An out-of-range value is reset to 1.0 rather than clamped: 1.5 and -0.2 both become
            // 1.0, and NaN fails both comparisons and also becomes 1.0. The new value applies only
            // to later plays, not to streams already sounding. Always returns 0.
            _volume = volume >= 0.0f && volume <= 1.0 ? volume : 1.0f;
            return 0;
        }

        public float Volume()
        {
            // Returns the last value stored by SetVolume, or 1.0 if it was never called.
            return _volume;
        }
    }
}
