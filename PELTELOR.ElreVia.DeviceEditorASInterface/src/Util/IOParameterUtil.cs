// Written for this build: the AS-Interface plug-in's own helper that sizes the IO channels of a slave (not shipped).
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    internal static class IOParameterUtil
    {
        /// <summary>
        /// Makes the channels from lFirstId on number nCount (one bit each, "prefix n" of the base type): channels
        /// beyond are removed, missing ones added; existing ones keep their mapping.
        /// </summary>
        internal static void AdjustIOAssemblySize(IParameterSet2 pset, long lFirstId, byte nCount, ChannelType channelType, string stBaseType, string stPrefix)
        {
            long lId = lFirstId;
            for (int i = 0; i < nCount; i++, lId++)
            {
                if (!pset.Contains(lId))
                    pset.AddParameter(lId, stPrefix + i.ToString(CultureInfo.InvariantCulture), AccessRight.Read,
                        channelType == ChannelType.OutputChannel ? AccessRight.ReadWrite : AccessRight.Read, channelType, stBaseType);
            }
            // Removes the channels beyond the count (they follow one another from the first id).
            while (pset.Contains(lId))
            {
                pset.RemoveParameter(lId);
                lId++;
            }
        }
    }
}
