/*
 * Declares the contract for an adapter, identified by a Guid, that keeps lists of master and slave
 * links. The Add methods build a link from Guids, and the Get and Update methods act on a single
 * master or slave link without taking an index.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Adapter that holds master and slave adapter links of a connection.
    /// </summary>
    public interface IAdapter : ICloneable
    {
        #region interface properties
        Guid AdapterGuid { get; set; }
        List<IMasterAdapter> MasterAdapters { get; }
        List<ISlaveAdapter> SlaveAdapters { get; }
        #endregion

        #region interface methods
        IMasterAdapter AddMasterAdapter(Guid masterGuid);
        ISlaveAdapter AddSlaveAdapter(Guid masterGuid, Guid slaveGuid, Guid standaloneGuid);
        void AddSlaveAdapter(ISlaveAdapter slaveAdapter);
        IMasterAdapter GetMasterAdapter();
        void UpdateMasterAdapter(Guid masterGuid);
        ISlaveAdapter GetSlaveAdapter();
        void UpdateSlaveAdapter(Guid masterGuid, Guid slaveGuid, Guid standaloneGuid);
        void Clear();
        /// <summary>
        /// This returns IAdapter instead of ICloneable's object, so an implementing class must
        /// supply one of the two Clone methods explicitly.
        /// </summary>
        IAdapter Clone();
        #endregion
    }
}
