using AirWare.UI.Views;
using Shared;
using UseCase.Boundary.RequestImplementations;

namespace AirWare.UI.Util
{
    class AnalogMonitorUtils
    {
        /// <summary>
        /// Runs the analog-monitor use case for one slot and returns the monitor it fills in; the
        /// result may be null if the use case sets nothing.
        /// </summary>
        public static AnalogMonitor GetMonitor(byte slotNumber)
        {

            // Create an object of type IUseCase.  Here we use the use case factory to create it based on the
            // use case's name.  Don't new up use cases explicitely in our code as the Use Case Factory
            // facilitates creation of mock use cases for testing.
            Obderex.Toolbox.Boundary.IUseCase uc = Obderex.Toolbox.Boundary.UseCaseFactory.GetUseCase(UseCase.Boundary.AirWareUseCase.GetAnalogMonitor.ToString());

             AnalogMonitorRequest request = new AnalogMonitorRequest()
            {
                SlotNumber = slotNumber
            };

            // Execute fills request.Monitor in place; the request is both input and output.
            uc.Execute(request);
            return request.Monitor;
        }

        /// <summary>
        /// Same pattern as GetMonitor, but for the single custom monitor, which takes no slot.
        /// </summary>
        public static CustomMonitor GetCustomMonitor()
        {
            Obderex.Toolbox.Boundary.IUseCase uc = Obderex.Toolbox.Boundary.UseCaseFactory.GetUseCase(UseCase.Boundary.AirWareUseCase.GetCustomMonitor.ToString());

            CustomMonitorRequest request = new CustomMonitorRequest();

            uc.Execute(request);
            return request.Monitor;
        }
    }
}
