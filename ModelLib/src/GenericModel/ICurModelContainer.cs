using ModelLib.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.DataStructures;
using Shared.Records;
using Shared.ViewModels;

namespace ModelLib.GenericModel
{
    /// <summary>
    /// This interface represents a hardware independant representation of a Model Type.
    /// 
    /// Some of its methods have already been implmented by the base-class <see cref="AbstractGenericeModel"/>.
    /// Most of its methods however require a Hardware specific implementation in the underlying class.
    /// </summary>
    public interface ICurModelContainer
    {
        /// <summary>
        /// Gives the current model as held by the hardware-specific implementation.
        /// </summary>
        CurModel GetCurModel();

        /// <summary>
        /// Restores the named field for one channel to its default value. The channel number's base
        /// is not stated here.
        /// </summary>
        void ResetChannelToDefault(FieldName fieldName, byte channelNumber);

        /// <summary>
        /// Searches through all of the places that a channel is specified in the model and update those properties based on the name assigned to the channel.
        /// Old properties are replaced with the new ones.
        /// </summary>
        /// <param name="fieldName">The field of the ChannelAssignment class that persists the channel numer parameter that should be changed</param>
        /// <param name="oldChannelName">the channel number of the channel that is being replaced (with the channel number in newChannelNumber)<./param>
        /// <param name="desiredChannelName">the new channel number going into the property being searched for.</param>
        void UpdateChannelProperty(FieldName fieldName, ChName oldChannelName, ChName desiredChannelName);

        /// <summary>
        /// Searces through all channels to try and find the next available channel for a SailWinch.
        /// Logic Is based on Priority:
        /// 
        /// CH16,CH8,CH15,CH7,CH14,CH6,CH13,CH5,CH12,CH4,CH11,CH3,CH10,CH2,CH9,CH1
        ///  
        /// If no channels in this priority are available, good luck!
        /// 
        /// </summary>
        /// <returns>The first <see cref="IServo"/> return.  Will occasionaly return NULL.</returns>
        IServo GetNextAvailableChannelForSailMotor();

        /// <summary>
        /// Lists channels a sequencer may use. Which channels count as available depends on the
        /// implementation.
        /// </summary>
        List<ChName> GetAvailableChannelsForSequencer();

        /// <summary>
        /// Refer To <see cref="ICurModelContainerWithValidation.GetAvailableChannelsInclusive"/> for clarification.
        /// </summary>
        /// <param name="inclusiveChannelNameId"></param>
        /// <returns></returns>
        List<ChName> GetAvailableChannelsInclusive(ChName inclusiveChannelNameId = default(ChName));

        /// <summary>
        /// Gets the default channel name that was uses at runtime to set up attributes for channels user hasn't renamed/changed.
        /// </summary>
        /// <param name="channelNumber">The channel number index to get the default channel name. (Expects that the index starts at 1)</param>
        /// <returns>The Default Channel Name based on the specified index.</returns>
        ChName GetDefaultChannelName(int channelNumber);

        /// <summary>
        /// Sets a single Property of the <see cref="ChannelAssignment"/> for the key s final <see cref="ChannelPackage"/>
        /// </summary>
        /// <param name="fieldName">The key for the ChannelAssignment class to attain the class.</param>
        /// <param name="channelNumber">A 1 based index of the channel that should be updated.</param>
        /// <param name="desiredValue">The new value for the field specified at the index (<paramref name="channelNumber"/>).</param>
        void SetChannelProperty(FieldName fieldName, byte channelNumber, long desiredValue);

        /// <summary>
        /// Returns the Current Bind Type for the Radio.
        /// </summary>
        /// <returns>the current <see cref="BindType"/></returns>
        BindType GetBindType();

        /// <summary>
        /// Begins binding to the Receiver.
        /// 
        /// CALLBACKS ARE PROPAGATED IN an UNDEFINED THREAD.
        /// </summary>
        /// <param name="callback">The action that will be propagated when the BindState changes to either Binding, Bound, or Booted.</param>
        void StartBinding(Action<BindState> callback);

        /// <summary>
        /// Returns the Current Trainer Bind Type for the Trainer.
        /// </summary>
        /// <returns>the current <see cref="BindType"/> for the trainer.</returns>
        BindType GetTrainerBindType();
        /// <summary>
        /// Begins binding to the Receiver.
        /// 
        /// CALLBACKS ARE PROPAGATED IN an UNDEFINED THREAD.
        /// </summary>
        /// <param name="callback">The action that will be propagated when the BindState changes to either Binding, Bound, or Booted.</param>
        void StartTrainerBinding(Action<BindState> callback);

        /// <summary>
        /// Stops trainer communication.
        /// </summary>
        void StopTrainerBinding();
        /// <summary>
        /// Forgets what was read for the previous model; the screens call it once another model
        /// is loaded on the TX, which keeps that model.
        /// </summary>
        void Reset();

        /// <summary>
        /// Maps the information contained within this object to a ViewModel to supply 2CPU-Specfic behavior
        /// </summary>
        /// <returns>an Object containing information about the flight modes abstracted out from the database depending on the physical device it is ran with.</returns>
        FlightModeViewModel GetFlightModes();

        /// <summary>
        /// Sets the flight modes to the device.
        /// </summary>
        /// <param name="ViewModel"></param>
        void SetFlightModes(FlightModeViewModel ViewModel);

        /// <summary>
        /// returns the Serial Number of the connected TX Device.
        /// </summary>
        /// <returns>the JIG Serial number which is unique per device.</returns>
        string GetSerialNumber();

        /// <summary>
        /// Gets firmware of the TX device.
        /// </summary>
        /// <returns>the firmware information of the TX Device.</returns>
        FirmwareVersionInfo GetFirmwareVersion();

        /// <summary>
        /// gets glue data of the TX device.
        /// </summary>
        /// <returns>returns an array of Glue Data.</returns>
        short[] GetGlueData();

        /// <summary>
        /// Sets Calibration Settings for the TX Device.
        /// </summary>
        /// <param name="calibrationSettings">The Pre-Supplied Calibration for the TX Device.</param>
        void SetCalibration(IEnumerable<CalibrationSettings> calibrationSettings);
    }
}
