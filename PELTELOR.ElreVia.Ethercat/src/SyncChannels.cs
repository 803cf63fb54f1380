// Written for this build: the EtherCAT plug-in's FMMU and sync manager channels of a slave (as the slave connector's FMMU and
// sync manager parameters keep them), read by SyncManager and the XML export.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public class ETCStructMMUChannel
    {
        public uint uiGlobStartAdr;
        public ushort usLength;
        public byte byStartBit;
        public byte byEndBit;
        public ushort uiPhysStartAdr;
        public byte byPhysStartBit;
        /// <summary>1: read (inputs), 2: write (outputs).</summary>
        public byte byAccess;
        public uint uiFlags;
    }

    public class ETCStructSyncChannel
    {
        public ushort uiPhysStartAdr;
        public ushort usLength;
        public byte byControlByte;
        public bool bEnable;
        /// <summary>The kind (<see cref="ETCConstants.SYNC_MANAGER_TYPE"/>).</summary>
        public byte byType;
    }

    /// <summary>The FMMUs and sync managers a slave connector keeps in its parameters.</summary>
    internal static class SyncManager
    {
        /// <summary>The sync managers of the slave connector in their order (none when it keeps none).</summary>
        public static ETCStructSyncChannel[] GetSyncManagersFromDevice(IConnector connector)
        {
            var result = new List<ETCStructSyncChannel>();
            IParameterSet parameters = connector?.HostParameterSet;
            if (parameters == null)
                return result.ToArray();
            uint uiCount = GetUInt(parameters.GetParameter(ETCConstants.ETC_SYNCMANPARAADR));
            for (uint i = 1; i <= uiCount; i++)
            {
                IParameter parameter = parameters.GetParameter(ETCConstants.ETC_SYNCMANPARAADR + i);
                if (parameter == null || !parameter.HasSubElements)
                    continue;
                result.Add(new ETCStructSyncChannel
                {
                    uiPhysStartAdr = (ushort)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_SM_PHYSSTARTADR]),
                    usLength = (ushort)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_SM_LENGTH]),
                    byControlByte = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_SM_CONTROLBYTE]),
                    bEnable = GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_SM_ENABLE]) != 0,
                    byType = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_SM_TYPE]),
                });
            }
            return result.ToArray();
        }

        /// <summary>The FMMUs of the slave connector in their order (none when it keeps none).</summary>
        public static ETCStructMMUChannel[] GetFmmusFromDevice(IConnector connector)
        {
            var result = new List<ETCStructMMUChannel>();
            IParameterSet parameters = connector?.HostParameterSet;
            if (parameters == null)
                return result.ToArray();
            uint uiCount = GetUInt(parameters.GetParameter(ETCConstants.ETC_FMMUPARAADR));
            for (uint i = 1; i <= uiCount; i++)
            {
                IParameter parameter = parameters.GetParameter(ETCConstants.ETC_FMMUPARAADR + i);
                if (parameter == null || !parameter.HasSubElements)
                    continue;
                result.Add(new ETCStructMMUChannel
                {
                    uiGlobStartAdr = GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR]),
                    usLength = (ushort)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH]),
                    byStartBit = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT]),
                    byEndBit = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT]),
                    uiPhysStartAdr = (ushort)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR]),
                    byPhysStartBit = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT]),
                    byAccess = (byte)GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS]),
                    uiFlags = GetUInt(parameter.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS]),
                });
            }
            return result.ToArray();
        }

        static uint GetUInt(IDataElement element)
        {
            uint uiValue;
            ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), element?.Value, out uiValue);
            return uiValue;
        }
    }
}
