/*
 * Replaces the EtherCAT factory's scan-to-tree step with a Harmony prefix. The prefix matches each
 * scanned slave to device descriptions, names it, and arranges sub-devices under host entries. A
 * first pass resolves descriptions for each device: by type name, then for types 65 and 68 by a
 * vendor/product id with revision or host-connector checks. Devices left unresolved are flagged as
 * errors. A second pass decodes port status and attaches entries of types 68, 162 and 163 to the
 * preceding entry of another type. EthercatDevice carries per-device state between the passes, and
 * the original method runs instead when the input is empty or no descriptions can be obtained.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Core.LanguageModel;

using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.GraphicConfig.Resources;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    [DiaAutoHarmonyPatch("{F0942556-7613-4ECC-90D5-6B0E182B8999}",
                         "PELTELOR.ElreVia.Ethercat.EthercatScanFactory",
                         "ScanDevicesToTree")]
    public static partial class ScanDevicesToTreePatch
    {
        /// <summary>
        /// Returning true lets Harmony run the original ScanDevicesToTree, while returning false
        /// skips it and makes __result the return value. The IScannedDevice objects in
        /// scannedDevices are changed in place.
        /// </summary>
        public static bool Prefix(object __instance,
                                  List<IScannedDevice> scannedDevices,
                                  ref List<IScannedDevice> __result)
        {
            if ((scannedDevices == null) || (scannedDevices.Count == 0))
            {
                return true;
            }

            IList<IDeviceDescription> lsEcatSlaveDevDesc;
            // No description can be matched without the slave description list, so the original
            // method handles the scan.
            if (!AddScanDevicePatch.TryGetEcatSlaveDevDesc(__instance, out lsEcatSlaveDevDesc))
            {
                return true;
            }

            // __result is replaced only after both early returns, so the original keeps its own
            // result whenever it runs.
            __result = new List<IScannedDevice>();
            List<EthercatDevice> lstEthercatEntries = new List<EthercatDevice>();
            // The converter parses IEC-formatted revision values in the type 65 revision check.
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (IScannedDevice scannedDevice in scannedDevices)
            {
                lstEthercatEntries.Add(new EthercatDevice { device = scannedDevice });
            }

            // Holds the latest type 65 entry seen in this pass, whose description type 68 entries
            // consult. Its value at the end of the pass also seeds the tree-building pass.
            EthercatDevice hostDevice = null;
            List<EthercatDevice> lstEntriesWithUnknownDevDesc = new List<EthercatDevice>();

            foreach (EthercatDevice entry in lstEthercatEntries)
            {
                List<IDeviceDescription> lWithHideInCatalogDevDesc = new List<IDeviceDescription>();
                List<IDeviceDescription> lWithoutHideInCatalogDevDesc = new List<IDeviceDescription>();

                foreach (DeviceScanAdditionalParameters parameters in entry.device.AdditionalParams)
                {
                    if (parameters.lParameterID == ETCConstants.ETC_STATIONALIAS)
                    {
                        parameters.bEditable = true;
                    }
                }

                bool bMatch = false;
                IDeviceDescription hit = null;
                foreach (IDeviceDescription devDesc in lsEcatSlaveDevDesc)
                {
                    // A description matches when its Id starts with the scanned type name,
                    // ignoring case, and its type number is equal. Every match is kept, and hit
                    // ends as the last one.
                    if (devDesc.DeviceIdentification.Id.StartsWith(entry.device.DeviceTypeName, StringComparison.OrdinalIgnoreCase) &&
                         devDesc.DeviceIdentification.Type == entry.device.DeviceType)
                    {
                        hit = devDesc;
                        (hit.HideInCatalogue ? lWithHideInCatalogDevDesc : lWithoutHideInCatalogDevDesc).Add(devDesc);
                        bMatch = true;
                    }
                }

                // The id fallback runs for type 65 only when no visible description matched by
                // name.
                if (lWithoutHideInCatalogDevDesc.Count == 0 &&
                    entry.device.DeviceType == 65)
                {
                    // The id is hex vendor, underscore and hex product padded to 8 digits, e.g.
                    // vendor 0x2 and product 0x1234 give "2_00001234".
                    string id = entry.device.VendorId.ToString("X", CultureInfo.InvariantCulture) + "_" + entry.device.ProductID.ToString("X", CultureInfo.InvariantCulture).PadLeft(8, '0');

                    foreach (IDeviceDescription devDesc in lsEcatSlaveDevDesc)
                    {
                        if (devDesc.DeviceIdentification.Id.StartsWith(id, StringComparison.OrdinalIgnoreCase) &&
                            devDesc.DeviceIdentification.Type == entry.device.DeviceType)
                        {
                            foreach (IConnector connector in devDesc.Connectors)
                            {
                                // Only connectors carrying both revision parameters take part, and
                                // the check mode decides how revisions compare.
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKREVISIONNBR) &&
                                    connector.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                                {
                                    uint uiRevSlave;
                                    // The return value is ignored, so when conversion fails the
                                    // reference revision is 0.
                                    TryConvertToUInt32(conv, connector.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value, out uiRevSlave);
                                    byte byRevCheck;
                                    if (byte.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKREVISIONNBR).Value, out byRevCheck))
                                    {
                                        // A continue inside the switch moves to the next
                                        // connector, so the last connector with mode 0–5 decides
                                        // bMatch. Any other or unparsable mode leaves bMatch as it
                                        // was, including a value from an earlier description.
                                        switch (byRevCheck)
                                        {
                                            case 0:
                                                bMatch = (entry.device.Revision == uiRevSlave);
                                                continue;

                                            case 1:
                                                bMatch = (entry.device.Revision >= uiRevSlave);
                                                continue;

                                            case 2:
                                                // Mode 2 compares only the low 16 bits.
                                                bMatch = ((entry.device.Revision & 0xffff) == (uiRevSlave & 0xffff));
                                                continue;

                                            case 3:
                                                // Mode 3 requires equal low words and a high word at
                                                // least the reference's, e.g. reference 0x00020005
                                                // accepts 0x00030005 but not 0x00010005.
                                                bMatch = (((entry.device.Revision & 0xffff) == (uiRevSlave & 0xffff)) &&
                                                         !((entry.device.Revision & ~0xffffL) < (uiRevSlave & 0xffff0000)));
                                                continue;

                                            case 4:
                                                // Mode 4 compares only the high 16 bits.
                                                bMatch = ((entry.device.Revision & ~0xffffL) == (uiRevSlave & 0xffff0000));
                                                continue;

                                            case 5:
                                                // Mode 5 requires equal high words and a low word at
                                                // least the reference's, e.g. reference 0x00020003
                                                // accepts 0x00020007 but not 0x00030007.
                                                bMatch = (((entry.device.Revision & 0xffff) >= (uiRevSlave & 0xffff)) &&
                                                          ((entry.device.Revision & ~0xffffL) == (uiRevSlave & 0xffff0000)));
                                                continue;
                                        }
                                    }
                                }
                            }

                            // Accepted descriptions are added once to the list matching their
                            // catalogue visibility. Rejected ones are disposed when they are
                            // disposable.
                            if (bMatch)
                            {
                                hit = devDesc;
                                List<IDeviceDescription> l = hit.HideInCatalogue ? lWithHideInCatalogDevDesc : lWithoutHideInCatalogDevDesc;
                                if (!l.Contains(devDesc))
                                {
                                    l.Add(devDesc);
                                }
                            }
                            else if (devDesc is IDisposable)
                            {
                                (devDesc as IDisposable).Dispose();
                            }
                        }
                    }
                }

                if (lWithoutHideInCatalogDevDesc.Count == 0 &&
                    entry.device.DeviceType == 68)
                {
                    // The flag ends true when the host has no Parent connector or its last Parent
                    // connector has ModuleType 1067. The continue then skips this whole entry: it
                    // gets no description, name or error flag and is not listed as unknown.
                    if ((hostDevice != null) && (hostDevice.device != null) && (hostDevice.device.DevDesc != null) && (hostDevice.device.DevDesc.Connectors != null))
                    {
                        bool bmatch = true;
                        foreach (IConnector hc in hostDevice.device.DevDesc.Connectors)
                        {
                            if (hc.ConnectorRole == ConnectorRole.Parent)
                            {
                                bmatch = false;
                                if (hc.ModuleType == 1067)
                                {
                                    bmatch = true;
                                }
                            }
                        }

                        if (bmatch)
                        {
                            continue;
                        }
                    }

                    string id = entry.device.VendorId.ToString("X", CultureInfo.InvariantCulture) + "_" + entry.device.ProductID.ToString("X", CultureInfo.InvariantCulture).PadLeft(8, '0');
                    foreach (IDeviceDescription devDesc in lsEcatSlaveDevDesc)
                    {
                        if (devDesc.DeviceIdentification.Id.StartsWith(id, StringComparison.OrdinalIgnoreCase) &&
                            devDesc.DeviceIdentification.Type == entry.device.DeviceType)
                        {
                            //match boxes with connector RoleHost to parent
                            if ((hostDevice != null) && (hostDevice.device != null) && (hostDevice.device.DevDesc != null) && (hostDevice.device.DevDesc.Connectors != null))
                            {
                                if (devDesc != null && devDesc.Connectors != null)
                                {
                                    bool bmatch = false;
                                    foreach (IConnector hc in hostDevice.device.DevDesc.Connectors)
                                    {
                                        if (hc.ConnectorRole == ConnectorRole.Parent)
                                        {
                                            IConnector7 hostConnector = hc as IConnector7;
                                            foreach (IConnector devConnector in devDesc.Connectors)
                                            {
                                                // The patched factory's private static
                                                // CheckMatchInterface is called by reflection for
                                                // each box connector against each host Parent
                                                // connector, and any true pair accepts the
                                                // description. The result is cast to bool.
                                                if ((bool)PelreLin.FenlaRex.CommonUtilities.Reflection.InvokePrivateStaticMethod(__instance, "CheckMatchInterface", new object[] { devConnector as IConnector7, hostConnector }))
                                                {
                                                    bmatch = true;
                                                }
                                            }
                                        }
                                    }

                                    if (bmatch == false)
                                    {
                                        continue; // this box does not have the correct hostconnector
                                    }
                                }
                            }

                            hit = devDesc;
                            List<IDeviceDescription> l = hit.HideInCatalogue ? lWithHideInCatalogDevDesc : lWithoutHideInCatalogDevDesc;
                            if (!l.Contains(devDesc))
                            {
                                l.Add(devDesc);
                            }

                            bMatch = true;
                        }
                    }

                    if (!bMatch && entry.device.ProductID == 0)
                    {
                        continue; // vendor specific value
                    }
                }

                if (bMatch)
                {
                    // Only hit supplies the name, id and type, so a true bMatch without hit leaves
                    // the device as scanned.
                    if (hit != null)
                    {
                        entry.device.DeviceTypeName = hit.DeviceInfo.Name;
                        entry.device.DeviceID = hit.DeviceIdentification.Id;
                        entry.device.DeviceType = hit.DeviceIdentification.Type;
                        entry.device.AddMultiDevDesc(lWithoutHideInCatalogDevDesc.Count > 0 ? lWithoutHideInCatalogDevDesc : lWithHideInCatalogDevDesc);
                        // The name defaults to an IEC identifier built from the description name.
                        // A non-empty DefaultInstanceName from IDeviceInfo2 replaces it.
                        string strDeviceName = entry.device.BuildIecIdentifier(hit.DeviceInfo.Name);
                        if (hit.DeviceInfo is IDeviceInfo2)
                        {
                            string strInstanceName = (hit.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                            if (!string.IsNullOrEmpty(strInstanceName))
                            {
                                strDeviceName = entry.device.BuildIecIdentifier(strInstanceName);
                            }
                        }
                        entry.device.DeviceName = strDeviceName;
                    }
                }
                else
                {
                    // Vendor 0x2, product 0x1234 and revision 0x10 give "Vendorcode: 0x2,
                    // Productcode: 0x1234, Revision: 0x10".
                    entry.device.DeviceTypeName = string.Format("Vendorcode: 0x{0}, Productcode: 0x{1}, Revision: 0x{2}",
                                                                entry.device.VendorId.ToString("X", CultureInfo.InvariantCulture),
                                                                entry.device.ProductID.ToString("X", CultureInfo.InvariantCulture),
                                                                entry.device.Revision.ToString("X", CultureInfo.InvariantCulture));
                    entry.device.DeviceName = Resources.DEVICE_SCANNER_UNKNOWN_DEVICE_NAME;
                    entry.device.DeviceError = true;

                    lstEntriesWithUnknownDevDesc.Add(entry);
                }

                // Each type 65 entry becomes the host for later type 68 entries, whether it was
                // matched or not.
                if (entry.device.DeviceType == 65)
                {
                    hostDevice = entry;
                }
            }

            // Sub-devices are numbered from 0 under each host, and the counter restarts at every
            // non-sub-device entry.
            int nSubIndex = 0;

            foreach (EthercatDevice item in lstEthercatEntries)
            {
                foreach (DeviceScanAdditionalParameters additionals in item.device.AdditionalParams)
                {
                    if (additionals.lParameterID == ETCConstants.ETC_PORTSTATUS)
                    {
                        // The value is parsed as a decimal uint, and a failed parse stores 0. If
                        // several port status parameters exist, the last one wins.
                        uint.TryParse(additionals.stValue, out item.uiPortStatus);
                    }
                }

                // Each port has a 2-bit field, and only the value 10 counts the port. E.g. status
                // 0x0A00 sets ports 1 and 2 and gives uiMaxPorts 2.
                if ((item.uiPortStatus & 0x300) == 0x200)
                {
                    item.uiMaxPorts++;
                    item.bPort1 = true;
                }

                if ((item.uiPortStatus & 0xC00) == 0x800)
                {
                    item.uiMaxPorts++;
                    item.bPort2 = true;
                }

                if ((item.uiPortStatus & 0x3000) == 0x2000)
                {
                    item.uiMaxPorts++;
                    item.bPort3 = true;
                }

                if ((item.uiPortStatus & 0xC000) == 0x8000)
                {
                    item.uiMaxPorts++;
                    item.bPort4 = true;
                }

                // For the sequence A(65), B(68), C(163), D(65), B gets index 0 and C index 1 under
                // A. D then becomes the host and resets the counter.
                if (
                    item.device.DeviceType == 68  ||
                    item.device.DeviceType == 162 ||
                    item.device.DeviceType == 163
                )
                {
                    item.device.Index = nSubIndex++;
                    // A sub-device listed before any other-type entry attaches to the last type 65
                    // entry from the first pass. With none, it keeps its index but stays
                    // unattached.
                    if (hostDevice != null)
                    {
                        hostDevice.device.AddSubDevice(item.device);
                    }
                }
                else
                {
                    nSubIndex = 0;
                    hostDevice = item;
                }
            }

            // The loop ends only once AddScanDevice calls have removed every entry from
            // lstEthercatEntries, and each call also receives the unknown-device list.
            while (lstEthercatEntries.Count > 0)
            {
                AddScanDevice(__instance, lstEntriesWithUnknownDevDesc, lstEthercatEntries, null);
            }

            // add devices with unknown DevDesc
            foreach (EthercatDevice item in lstEntriesWithUnknownDevDesc)
            {
                // Devices without a matching description are appended to the result after the
                // loop.
                __result.Add(item.device);
            }

            return false;
        }

        /// <summary>
        /// Wraps one scanned device with the port data decoded in the second pass of Prefix.
        /// </summary>
        public class EthercatDevice
        {
            public LDictionary<int, uint> _dictExplicitCount = new LDictionary<int, uint>();
            /// <summary>
            /// Raw ETC_PORTSTATUS value, 0 when absent or unparsable.
            /// </summary>
            public uint uiPortStatus;
            /// <summary>
            /// Number of ports whose status field equals binary 10, from 0 to 4, with bPort1 to
            /// bPort4 marking which ones.
            /// </summary>
            public uint uiMaxPorts;
            public uint uiActualPort;
            public bool bPort1;
            public bool bPort2;
            public bool bPort3;
            public bool bPort4;
            public uint uiSubDeviceCount;
            public uint uiFixedDeviceCount;
            public IScannedDevice device;
        }

        /// <summary>
        /// Converts an IEC integer literal to uint through the language model converter. It returns
        /// false with uiValue 0 for a null converter, a null or empty string, or any failure.
        /// </summary>
        public static bool TryConvertToUInt32(IConverterFromIEC conv, string stValue, out uint uiValue)
        {
            uiValue = 0;
            if (conv == null)
            {
                return false;
            }
            else
            {
                object oValue;
                TypeClass typeClass;

                if (!string.IsNullOrEmpty(stValue))
                {
                    try
                    {
                        // GetInteger parses the literal, and Convert.ToUInt32 throws for negative
                        // or over-large values. The catch turns either failure into false with 0.
                        conv.GetInteger(stValue, out oValue, out typeClass);
                        uiValue = Convert.ToUInt32(oValue, CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch
                    {
                        uiValue = 0;
                        return false;
                    }
                }
                else
                {
                    uiValue = 0;
                    return false;
                }
            }
        }
    }
}
