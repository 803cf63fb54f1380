/*
 * Rebuilds the EtherCAT PDO mapping of a slave that has IO-Link slot connectors (module type 160),
 * and supplies a logger page filter for EtherCAT connectors. For each IO-Link device under the
 * slave, the process data descriptions are read and laid out in one bit map per direction. Gaps
 * become padding items and names are made unique. The matching output and input PDOs are then
 * rewritten either entry by entry or as a single byte array, and channel information is recorded
 * in the slave data when it is given. EtherCATLoggerPage uses a master parameter to decide whether
 * a filter is created, and EtherCATLoggerFilter matches log entries by CmpID and an ErrorID built
 * from module address values.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat {

   internal static class IoLinkInJalralor {

      #region IoLink ProcessData

      /// <summary>
      /// Name given to the single entry that AddIoLinkEntriesArray creates when a PDO is laid out
      /// as a byte array.
      /// </summary>
      internal const string ArrayPdoName = "Data";

      /// <summary>
      /// The sub-object position i of each IO-Link device is also its PDO offset. For example, the
      /// device at position 2 rewrites PDOs 0x1602 and 0x1A02, and its entries go under 0x7020 and
      /// 0x6020.
      /// </summary>
      internal static void ChangePDOItemsForIoLink(IDeviceObject slave, LList<PDOITEM> liPdoItems, EthercatSlaveData slavedata) {
         if (slave == null) {
            return;
         }
         bool bHasIoLinkSlots = false;
         foreach (IConnector con in slave.Connectors) {
            bHasIoLinkSlots |= (con.ModuleType == 160);
         }
         // Slaves without any IO-Link slot connector leave the PDO list untouched.
         if (!bHasIoLinkSlots) {
            return;
         }
         Guid[] guids = slave.MetaObject.SubObjectGuids;
         for (int i = 0; i < guids.Length; i++) {
            IMetaObject hGuidObj = APEnvironment.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, guids[i]);
            IDeviceObject ioLinkDevice = null;
            if (hGuidObj != null) {
               ioLinkDevice = (hGuidObj.Object as ISlotDeviceObject)?.GetDeviceObject();
            }
            if (ioLinkDevice != null) {
               bool bDataAreas = false;
               foreach (IConnector ioLinkcon in ioLinkDevice.Connectors) {
                  // Parameter 1006 is parsed on every connector, so the last connector decides. A
                  // missing parameter or unparsable text gives false, and the layout is then
                  // chosen by alignment.
                  bool.TryParse(ioLinkcon.HostParameterSet.GetParameter(1006)?.Value, out bDataAreas);
               }
               if (slavedata != null) {
                  // Overwritten for each device, so it ends up holding the value of the last
                  // IO-Link device processed.
                  slavedata.bCeateIoLinkAsArray = bDataAreas;
               }
               ChangePDOItemsForIoLinkDevice(ioLinkDevice, liPdoItems, slavedata, i, bDataAreas);
            }
         }
      }

      private static void ChangePDOItemsForIoLinkDevice(IDeviceObject ioLinkDevice, LList<PDOITEM> liPdoItems, EthercatSlaveData slavedata, int nIndex, bool bCeateIoLinkAsArray) {
         // Read once per device and used for both directions; AddIoLinkEntries filters the items
         // by channel type.
         LList<IoLinkProcessData> liData = ReadIOLinkParameters(ioLinkDevice, slavedata);
         foreach (PDOITEM pdoitem in liPdoItems) {
            #region Process Data Output
            if (pdoitem.uiIndex == 0x1600 + nIndex) {
               // Clearing first makes each run replace earlier entries instead of appending to
               // them, and iPdoEntryCount is then kept in step with the list.
               pdoitem.Entry.Clear();
               AddIoLinkEntries(liData, pdoitem, nIndex, bCeateIoLinkAsArray);
               pdoitem.iPdoEntryCount = pdoitem.Entry.Count;
            }
            #endregion
            #region Process Data Input
            if (pdoitem.uiIndex == 0x1A00 + nIndex) {
               pdoitem.Entry.Clear();
               AddIoLinkEntries(liData, pdoitem, nIndex, bCeateIoLinkAsArray);
               pdoitem.iPdoEntryCount = pdoitem.Entry.Count;
            }
            #endregion
         }
      }

      private static void AddIoLinkEntries(LList<IoLinkProcessData> liData, PDOITEM item, int nIndex, bool bCeateIoLinkAsArray) {
         ///Create as Array if user forces it
         if (bCeateIoLinkAsArray) {
            AddIoLinkEntriesArray(liData, item, nIndex);
            return;
         }
         ///Check whether all data is byte aligned.
         ///Create array if not. Create data if all data is byte aligned.
         foreach (IoLinkProcessData data in liData) {
            // RX PDOs skip input items (channel type 1) and TX PDOs skip output items (channel
            // type 2). Padding items carry the channel type of their bit map, so they are filtered
            // the same way.
            if ((item.Type == PDOTYPE.RX && data.ChannelType == 1)
               || (item.Type == PDOTYPE.TX && data.ChannelType == 2)) {
               continue;
            }
            // Items of 8 bits or fewer never force the array layout. A wider item must be byte
            // aligned in both offset and length: 16 bits at offset 8 keeps single entries, while
            // 12 bits at offset 4 switches the whole PDO to an array. Padding counts too, so a
            // 12-bit gap also forces the array layout.
            if (data.BitLength > 8) {
               if (data.BitOffset % 8 != 0 || data.BitLength % 8 != 0) {
                  AddIoLinkEntriesArray(liData, item, nIndex);
                  return;
               }
            }
         }
         AddIoLinkEntriesData(liData, item, nIndex);
      }

      private static void AddIoLinkEntriesData(LList<IoLinkProcessData> liData, PDOITEM item, int nIndex) {
         // item.Type is fixed for the whole loop, so only one counter advances. Subindices run 1,
         // 2, 3 in list order, and padding items consume none.
         ushort usIndexGroupData = 0x1;
         ushort usIndexGroupArray = 0x1;
         foreach (IoLinkProcessData data in liData) {
            if ((item.Type == PDOTYPE.RX && data.ChannelType == 1)
               || (item.Type == PDOTYPE.TX && data.ChannelType == 2)) {
               continue;
            }
            PDOITEMENTRY entry = new PDOITEMENTRY {
               uiSize = data.BitLength
            };
            item.Entry.Add(entry);
            //create dummy data
            if (data.FillData) {
               continue;
            }
            //create entry
            if (item.Type == PDOTYPE.RX) {
               // Each device owns a block of 16 indices: device 1 maps outputs to 0x7010 and
               // inputs to 0x6010.
               entry.uiIndex = 0x7000u + (uint)(nIndex * 16);
               entry.usSubIndex = usIndexGroupData++;
            } else {
               entry.uiIndex = 0x6000u + (uint)(nIndex * 16);
               entry.usSubIndex = usIndexGroupArray++;
            }
            entry.sDataType = data.DataType;
            entry.sName = data.Name;
            // SwapData is set only for byte-aligned entries of 16 bits or more; other entries keep
            // their default.
            if (data.BitOffset % 8 == 0) {
               entry.SwapData = entry.uiSize >= 16;
            }
         }
      }

      /// <summary>
      /// Produces at most one entry: the first item of this direction supplies TotalLength, and the
      /// loop returns right after it. With no matching item the PDO stays empty.
      /// </summary>
      private static void AddIoLinkEntriesArray(LList<IoLinkProcessData> liData, PDOITEM item, int nIndex) {
         foreach (IoLinkProcessData data in liData) {
            if ((item.Type == PDOTYPE.RX && data.ChannelType == 1)
               || (item.Type == PDOTYPE.TX && data.ChannelType == 2)) {
               continue;
            }
            PDOITEMENTRY entry = new PDOITEMENTRY {
               uiSize = data.TotalLength
            };
            item.Entry.Add(entry);
            if (item.Type == PDOTYPE.RX) {
               entry.uiIndex = 0x7000u + (uint)(nIndex * 16);
            } else {
               entry.uiIndex = 0x6000u + (uint)(nIndex * 16);
            }
            entry.usSubIndex = 1;
            // The byte count is rounded up. TotalLength 20 gives (20+7)/8-1 = 2, so the type is
            // ARRAY[0..2] OF BYTE while uiSize stays 20.
            entry.sDataType = $"ARRAY[0..{(data.TotalLength + 7) / 8 - 1}] OF BYTE";
            entry.sName = ArrayPdoName;
            return;
         }
      }

      /// <summary>
      /// Returns input items first and then output items, each in EtherCAT bit order with padding
      /// inserted. A null device gives an empty list.
      /// </summary>
      private static LList<IoLinkProcessData> ReadIOLinkParameters(IDeviceObject ioLinkDevice, EthercatSlaveData slavedata) {
         if (ioLinkDevice == null) {
            return new LList<IoLinkProcessData>();
         }
         IoLinkProcessData[] arDataInputs = null;
         IoLinkProcessData[] arDataOutputs = null;
         foreach (IConnector con in ioLinkDevice.Connectors) {
            foreach (IParameter10 parameter in con.HostParameterSet) {
               // A description parameter is paired with the parameter whose Id is one lower, which
               // supplies the visible name and base type. Descriptions without such a neighbour
               // are ignored, and sub-elements that are missing or do not parse leave their value
               // at 0.
               if (parameter.ParamType.EndsWith("ProcessDataDescription")
                  && con.HostParameterSet.Contains(parameter.Id - 1)) {
                  IParameter paramChannel = con.HostParameterSet.GetParameter(parameter.Id - 1);
                  IoLinkProcessData data = new IoLinkProcessData();
                  ushort.TryParse(parameter.SubElements["bitOffset"]?.Value, out ushort usBitOffset);
                  ushort.TryParse(parameter.SubElements["bitLength"]?.Value, out ushort usBitLength);
                  ushort.TryParse(parameter.SubElements["totalLength"]?.Value, out ushort usTotalLength);
                  byte.TryParse(parameter.SubElements["channelType"]?.Value, out byte byChannelType);
                  data.BitLength = usBitLength;
                  data.BitOffset = usBitOffset;
                  data.TotalLength = usTotalLength;
                  data.ChannelType = byChannelType;
                  data.Name = paramChannel.VisibleName;
                  data.DataType = paramChannel.BaseType;
                  // The bit map arrays are locals of this call, so items from different devices
                  // never share a map.
                  FillIoLinkArray(ref arDataInputs, ref arDataOutputs, data, byChannelType);
                  AddIoLinkData(ioLinkDevice, slavedata, paramChannel, data);
               }
            }
         }
         // Items with a channel type other than 1 or 2 are not placed in a bit map and so never
         // reach the result, although AddIoLinkData still records them.
         LList<IoLinkProcessData> liAlignedDataInputs = AlignIoLinkData(arDataInputs, 1);
         LList<IoLinkProcessData> liAlignedDataOutputs = AlignIoLinkData(arDataOutputs, 2);
         LList<IoLinkProcessData> liAlignedData = new LList<IoLinkProcessData>();
         liAlignedData.AddRange(liAlignedDataInputs);
         liAlignedData.AddRange(liAlignedDataOutputs);
         ///Make unique names
         MakeUniqueName(liAlignedData);
         return liAlignedData;
      }

      /// <summary>
      /// Repeated names get a numeric suffix: three items named Temp become Temp, Temp_1 and
      /// Temp_2. Empty names are skipped and may repeat.
      /// </summary>
      private static void MakeUniqueName(LList<IoLinkProcessData> liData) {
         LList<string> liNames = new LList<string>();
         foreach (IoLinkProcessData data in liData) {
            if (string.IsNullOrEmpty(data.Name)) {
               continue;
            }
            int iV = 1;
            string name = data.Name;
            while (liNames.Contains(name)) {
               name = data.Name + "_" + iV;
               iV++;
            }
            data.Name = name;
            liNames.Add(data.Name);
         }
      }

      /// <summary>
      /// The length of the bit map comes from the TotalLength of the first item of that channel
      /// type, and later items reuse that array. Each cell holds the item that owns the bit, and a
      /// later item overwrites any cells it shares with an earlier one.
      /// </summary>
      private static void FillIoLinkArray(ref IoLinkProcessData[] arDataInputs, ref IoLinkProcessData[] arDataOutputs, IoLinkProcessData data, byte byChannelType) {
         if (byChannelType == 1) {
            if (arDataInputs == null) {
               arDataInputs = new IoLinkProcessData[data.TotalLength];
            }
            // TotalLength acts as a start value that Math.Min lowers to the first occupied bit; a
            // zero-length item keeps it.
            data.BitOffsetEtherCAT = data.TotalLength;
            // IO-Link offsets count from the end of the data, so the byte order is reversed while
            // bit numbers inside a byte stay the same. With TotalLength 16, offset 0 and length 8,
            // i runs 8..15, iNBit runs 15..8, and BitOffsetEtherCAT becomes 8. With offset 8, the
            // same item lands on bits 0..7.
            for (int i = data.TotalLength - data.BitOffset - data.BitLength; i < data.TotalLength - data.BitOffset; i++) {
               int iNBit = (i / 8) * 8 + (7 - i % 8);
               arDataInputs[iNBit] = data;
               data.BitOffsetEtherCAT = (ushort)Math.Min(data.BitOffsetEtherCAT, iNBit);
            }
         }
         if (byChannelType == 2) {
            if (arDataOutputs == null) {
               arDataOutputs = new IoLinkProcessData[data.TotalLength];
            }
            data.BitOffsetEtherCAT = data.TotalLength;
            // Same mapping as for inputs, applied to the output bit map.
            for (int i = data.TotalLength - data.BitOffset - data.BitLength; i < data.TotalLength - data.BitOffset; i++) {
               int iNBit = (i / 8) * 8 + (7 - i % 8);
               arDataOutputs[iNBit] = data;
               data.BitOffsetEtherCAT = (ushort)Math.Min(data.BitOffsetEtherCAT, iNBit);
            }
         }
      }

      /// <summary>
      /// Does nothing without slave data. Otherwise channels are grouped under the guid of their
      /// IO-Link device, each keyed by its own newly created data object.
      /// </summary>
      private static void AddIoLinkData(IDeviceObject ioLinkDevice, EthercatSlaveData slavedata, IParameter paramChannel, IoLinkProcessData data) {
         if (slavedata == null) {
            return;
         }
         Guid ioLinkDeviceGuid = ioLinkDevice.MetaObject.ObjectGuid;
         ///Slavedata contains the ioLinkChannels necessary for example in the getInfoData method
         ///ioLinkChannels -> guid of the ioLink device -> LDictionary<IoLinkProcessData, IParameter> = information and Parameters of each channel
         if (!slavedata.dictIoLinkChannels.TryGetValue(ioLinkDeviceGuid, out LDictionary<IoLinkProcessData, IParameter> dictChannels)) {
            dictChannels = new LDictionary<IoLinkProcessData, IParameter>();
            slavedata.dictIoLinkChannels.Add(ioLinkDeviceGuid, dictChannels);
         }
         dictChannels.Add(data, paramChannel);
      }

      /// <summary>
      /// Walks the bit map in order and compresses it. Each run of empty bits becomes one padding
      /// item whose BitLength is the run length, and each owned run yields its item once. For
      /// example, a 16-bit map with item A on bits 8..15 gives padding of 8 bits followed by A.
      /// </summary>
      private static LList<IoLinkProcessData> AlignIoLinkData(IoLinkProcessData[] arData, byte byChannelType) {
         LList<IoLinkProcessData> li = new LList<IoLinkProcessData>();
         if (arData == null) {
            return li;
         }
         IoLinkProcessData dataLast = null; 
         IoLinkProcessData dataUnusedBits = null;
         for (int i = 0; i < arData.Length; i++) {
            if (arData[i] == null) {
               if (dataUnusedBits == null) {
                  dataUnusedBits = new IoLinkProcessData {
                     FillData = true,
                     ChannelType = byChannelType,
                     TotalLength = (ushort)arData.Length
                  };
                  li.Add(dataUnusedBits);
               }
               dataUnusedBits.BitLength++;
            } else {
               // Clearing this makes the next gap start a new padding item instead of extending
               // the previous one.
               dataUnusedBits = null;
               // An item is added only when it differs from the last one added, so a multi-bit
               // item appears once; gaps do not reset dataLast.
               if (arData[i] != dataLast) {
                  dataLast = arData[i];
                  li.Add(dataLast);
               }
            }
         }
         return li;
      }

      #endregion
   }

   [TypeGuid("{90FE9ADD-6CBF-41B6-A1F7-CD71A8F20380}")]
   public class EtherCATLoggerPage : ILoggerPageFilterFactory {
      /// <summary>
      /// Module type 64 connectors read the show-logger parameter from themselves, and child
      /// connectors of type 65 read it from the master connector found through ETCHelper. A missing
      /// parameter, an unparsable value, false, or any other module type gives null, meaning no
      /// filter.
      /// </summary>
      public ILoggerPageFilter CreateLoggerPageFilter(IConnector connector) {
         if (connector.ModuleType == 64
            && connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE)) {
            bool.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE).Value, out bool bShow);
            if (bShow) {
               return new EtherCATLoggerFilter(connector);
            }
         }
         if (connector.ModuleType == 65
            && connector.ConnectorRole == ConnectorRole.Child) {
            IMetaObject meta = connector.GetDeviceObject()?.MetaObject;
            if (meta == null) {
               return null;
            }
            IConnector conMaster = ETCHelper.GetConnectorMaster(meta.ObjectGuid, meta.ProjectHandle);
            if (conMaster == null || !conMaster.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE)) {
               return null;
            }
            bool.TryParse(conMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SHOWLOGGERPAGE).Value, out bool bShow);
            if (bShow) {
               return new EtherCATLoggerFilter(connector, conMaster);
            }
         }
         return null;
      }
   }

   internal class EtherCATLoggerFilter : ILoggerPageFilter {
      /// <summary>
      /// Filled by GetModuleAddress in the constructor and selects the case in ShowLoggerEntry. It
      /// stays 0 if the connector is not an IIoProvider, and then no entry is shown.
      /// </summary>
      private readonly uint _uiModuleType;
      /// <summary>
      /// For module type 64 only the low byte of ErrorID is compared, so the uint.MaxValue default
      /// never matches.
      /// </summary>
      private readonly uint _uiMasterInstance = uint.MaxValue;
      private readonly uint _uiSlaveInstance = uint.MaxValue;

      public EtherCATLoggerFilter(IConnector con, IConnector conmaster = null) {
         if (con.ModuleType == 64) {
            (con as IIoProvider)?.GetModuleAddress(out _uiModuleType, out _uiMasterInstance);
         }
         // For a slave, the master's first address value is discarded; only the master instance is
         // kept and combined with the slave's own address.
         if (con.ModuleType == 65 && conmaster != null) {
            uint uiLoggerIDPrefix;
            (conmaster as IIoProvider)?.GetModuleAddress(out uiLoggerIDPrefix, out _uiMasterInstance);
            (con as IIoProvider)?.GetModuleAddress(out _uiModuleType, out _uiSlaveInstance);
         }
      }

      public bool ShowLoggerEntry(ILoggerEntries loggerEntry) {
         switch (_uiModuleType) {
            case 64:
               // With module type 64, entries with CmpID 4101 pass when the low byte of ErrorID
               // equals the master instance; instance 2 matches ErrorID 0x1002.
               if (loggerEntry.CmpID == 4101u
                  && (loggerEntry.ErrorID & 0x000000FF) == _uiMasterInstance) {
                  return true;
               }
               break;
            case 65:
               if (loggerEntry.CmpID == 4101u
                  && loggerEntry.ErrorID == ((_uiModuleType << 24) | (_uiSlaveInstance << 8) | _uiMasterInstance)) {
                  return true;
               }
               break;
            default:
               break;
         }
         return false;
      }
   }
}
