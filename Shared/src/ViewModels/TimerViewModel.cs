/*
 * Editable state for one timer: mode, display, countdown length, start and reset switch settings,
 * and a name, plus the enums and byte constants used to encode them. NewTimer1 and NewTimer2 build
 * the two stock timers, and Copy produces an independent instance. The voice and vox constants are
 * single-bit masks combined in one byte. The TimerStart constants are plain codes stored in
 * StartEvent.
 */
using IXInterface.Constants;
using System;

namespace Shared.ViewModels
{
    public class TimerViewModel
    {
        /// <summary>
        /// Numeric values: Timer and Countup are 0, Telem and Telemetry are 1, and Always is 2.
        /// </summary>
        public enum Display
        {
            Timer,
            Telem,

            /// <summary>
            /// Names the rest of the program uses; one for a member above has its value,
            /// the others are numbered on. Countup is the timer display (the dashboard's timer
            /// clears on a long press unless it shows telemetry).
            /// </summary>
            Always = 2,
            Countup = Timer,
            Telemetry = Telem
        }

        [Flags]
        public enum Alert
        {
            NoAlert = 0x00,
            Tone = 0x01,
            Voice = 0x02,
            Vibe = 0x03
        }

        /// <summary>
        /// Numeric values: Disabled and Off are 0, Up and ElapsedTimerFull are 1, and Down and
        /// Countdown are 2.
        /// </summary>
        public enum Mode
        {
            Disabled,
            Up,
            Down,

            /// <summary>
            /// Names the rest of the program uses; one for a member above has its value,
            /// the others are numbered on.
            /// </summary>
            Countdown = Down,
            ElapsedTimerFull = Up,
            Off = Disabled
        }

        /// <summary>
        /// Example: 0x04 | 0x20 selects TimerVoiceEventOneMinute and TimerVoiceEventExpiration
        /// together in one byte.
        /// </summary>
        public const byte TimerVoiceEventEveryMinuteDown = 0x02;
        public const byte TimerVoiceEventOneMinute = 0x04;
        public const byte TimerVoiceEvent30Sec = 0x08;
        public const byte TimerVoiceEvent10Sec = 0x10;
        public const byte TimerVoiceEventExpiration = 0x20;
        public const byte TimerVoiceEventEveryMinuteUp = 0x40;
        public const byte TimerVoiceEvent20Sec = 0x80;

        /// <summary>
        /// Each constant is one bit, from bit 0 to bit 5, so start, stop and reset can each have
        /// tone, voice or both.
        /// </summary>
        public const byte TimerVoxEvent1StartTone = 0x01;
        public const byte TimerVoxEvent1StartVoice = 0x02;
        public const byte TimerVoxEvent1StopTone = 0x04;
        public const byte TimerVoxEvent1StopVoice = 0x08;
        public const byte TimerVoxEvent1ResetTone = 0x10;
        public const byte TimerVoxEvent1ResetVoice = 0x20;

        /// <summary>
        /// These are codes, not bits: StartEvent holds exactly one of these values, from 0 to 6.
        /// </summary>
        public const byte TimerStartClick = 0;
        public const byte TimerStartAnalog = 1;
        public const byte TimerStartRunWhenAbove = 2;
        public const byte TimerStartSwitch = 3;
        public const byte TimerStartRunWhenSwitched = 4;
        public const byte TimerStartRoller = 5;
        public const byte TimerStartRunWhenBelow = 6;

        public int Count;
        public Mode TimerMode;
        public Display DisplayType;
        public string TelemMacro;
        /// <summary>
        /// Countdown length split into minutes and seconds; NewTimer1 sets 5 and 0, which is 5:00.
        /// </summary>
        public uint DownMinutes, DownSeconds;
        public bool IsOneTime;
        public DEVID SwitchSource;
        public int[] SwitchActivePosition;
        public byte StartEvent;
        public short StartThreshold;
        public String Name;
        public DEVID ClearSwitchSource;

        public bool shouldTimerStart = true;
        /// <summary>
        /// Bit 0 is clear and bits 1 to 15 are set.
        /// </summary>
        public ushort ClearActivePosition = 0xFFFE;
        public bool ShouldTimerReset = true;

        public TimerViewModel Copy()
        {
            // MemberwiseClone copies every field shallowly. Strings can stay shared, but the array
            // is cloned on the next line so the two timers do not share positions.
            var copy = (TimerViewModel)MemberwiseClone();
            // SwitchActivePosition must not be null. Both factory methods set it, but the default
            // constructor leaves it null.
            copy.SwitchActivePosition = (int[])SwitchActivePosition.Clone();
            return copy;
        }

        public static TimerViewModel NewTimer1()
        {
            TimerViewModel viewModel = new TimerViewModel();
            viewModel.Name = "Timer 1";
            viewModel.TimerMode = Mode.Down;
            viewModel.DownMinutes = 5;
            viewModel.DownSeconds = 0;
            viewModel.SwitchSource = DEVID.DEVID_SWC;
            // Set to an empty array rather than null, so Copy can clone it.
            viewModel.SwitchActivePosition = new int[] { };
            viewModel.IsOneTime = false;
            viewModel.StartEvent = TimerStartRunWhenAbove;
            // Threshold used together with the TimerStartRunWhenAbove start code set on the line
            // above.
            viewModel.StartThreshold = -1023;
            viewModel.DisplayType = Display.Timer;

            return viewModel;
        }

        /// <summary>
        /// Second stock timer: disabled, zero length, switch ECS with position 1 active, and
        /// threshold 0.
        /// </summary>
        public static TimerViewModel NewTimer2()
        {
            TimerViewModel viewModel = new TimerViewModel();
            viewModel.Name = "Timer 2";
            viewModel.TimerMode = Mode.Disabled;
            viewModel.DownMinutes = 0;
            viewModel.DownSeconds = 0;
            viewModel.SwitchSource = DEVID.DEVID_ECS;
            viewModel.SwitchActivePosition = new int[] { 1 };
            viewModel.IsOneTime = false;
            viewModel.StartEvent = TimerStartRunWhenAbove;
            viewModel.StartThreshold = 0;
            viewModel.DisplayType = Display.Timer;

            return viewModel;
        }
    }
}
