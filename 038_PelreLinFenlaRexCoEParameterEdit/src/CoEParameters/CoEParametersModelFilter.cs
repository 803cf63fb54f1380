/*
 * Default CoE parameter filter with no vendor-specific index range: no index counts as customized,
 * and every entry passes the logic-number check. Visibility depends only on the device-object
 * GUID. On K-bus modules, indices are translated through Utility.ComputeModuleIndex, and
 * sub-indices are always returned unchanged.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    [TypeGuidAttribute("{935B98FC-8174-4CA4-B37B-B280A241BCA2}")]
    public class CoEParametersModelFilter : ICoEParametersModelFilter
    {
        #region Interface implement
        public CoEParametersModelCategory Category => CoEParametersModelCategory.Normal;
        #endregion

        public bool ParameterIndexIsCustomized(uint index)
        {
            return false;
        }

        public bool ParameterIshown(uint index, ushort subIndex, int logicNumber)
        {
            return true;
        }

        public bool ParameterIsShown(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, IODItem item)
        {
            if (item == null || devObj == null)
            {
                return false;
            }

            // For a device that is not a K-bus module the GUID stays empty, so only entries with
            // no device-object GUID are shown; on a K-bus module, only entries tagged with that
            // module's GUID match.
            Guid deviceObjGuid = Guid.Empty;
            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                deviceObjGuid = devObj.MetaObject.ObjectGuid;
            }

            if (!item.DeviceObjectGuid.Equals(deviceObjGuid))
            {
                return false;
            }
            return true;
        }

        public uint GetParameterIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint slotIndexIncrement, uint slotPdoIncrement, uint index)
        {
            // With no device object there is no device type to check, so the index is returned as
            // given.
            if (devObj == null)
            {
                return index;
            }

            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                return Utility.ComputeModuleIndex(slotIndex, slotIndexIncrement, slotPdoIncrement, index);
            }
            return index;
        }

        public ushort GetParameterSubIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint index, ushort subIndex)
        {
            return subIndex;
        }
    }
}
