/*
 * Adds master-level data to an overview row: the auto-configuration flag, backing meta object,
 * offered identification modes and an OnOptionalChanged event for listeners.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces
{
    public interface IECATMasterOverviewData : IOverviewData
    {
        bool IsAutoConfig { get; }
        IMetaObject MetaObject { get; }
        IList<Identifications> IdentificationList { get; }

        event EventHandler OnOptionalChanged;
    }
}
