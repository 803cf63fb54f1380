using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch
{
    [DiaAutoHarmonyPatch("{72FE5C32-1D0C-4485-A07C-4EAD3E20AC85}", "PELTELOR.ElreVia.DeviceEditorEthernetAdapter.Adapters.NetworkAdapterService", "GetAdapterInfo")]
    static class HideRedundantNetworkAdapterPatch
    {
        //Store device data
        private static readonly List<DeviceDataObject> DeviceData = new DeviceDataProvider().DeviceDatas.DeviceDatas;

        //This method doesn't need return type
        static void Postfix(object __instance, ref IList __result)
        {
            //Get online device
            IOnlineDevice10 onlineDevice = Reflection.GetPrivateFieldValue(__instance, "_onlineDevice") as IOnlineDevice10;
            if (onlineDevice == null)
            {
                return;
            }

            //Get device object
            var deviceObj = (Reflection.GetPrivateProperty(onlineDevice, "DeviceObject") as IDeviceObject);

            //Get matched interfaces
            List<string> targetInterfaces =  GetMatchedInterfaces(deviceObj.DeviceIdentification);
            // An empty interface list in the table also leaves all adapters visible rather than
            // hiding them all.
            if (targetInterfaces.Count == 0)
            {
                return;
            }

            //Filter adapter infos
            FilterAdapterInfo(targetInterfaces, __result);
        }

        /// <summary>
        /// Get matched interfaces
        /// </summary>
        /// <param name="id">The device identification of current device</param>
        /// <returns>Target interfaces list</returns>
        static List<string> GetMatchedInterfaces(IDeviceIdentification id)
        {
            var resultList = new List<string>();
            // A device matches only when both its type number and its id string agree exactly,
            // case included.
            var device = DeviceData.FirstOrDefault(dev => dev.Type == id.Type && string.Equals(dev.Id, id.Id, StringComparison.InvariantCulture));
            if (device == null)
            {
                // An empty list tells Postfix to leave the adapter list untouched, so unknown
                // models see every adapter.
                return resultList;
            }

            // Returns the table's own list, not a copy; callers must not change it.
            return device.Interfaces;
        }

        /// <summary>
        /// Filter adapter info
        /// </summary>
        /// <param name="interfacesForDisplay">The interfaces to be kept</param>
        /// <param name="adapterInfos">The original adapter info</param>
        static void FilterAdapterInfo(ICollection<string> interfacesForDisplay, IList adapterInfos)
        {
            //Get unnecessary adapter info
            var unnecessaryAdapterInfo = new List<IAdapterInfo>();
            // Removal is deferred to a second pass because an IList cannot be changed while it is
            // being enumerated.
            foreach (var adapterInfo in adapterInfos)
            {
                var info = adapterInfo as IAdapterInfo;
                // Entries that are not IAdapterInfo are never removed. Adapter names are compared
                // with the list's default equality, which is case-sensitive for strings.
                if (info != null && !interfacesForDisplay.Contains(info.AdapterName))
                {
                    unnecessaryAdapterInfo.Add(info);
                }
            }

            //Remove unnecessary info
            unnecessaryAdapterInfo.ForEach(ai => adapterInfos.Remove(ai));
        }
    }
}
