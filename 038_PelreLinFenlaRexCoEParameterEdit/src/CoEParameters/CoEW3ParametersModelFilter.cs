/*
 * Filters and remaps CoE entries for the W3 category, whose range 0x2000–0x2FFF uses one shared
 * index per parameter and tells modules apart by sub-index. ParameterIshown matches the sub-index
 * to a logic number, and ParameterIsShown matches it to the K-bus node index plus one.
 * GetParameterSubIndex writes slot index plus one on K-bus devices, so all three use the same
 * one-based numbering. Indices outside the range follow the default GUID rule and are translated
 * by Utility.ComputeModuleIndex.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    [TypeGuidAttribute("{333E5E92-84BA-4976-AF35-F9525C6276B6}")]
    public class CoEW3ParametersModelFilter : ICoEParametersModelFilter
    {
        #region Member variable
        // CoE parameters service:
        private readonly uint W3_PARAMETERS_SERVICE_INDEX_START = 0x2000;
        private readonly uint W3_PARAMETERS_SERVICE_INDEX_END = 0x2FFF;
        private readonly uint W3_PARAMETERS_SERVICE_CONTROL_SUBINDEX = 0x10;
        #endregion

        #region Interface
        public CoEParametersModelCategory Category => CoEParametersModelCategory.W3;

        public bool ParameterIndexIsCustomized(uint index)
        {
            // True for 0x2000 through 0x2FFF inclusive; the negated test is simply index <= end.
            return index >= W3_PARAMETERS_SERVICE_INDEX_START &&
                !(index > W3_PARAMETERS_SERVICE_INDEX_END);
        }

        public bool ParameterIshown(uint index, ushort subIndex, int logicNumber)
        {
            if (index >= W3_PARAMETERS_SERVICE_INDEX_START && index <= W3_PARAMETERS_SERVICE_INDEX_END && subIndex == logicNumber)
            {
                return true;
            }

            return false;
        }

        public bool ParameterIsShown(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, IODItem item)
        {
            if (devObj == null || item == null)
            {
                return false;
            }

            Guid deviceObjGuid = Guid.Empty;
            bool isCoE = devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS;
            if (isCoE)
            {
                deviceObjGuid = devObj.MetaObject.ObjectGuid;
            }

            // Outside the W3 range, an entry is visible only when its GUID equals this module's
            // GUID, or equals Guid.Empty for a device that is not a K-bus module.
            if (!ParameterIndexIsCustomized(item.Index))
            {
                return item.DeviceObjectGuid.Equals(deviceObjGuid);
            }
            else
            {
                // Within the range, sub-index 0x10 is shown on any device that is not a K-bus
                // module; on a K-bus module it must pass the node check below like any other
                // sub-index.
                if (item.SubIndex == this.W3_PARAMETERS_SERVICE_CONTROL_SUBINDEX && !isCoE)
                {
                    return true;
                }

                var node = APEnvironment.PSHelper.FindNode(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle);
                // A K-bus module at node index 0 sees sub-index 1, and one at node index 2 sees
                // sub-index 3. Devices that are not K-bus modules see nothing else in the range,
                // and a node that is not found hides the entry.
                return node != null && isCoE && item.SubIndex == node.Index + 1;
            }
        }

        public uint GetParameterIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint slotIndexIncrement, uint slotPdoIncrement, uint index)
        {
            if (devObj == null)
            {
                return index;
            }

            bool isCoE = devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS;
            // Indices inside the W3 range are never shifted, since modules share them and differ
            // only by sub-index.
            if (index <W3_PARAMETERS_SERVICE_INDEX_START|| index > this.W3_PARAMETERS_SERVICE_INDEX_END)
            {
                if (isCoE)
                {
                    return Utility.ComputeModuleIndex(slotIndex, slotIndexIncrement, slotPdoIncrement, index);
                }
            }
            return index;
        }

        public ushort GetParameterSubIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint index, ushort subIndex)
        {
            if (devObj == null)
            {
                return subIndex;
            }

            bool isCoE = devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS;
            if (index >= W3_PARAMETERS_SERVICE_INDEX_START && index <= W3_PARAMETERS_SERVICE_INDEX_END)
            {
                if (isCoE)
                {
                    // slotIndex 0 gives sub-index 1, the same one-based form as the node.Index + 1
                    // check in ParameterIsShown.
                    return (ushort)(slotIndex + 1);
                }
            }
            return subIndex;
        }
        #endregion
    }
}
