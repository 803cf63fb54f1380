// Written for this build: the missing half of 075's partial class ScanDevicesToTreePatch (not shipped): AddScanDevice, which
// its prefix calls until the list of scanned entries is empty. Written from its caller in its plainest working form.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    public static partial class ScanDevicesToTreePatch
    {
        /// <summary>
        /// Takes the next scanned entry out of <paramref name="entries"/> and places it: a module (68, 162, 163) is already
        /// below its slave; any other entry goes into the result list (the devices of the tree's top level, where the entries
        /// without a description already are), each once. Before the first entry of the top level the descriptions of the
        /// slaves' modules are checked (<see cref="AddScanDevicePatch.Prefix"/>).
        /// </summary>
        static void AddScanDevice(object __instance, List<EthercatDevice> result, List<EthercatDevice> entries, IConnector parentCon)
        {
            if (entries.Count == 0)
                return;
            if (parentCon == null && entries.Exists(entry => !result.Contains(entry)) && !s_modulesChecked.Contains(entries))
            {
                s_modulesChecked.Add(entries);
                AddScanDevicePatch.Prefix(__instance, null, entries, parentCon);
            }
            EthercatDevice next = entries[0];
            entries.RemoveAt(0);
            if (entries.Count == 0)
                s_modulesChecked.Remove(entries);
            int nType = next.device.DeviceType;
            if (nType == 68 || nType == 162 || nType == 163)
                return;
            if (!result.Contains(next))
                result.Add(next);
        }

        /// <summary>The entry lists whose modules were checked (one check per scan).</summary>
        static readonly List<List<EthercatDevice>> s_modulesChecked = new List<List<EthercatDevice>>();
    }
}
