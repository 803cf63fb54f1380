// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the slave flags of a DP slave's parameter set).
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The flags byte a master keeps for a DP slave (one bit each).</summary>
    [Flags]
    internal enum SlFlagType : byte
    {
        None = 0,
        /// <summary>The master takes the slave into the data exchange.</summary>
        Active = 0x80,
        /// <summary>The slave supports the DP-V1 data types.</summary>
        DPV1_Data_Types = 0x04,
        /// <summary>The slave supports DP-V1 services.</summary>
        DPV1_Supported = 0x02,
        /// <summary>The slave has a fail-safe state (it accepts empty output frames).</summary>
        Fail_Safe = 0x01
    }
}
