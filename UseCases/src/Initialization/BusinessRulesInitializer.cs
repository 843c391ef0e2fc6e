/*
 * Static startup entry points: Init registers this assembly's types and installs the use case
 * provider, the Accept methods store collaborators in Resolver, and the count setters size the
 * channel and analog validators. Use cases read these shared values when they execute, so set them
 * first.
 */
using System;
using System.Linq;
using System.Reflection;
using Obderex.Toolbox;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;
using UseCases.Extensions;
using UseCases.Providers;
using AirWare.ChannelProcessor;
using IXInterface.CPComms;
using ModelLib.GenericModel;
using Obderex.Toolbox.Boundary;
using Shared;

namespace UseCases.Initialization
{
    public class BusinessRulesInitializer
    {
        public static void Init()
        {
            TypeCache.RememberTypesFrom(Assembly.GetExecutingAssembly().GetLoadableTypes().ToArray());

            UseCaseFactory.InjectWith(new ConcreteUseCaseProvider());
        }

        public static void AcceptChannelProcessor(ICPComms cp, ICPEvents cpEvents, ICurModelContainer container)
        {
            Resolver.ChannelProcessor = cp;
            Resolver.CPEvents = cpEvents;
            Resolver.CmContainer = container;
        }

        public static void AcceptStorage(IStorage storage)
        {
            Resolver.Storage = storage;
        }

        public static Type[] GetTypes()
        {
           return Assembly.GetExecutingAssembly().GetLoadableTypes().ToArray();
        }

        public static void SetNumChannels(byte numChannels)
        {
            // Max and actual counts are set equal, so passing 16 makes channels 0 to 15 valid.
            Collaborators.ChannelUtils.SetMaxChannels(numChannels);
            Collaborators.ChannelUtils.SetActualChannels(numChannels);
        }

        public static void SetNumAnalogSlots(byte numSlots)
        {
            Collaborators.AnalogUtils.SetMaxSlots(numSlots);
            Collaborators.AnalogUtils.SetActualSlots(numSlots);
        }

        public static void SetCurrModelIndex(int index)
        {
        }
    }
}
