/*
 * Static slots shared by all use cases and filled by the initializer's Accept methods; until then
 * each is null, and readers such as the monitors fail.
 */
using AirWare.ChannelProcessor;
using IXInterface.CPComms;
using ModelLib.GenericModel;
using Obderex.Toolbox.StorageInterfaces;

namespace UseCases.Initialization
{
    public class Resolver
    {
        public static ICPComms ChannelProcessor { get; set; }
        public static ModelLib.GenericModel.ICurModelContainer CmContainer;
        public static AirWare.ChannelProcessor.ICPEvents CPEvents { get; set; }
        public static IStorage Storage { get; set; }
    }
}
