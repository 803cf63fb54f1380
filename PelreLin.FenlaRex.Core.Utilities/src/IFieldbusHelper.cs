// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Fieldbus type and node role of devices, and fieldbus rules.</summary>
    public interface IFieldbusHelper
    {
        bool GetFieldbusInfo(IDeviceObject deviceObject, out FBusType fieldbusType, out FieldbusNodeRole nodeRole);
        bool GetFieldbusInfo(int type, out FBusType fieldbusType, out FieldbusNodeRole nodeRole);
        bool IsSupportedFieldbusType(FBusType fbType);
        FBusType[] SplitFieldbusType(FBusType fieldbusType);
        bool SupportMultiMasters(FBusType fbType);
        bool IsHWSupportedFieldbusType(FBusType fbType);
        bool IsEtherCATModuleParent(IPSNode node);
        bool IsMasterNode(IPSNode node);
        bool IsJunctionDeviceChildNode(IPSNode node);
    }
}
