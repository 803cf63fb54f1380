using System;

using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    #region Enum
    /// <summary>
    /// Port type enum.
    /// </summary>
    [TypeGuid("{F4DA096F-0564-49E8-845A-864E1F592EEA}")]
    public enum PortType
    {
        /// <summary>
        /// Values are implicit and positional, so inserting a member shifts every later value.
        /// </summary>
        Unknown,
        Rs232,
        Rs422,
        Rs485,
        Ethernet,
        EtherCAT,
        Can,
        Eia485,
        /// <summary>
        /// Append new members here to keep the existing numbers.
        /// </summary>
        Usb,
        // Added for 048 (its utility names them; no caller implies a value: this build numbers them).
        PROFIBUS_DP_Master_DTM,
        PROFIBUS_DP_Slave,
        PROFIBUS_MPI_Master,
        PROFIBUS_PA_Master,
        PROFIBUS_FF_Master,
        PROFIBUS_DP_Master,
        DTM,
    }
    #endregion
}
