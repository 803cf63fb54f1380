// Written for this build: IRedundancySettings, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;

namespace PELTELOR.ElreVia.RedundancyObject
{
    /// <summary>The settings of the redundancy: the links between the controllers, times, task, synchronized services, fieldbusses.</summary>
    public interface IRedundancySettings
    {
        string IpAddressPlc1FirstLink { get; set; }
        string IpAddressPlc2FirstLink { get; set; }
        UInt16 PortFirstLink { get; set; }
        bool UseSecondLink { get; set; }
        string IpAddressPlc1SecondLink { get; set; }
        string IpAddressPlc2SecondLink { get; set; }
        UInt16 PortSecondLink { get; set; }
        UInt32 StandbyWaitTime { get; set; }
        string RedundancyTaskName { get; set; }
        List<IRedundancySynchService> SynchServices { get; }
        bool Ethercat { get; set; }
        string EthercatNICSettingPlc1 { get; set; }
        string EthercatNICSettingPlc2 { get; set; }
        bool Profibus { get; set; }

        void AddSynchService(UInt16 usServiceGroup, UInt16 usServiceId);

        void RemoveSynchService(UInt16 usServiceGroup, UInt16 usServiceId);

        uint GetLockTimeout(int nProjectHandle, Guid appGuid);

        bool IsEqual(IRedundancySettings settings);
    }

    /// <summary>The settings with the controllers' MAC addresses.</summary>
    public interface IRedundancySettings2 : IRedundancySettings
    {
        string MacAddressPlc1 { get; set; }
        string MacAddressPlc2 { get; set; }
    }

    /// <summary>The settings with the transmission of the synchronized services.</summary>
    public interface IRedundancySettings3 : IRedundancySettings2
    {
        bool TransmitSynchServices { get; set; }
    }

    /// <summary>The settings with the fieldbus NIC settings of the redundancy.</summary>
    public interface IRedundancySettings4 : IRedundancySettings3
    {
        string EthercatNICSettingPlc1Redundancy { get; set; }
        string EthercatNICSettingPlc2Redundancy { get; set; }
    }

    /// <summary>The settings with the synchronization wait time.</summary>
    public interface IRedundancySettings5 : IRedundancySettings4
    {
        UInt32 SyncWaitTime { get; set; }

        /// <summary>Exchanges the two controllers' communication settings (218 calls it on this level).</summary>
        void SwapCommunicationSettings();
    }

    /// <summary>The settings with the visualization redundancy.</summary>
    public interface IRedundancySettings6 : IRedundancySettings5
    {
        IVisuRedundancySettings VisuSettings { get; set; }

        IVisuRedundancySettings CreateVisuSettings(IRedundancyObject redundObj);
    }
}
