/*
 * Filters and remaps CoE object-dictionary indices for the MX300 category, where the range
 * 0x3000–0x4DFF is split into 512-index blocks, one block per module position. ParameterIshown and
 * ParameterIsShown decide whether an entry belongs to a given logic number or K-bus module.
 * GetParameterIndex moves an index from another block into the requested slot's block and keeps
 * its offset within the block. Indices outside the range go through Utility.ComputeModuleIndex on
 * K-bus modules or are returned unchanged, and sub-indices are never changed.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    [TypeGuidAttribute("{E0BB076E-5424-4D45-AFF3-30B986D0365C}")]
    public class CoEMX300ParametersModeFilter : ICoEParametersModelFilter
    {
        #region Member variable
        // CoE parameters service:
        private readonly uint MX300_PARAMETERS_SERVICE_INDEX_START = 0x3000;
        private readonly uint MX300_PARAMETERS_SERVICE_INDEX_END = 0x4DFF;
        private readonly uint MX300_MODULE_OFFSET = 512;
        private readonly int INDEX_DIVISOR = 512;
        #endregion

        #region Interface
        public CoEParametersModelCategory Category => CoEParametersModelCategory.MX300;

        public bool ParameterIndexIsCustomized(uint index)
        {
            return false;
        }

        public bool ParameterIshown(uint index, ushort subIndex, int logicNumber)
        {
            // The block number is the distance from 0x3000 divided by 512, using integer division;
            // index 0x3205 gives 0x205 / 512 = 1, so it is shown only for logic number 1.
            if (index >= MX300_PARAMETERS_SERVICE_INDEX_START && index <= MX300_PARAMETERS_SERVICE_INDEX_END && (index - MX300_PARAMETERS_SERVICE_INDEX_START) / MX300_MODULE_OFFSET == logicNumber)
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
            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                deviceObjGuid = devObj.MetaObject.ObjectGuid;
                var node = APEnvironment.PSHelper.FindNode(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle);
                if (node == null)
                {
                    return false;
                }

                // Both bounds are inclusive: node.Index 2 gives the block 0x3400 to 0x35FF.
                long moduleIndexStart = MX300_PARAMETERS_SERVICE_INDEX_START + (node.Index * MX300_MODULE_OFFSET);
                long moduleIndexEnd = MX300_PARAMETERS_SERVICE_INDEX_START + ((node.Index + 1) * MX300_MODULE_OFFSET) - 1;

                if (item.Index < moduleIndexStart || item.Index > moduleIndexEnd)
                {
                    // Outside this module's own block, an entry is visible only when it carries
                    // this module's GUID.
                    return item.DeviceObjectGuid.Equals(deviceObjGuid);
                }
                return true;
            }
            else if (item.Index < MX300_PARAMETERS_SERVICE_INDEX_START || item.Index > MX300_PARAMETERS_SERVICE_INDEX_END)
            {
                return item.DeviceObjectGuid.Equals(deviceObjGuid);
            }
            return false;
        }

        public uint GetParameterIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint slotIndexIncrement, uint slotPdoIncrement, uint index)
        {
            if (devObj == null)
            {
                return index;
            }

            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                if (index < MX300_PARAMETERS_SERVICE_INDEX_START || index > MX300_PARAMETERS_SERVICE_INDEX_END)
                {
                    return Utility.ComputeModuleIndex(slotIndex, slotIndexIncrement, slotPdoIncrement, index);
                }
                uint moduleIndexStart = MX300_PARAMETERS_SERVICE_INDEX_START + slotIndex * MX300_MODULE_OFFSET;
                // Here moduleIndexEnd is exclusive, which is why the test below uses < rather than
                // <=.
                uint moduleIndexEnd = moduleIndexStart + MX300_MODULE_OFFSET;
                if (index >= moduleIndexStart && index < moduleIndexEnd)
                {
                    return index;
                }
                // Only the position within a block is kept: index 0x3405 with slotIndex 1 gives
                // offset 5 and becomes 0x3000 + 5 + 512 = 0x3205.
                int offset = Convert.ToInt32(index - MX300_PARAMETERS_SERVICE_INDEX_START) % INDEX_DIVISOR;
                index = Convert.ToUInt32(MX300_PARAMETERS_SERVICE_INDEX_START + offset + slotIndex * MX300_MODULE_OFFSET);
            }
            return index;
        }

        public ushort GetParameterSubIndex(global::PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, uint slotIndex, uint index, ushort subIndex)
        {
            return subIndex;
        }
        #endregion
    }
}
