/*
 * Uses Harmony to hook the device communication editor so that PLC descriptions and scanned
 * network nodes show IP address, MAC address and firmware version. A PLC picked in the combo box
 * is queried at once, and its entries are inserted into the description list before the original
 * method runs. Scanned nodes are queried on a background task, and the results are cached per
 * gateway and address under `_locker`. The dialog is then refreshed so that a later
 * `FillPropertyTable` call can read the cache. A scan clears the cache, and nothing is hooked
 * until `UiReadyManualPatcher` calls `DoPatching`.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    [DiaManualHarmonyPatch("{A1324298-C461-47EE-9EEE-35C7CF098F40}")]
    public static class ShowIPMACAddressPatch
    {
        /// <summary>
        /// Returns without hooking anything when the patch is disabled. Otherwise it also stores
        /// the dialog type and the editor assembly version that `RunWorkTaskAsync` later needs for
        /// `UpdateControlStates`.
        /// </summary>
        public static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(ShowIPMACAddressPatch)))
                return;
            var harmony = new Harmony("ShowIPMACAddressPatch");
            var simpleComPageUpdatePlcDescriptionMethod = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.DeviceCommunicationEditor.SimpleComPage"), "UpdatePlcDescription");
            harmony.Patch(simpleComPageUpdatePlcDescriptionMethod,
                prefix: new HarmonyMethod(typeof(ShowIPMACAddressPatch), nameof(UpdatePlcDescriptionPrefix)));
            var deviceNetworkNodeFillPropertyTableMethod = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.DeviceCommunicationEditor.DeviceNetworkNode"), "FillPropertyTable");
            harmony.Patch(deviceNetworkNodeFillPropertyTableMethod,
                postfix: new HarmonyMethod(typeof(ShowIPMACAddressPatch), nameof(FillPropertyTablePostfix)));
            SelectOnlineDeviceDialog = AccessTools.TypeByName("PELTELOR.ElreVia.DeviceCommunicationEditor.SelectOnlineDeviceDialog");
            var scanNetworkButtonClickMethod = AccessTools.Method(SelectOnlineDeviceDialog, "_scanNetworkButton_Click");
            var assembly = SelectOnlineDeviceDialog.Assembly;
            // This version decides which `UpdateControlStates` overload `RunWorkTaskAsync` calls.
            deviceCommunicationEditorVersion = assembly.GetName().Version;
            harmony.Patch(scanNetworkButtonClickMethod,
                postfix: new HarmonyMethod(typeof(ShowIPMACAddressPatch), nameof(ScanNetworkButtonClick)));
            var selectOnlineDlgInit = AccessTools.Method(SelectOnlineDeviceDialog, "Init");
            harmony.Patch(selectOnlineDlgInit,
                postfix: new HarmonyMethod(typeof(ShowIPMACAddressPatch), nameof(SelectOnlineDlgInitPost)));
        }

        /// <summary>
        /// Emptying the cache makes each node shown after a new scan fetch its entries again
        /// instead of reusing results from an earlier scan.
        /// </summary>
        private static void ScanNetworkButtonClick()
        {
            lock (_locker)
            {
                StoredIPMACInfo.Clear();
            }
        }

        /// <summary>
        /// Keeps the most recently initialized dialog, which is the one `RunWorkTaskAsync`
        /// refreshes. The filter checkbox is hidden only when the dialog is opened from a call
        /// chain containing `BrowseOnlineDeviceWithFilter`.
        /// </summary>
        private static void SelectOnlineDlgInitPost(object __instance)
        {
            SelectOnlineDeviceDialogInstance = __instance;
            var hasStackFrame = new StackTrace().GetFrames().Where(frame => frame.GetMethod().Name.Contains("BrowseOnlineDeviceWithFilter")).Any();
            if (!hasStackFrame)
                return;

            var cbFilterDevices = (CheckBox)Traverse.Create(__instance).Field("_cbFilterDevices").GetValue();
            if (cbFilterDevices != null)
                cbFilterDevices.Visible= false;
        }

        private static IIPMACInfo CompositeIPMacInfo(IList<IIPMACInfo> ipMacInfo)
        {
            var ipAddressBuilder = new StringBuilder();
            var macAddressBuilder = new StringBuilder();
            var fwVersion = string.Empty;
            foreach (var info in ipMacInfo)
            {
                if (ipAddressBuilder.Length > 0)
                    ipAddressBuilder.Append("\n");
                if (macAddressBuilder.Length > 0)
                    macAddressBuilder.Append("\n");
                ipAddressBuilder.Append(info.IPAddress);
                macAddressBuilder.Append(info.MACAddress);
                fwVersion = info.FWVersion;
            }

            return new IPMACInfo(ipAddressBuilder.ToString(), macAddressBuilder.ToString(), fwVersion);
        }

        /// <summary>
        /// 是否執行原本的方法, 回傳 true 則執行原本的方法, 回傳 false 則不執行原本的方法.
        /// </summary>
        /// <param name="__instance"><see cref="PELTELOR.ElreVia.DeviceCommunicationEditor.SimpleComPage"/></param>
        /// <param name="data"><see cref="PELTELOR.ElreVia.Core.Online.OnlineDeviceEventArgs"/></param>
        /// <returns></returns>
        private static bool UpdatePlcDescriptionPrefix(object __instance, ref object data)
        {
            // Extends the list only when the method two frames up is
            // `_comboPlcs_SelectedIndexChanged`. If that name cannot be read, it still goes on.
            var stackFrame = new StackTrace().GetFrame(2)?.GetMethod()?.Name;
            if (stackFrame != null && !stackFrame.Contains("_comboPlcs_SelectedIndexChanged"))
                return true;

            var descriptions = (List<Tuple<string, string>>)Traverse.Create(data).Property("Descriptions").GetValue();
            // Lists with fewer than 6 items are left alone. A list that already holds an IP entry
            // was extended by an earlier call, so it is not extended again.
            if (descriptions.Count < Constants.DESCRIPTION_ITEM_COUNT)
                return true;
            var find_desc = descriptions.Find(t => t.Item1 == Resources.ONLINE_DEVICE_IP_ADDRESS);
            if (find_desc != null)
                return true;

            var comEditor = Traverse.Create(__instance).Field("_comEditor").GetValue();
            var deviceObject = (IDeviceObject)AccessTools.Method(comEditor.GetType(), "GetDeviceObject", new Type[] { typeof(bool) }).Invoke(comEditor, new object[] { false });
            var selectedOnlineDevice = (IOnlineDevice23)APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);

            // Passes `true` for `forceConnect`. If the lookup fails, the description stays
            // unchanged.
            if (!IPMACAddressService.Instance.TryGetIPMACAddress(selectedOnlineDevice, out var ipmacInfoList, true))
                return true;

            // Every insert goes at index 2, so inserting firmware, then MAC, then IP leaves them
            // in the order IP, MAC, firmware at indices 2 to 4. The item that was at index 2 moves
            // down one place per insert.
            var compositeInfo = CompositeIPMacInfo(ipmacInfoList);
            if (!String.IsNullOrEmpty(compositeInfo.FWVersion))
                descriptions.Insert(Constants.DESCRIPTION_INSERT_POS,
                    Tuple.Create(Resources.ONLINE_DEVICE_FW_VERSION, compositeInfo.FWVersion));
            if (!String.IsNullOrEmpty(compositeInfo.MACAddress))
                descriptions.Insert(Constants.DESCRIPTION_INSERT_POS,
                    Tuple.Create(Resources.ONLINE_DEVICE_MAC_ADDRESS, compositeInfo.MACAddress));
            if (!String.IsNullOrEmpty(compositeInfo.IPAddress))
                descriptions.Insert(Constants.DESCRIPTION_INSERT_POS,
                    Tuple.Create(Resources.ONLINE_DEVICE_IP_ADDRESS, compositeInfo.IPAddress));

            // Always lets the original run. It then uses the same description list that was edited
            // in place above.
            return true;
        }


        /// <summary>
        /// A cache hit fills the table directly. On a miss a fetch starts in the background, unless
        /// one is already running for that address, and the table goes without these entries until
        /// a later call finds them cached.
        /// </summary>
        private static void FillPropertyTablePostfix(object __instance, IDictionary<string, string> dictionary)
        {
            var deviceAddress = (IDeviceAddress)Traverse.Create(__instance).Property("DeviceAddress").GetValue();
            var gateway =
                (IGateway3)Traverse.Create(__instance).Property("Parent").Property("Gateway").GetValue();

            // The key is the gateway GUID followed by the device address text, which is the same
            // form `BackgroundWorkerDoWork` stores under.
            var key = gateway.GatewayGuid + $"{deviceAddress}";

            if (StoredIPMACInfo.ContainsKey(key))
            {
                var compositeInfo = CompositeIPMacInfo(StoredIPMACInfo[key]);
                FillIPMacInfo(dictionary, compositeInfo);
            }
            else
            {
                if (!AddWorkOnTask(deviceAddress))
                    return;

                // Not awaited, so the postfix returns at once and the property table is not held
                // up by the network query.
                RunWorkTaskAsync(gateway, deviceAddress);
            }
        }

        /// <summary>
        /// The dialog is refreshed only after the background query finishes. The call runs on the
        /// UI thread through `FrameForm` when needed.
        /// </summary>
        private static async Task RunWorkTaskAsync(IGateway3 gateway, IDeviceAddress deviceAddress)
        {
            var sp20Version = new Version(3,5,20,0);
            MethodInfo UpdateControlStates;
            await Task.Run(() => BackgroundWorkerDoWork(gateway, deviceAddress));
            if(deviceCommunicationEditorVersion >= sp20Version)
            {
                UpdateControlStates = AccessTools.Method(SelectOnlineDeviceDialog, "UpdateControlStates", new[] { typeof(bool) });
                if (FrameForm.InvokeRequired)
                    FrameForm.Invoke(new Action(() => { UpdateControlStates.Invoke(SelectOnlineDeviceDialogInstance, new object[] { false }); }));
                else
                    UpdateControlStates.Invoke(SelectOnlineDeviceDialogInstance, new object[] { false });
            }
            else
            {
                UpdateControlStates = AccessTools.Method(SelectOnlineDeviceDialog, "UpdateControlStates");
                if (FrameForm.InvokeRequired)
                    FrameForm.Invoke(new Action(() => { UpdateControlStates.Invoke(SelectOnlineDeviceDialogInstance, new object[] { }); }));
                else
                    UpdateControlStates.Invoke(SelectOnlineDeviceDialogInstance, new object[] { });
            }

            // Runs after the synchronous refresh. If the fetch stored nothing, a
            // `FillPropertyTable` call made during that refresh still finds the address busy and
            // does not start another fetch at once.
            RemoveWorkOnTask(deviceAddress);
        }

        /// <summary>
        /// The check and the add share one lock, so two calls for the same address start only one
        /// fetch.
        /// </summary>
        private static bool AddWorkOnTask(IDeviceAddress deviceAddress)
        {
            lock (_locker)
            {
                if (WorkOnDeviceAddressList.Contains(deviceAddress))
                    return false;
                WorkOnDeviceAddressList.Add(deviceAddress);
            }

            return true;
        }

        private static void RemoveWorkOnTask(IDeviceAddress deviceAddress)
        {
            lock (_locker)
            {
                WorkOnDeviceAddressList.Remove(deviceAddress);
            }
        }

        private static void FillIPMacInfo(IDictionary<string, string> dictionary, IIPMACInfo compositeInfo)
        {
            if (!String.IsNullOrEmpty(compositeInfo.IPAddress))
                dictionary[Resources.ONLINE_DEVICE_IP_ADDRESS] = compositeInfo.IPAddress;
            if (!String.IsNullOrEmpty(compositeInfo.MACAddress))
                dictionary[Resources.ONLINE_DEVICE_MAC_ADDRESS] = compositeInfo.MACAddress;
            if (!String.IsNullOrEmpty(compositeInfo.FWVersion))
                dictionary[Resources.ONLINE_DEVICE_FW_VERSION] = compositeInfo.FWVersion;
        }

        /// <summary>
        /// Uses a temporary credentials context for the duration of the query. A device that asks
        /// for credentials gets a single N/A entry with an empty firmware version instead of a
        /// login prompt. If the query returns false, nothing is cached.
        /// </summary>
        private static void BackgroundWorkerDoWork(IGateway gateway, IDeviceAddress deviceAddress)
        {
            IList<IIPMACInfo> outList = new List<IIPMACInfo>();
            var key = gateway.GatewayGuid + $"{deviceAddress}";
            var temporaryLoginCredentialsContext = new TemporaryLoginCredentialsContext();
            using (APEnvironment.OnlineMgr.SetTemporaryLoginCredentialsContext(temporaryLoginCredentialsContext))
            {
                try
                {
                    if (!IPMACAddressService.Instance.TryGetIPMACAddress(gateway.Name, deviceAddress, out outList,
                            out _))
                        return;
                }
                catch (CancelledByUserException)
                {
                    outList.Add(new IPMACInfo(Resources.ONLINE_DEVICE_PROTECTED_NA, Resources.ONLINE_DEVICE_PROTECTED_NA, String.Empty));
                }

            }
            lock (_locker)
            {
                // Replaces any earlier entry for the same key.
                StoredIPMACInfo[key] = outList;
            }
        }

        /// <summary>
        /// Holds results per gateway-and-address key. `WorkOnDeviceAddressList` holds the addresses
        /// with a fetch in progress, and `_locker` guards writes to both.
        /// </summary>
        private static readonly IDictionary<string, IList<IIPMACInfo>> StoredIPMACInfo = new Dictionary<string, IList<IIPMACInfo>>();
        private static readonly IList<IDeviceAddress> WorkOnDeviceAddressList = new List<IDeviceAddress>();
        private static readonly object _locker = new object();
        private static Type SelectOnlineDeviceDialog = null;
        private static object SelectOnlineDeviceDialogInstance = null;
        private static Version deviceCommunicationEditorVersion = null;
    }

    /// <summary>
    /// Allows no fallback credential source and never supplies credentials.
    /// </summary>
    class TemporaryLoginCredentialsContext : ITemporaryLoginCredentialsContext
    {
        public CredentialSourceKind PermittedSourceKindsForFallback => CredentialSourceKind.None;

        public event EventHandler<DeviceProtectedEventArgs> DeviceProtected;

        /// <summary>
        /// For an `IOnlineDevice11` sender it first disconnects a connected device, then throws
        /// `CancelledByUserException`, which ends the query in `BackgroundWorkerDoWork`. Other
        /// senders get `false`.
        /// </summary>
        public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
        {
            if (sender is IOnlineDevice11 onlineDevice)
            {
                var gatewayName = onlineDevice.GetGatewayInUse();
                var deviceAddress = onlineDevice.GetDeviceAddressInUse();
                if (onlineDevice.IsConnected)
                {
                    onlineDevice.SharedDisconnect(deviceAddress);
                }

                throw new CancelledByUserException();
            }

            return false;
        }
    }

    /// <summary>
    /// Exported through MEF and constructed with `EventId.UIReady`, and its `DoPatching` override
    /// installs the hooks above.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{FD2CEF17-A8F6-41CE-8CE7-E272324B93CE}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        public UiReadyManualPatcher()
            : base(EventId.UIReady)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            ShowIPMACAddressPatch.DoPatching();
        }
    }
}
