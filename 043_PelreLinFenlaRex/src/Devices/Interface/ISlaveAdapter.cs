/*
 * Declares a slave link that holds three Guids and a typed Clone. One of these Guids is the
 * MasterAdapterGuid, which IMasterAdapter also carries.
 */
using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Slave side of an adapter.
    /// </summary>
    public interface ISlaveAdapter : ICloneable
    {
        #region interface properties
        Guid MasterAdapterGuid { get; set; }
        Guid SlaveNodeGuid { get; set; }
        Guid StandaloneSlaveNodeGuid { get; set; }
        #endregion

        #region interface methods
        ISlaveAdapter Clone();
        #endregion
    }
}
