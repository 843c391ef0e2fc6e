using System.Linq;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using Shared.Events;
using Xunit;

namespace Tests.ModelLib
{
    public class AudioEventsTests
    {
        /// <summary>
        /// A custom report's combo switch with the relation the screen stores for "either switch"
        /// (1) is on when only the second switch is in an active position.
        /// </summary>
        [Fact]
        public void ComboOfEitherSwitchIsOnWithTheSecondAlone()
        {
            var combo = new ComboSW { ConditionId1 = DEVID.NULL, ConditionId2 = DEVID.ID_SWITCH_A, ActivePositions2 = 1, Relation = 1 };

            Assert.True(new AudioEvents().CheckComboStatus(combo, new ButtonClickEvent { Button = DEVID.ID_SWITCH_A, Position = 0 }));
        }

        /// <summary>
        /// The audio events imported from another model (a copy) keep the volume set on an alert:
        /// timer 1's start alert at half volume stays at half volume.
        /// </summary>
        [Fact]
        public void ACopyKeepsTheVolumeOfItsAlerts()
        {
            var events = new AudioEvents(true);
            events.TimerReportList[0].TimerStart._IContent.Volume = 0.5;

            Assert.Equal(0.5, events.Copy().TimerReportList[0].TimerStart._IContent.Volume);
        }

        /// <summary>
        /// The audio events imported from another model keep its flight mode start warnings, as
        /// they keep its analog, servo and switch ones.
        /// </summary>
        [Fact]
        public void ACopyKeepsTheFlightModeStartWarnings()
        {
            var events = new AudioEvents(true);
            events.ModelStartWarningList.FlightModesList.Add(new ModelStartFlightMode { FlightModeNumber = 2, Enable = true });

            var copied = events.Copy().ModelStartWarningList.FlightModesList.Single();
            Assert.Equal(2, copied.FlightModeNumber);
            Assert.True(copied.Enable);
        }
    }
}
