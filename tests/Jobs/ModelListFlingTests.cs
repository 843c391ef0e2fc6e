using Android.Views;
using AirWare.UI.Views;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found in the UI screens and mended.</summary>
    public class ModelListFlingTests
    {
        /// <summary>
        /// A downward fling on the model list is a swipe down (which opens the search bar at the
        /// top of the list), an upward one a swipe up, whichever way the finger drifts sideways.
        /// </summary>
        [Fact]
        public void AVerticalFlingOnTheModelListIsJudgedByItsVerticalDirection()
        {
            var activity = new ModelSelectActivity();
            var swipes = new System.Collections.Generic.List<ModelManipulationActivityBase.SwipeType>();
            activity.Swiped += (sender, e) => swipes.Add(e.SwType);
            activity.OnFling(new MotionEvent(MotionEventActions.Down, 100, 100), new MotionEvent(MotionEventActions.Up, 103, 300), 0, 1000);
            activity.OnFling(new MotionEvent(MotionEventActions.Down, 100, 300), new MotionEvent(MotionEventActions.Up, 97, 100), 0, -1000);
            Assert.Equal(new[] { ModelManipulationActivityBase.SwipeType.Down, ModelManipulationActivityBase.SwipeType.Up }, swipes);
        }

        /// <summary>The BNF model list judges a vertical fling the same way.</summary>
        [Fact]
        public void AVerticalFlingOnTheBnfModelListIsJudgedByItsVerticalDirection()
        {
            var activity = new SelectBnfModelActivity();
            var swipes = new System.Collections.Generic.List<SelectBnfModelActivity.SwipeType>();
            activity.Swiped += (sender, e) => swipes.Add(e.SwType);
            activity.OnFling(new MotionEvent(MotionEventActions.Down, 100, 100), new MotionEvent(MotionEventActions.Up, 103, 300), 0, 1000);
            activity.OnFling(new MotionEvent(MotionEventActions.Down, 100, 300), new MotionEvent(MotionEventActions.Up, 97, 100), 0, -1000);
            Assert.Equal(new[] { SelectBnfModelActivity.SwipeType.Down, SelectBnfModelActivity.SwipeType.Up }, swipes);
        }
    }
}
