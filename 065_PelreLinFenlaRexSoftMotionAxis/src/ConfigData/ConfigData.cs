/*
 * Loads an embedded JSON resource once into a shared PageSDOMatcher and uses it to turn a page
 * GUID into an array of SDO identifiers for a given device. ConfigData.Instance reads and
 * deserializes the resource on first access and returns the same object afterwards. BuildSDOArray
 * finds the groups that list the page and asks GetOffset whether the device has an index-shift
 * range. It then builds each entry through GetIndex and ConvertFromIECValue, which parse the
 * stored strings as IEC values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PelreLin.FenlaRex.SoftMotionAxis.ConfigData
{
    internal class ConfigData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.ConfigData.ConfigData.json";
        private static PageSDOMatcher _instance = null;

        protected ConfigData()
        {
        }

        public static PageSDOMatcher Instance
        {
            get
            {
                // The resource is read only on the first access, and the cached object is then
                // shared by every caller.
                if (_instance == null)
                {
                    Stream stream = typeof(ConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME);
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string json = sr.ReadToEnd();
                        _instance = JsonConvert.DeserializeObject<PageSDOMatcher>(json);
                    }
                }
                return _instance;
            }
        }
    }

    internal class PageSDOMatcher
    {
        [JsonProperty("matchings")]
        protected List<PageSDOList> _pageSdoList;

        /// <summary>
        /// Parses an IEC-formatted string into a boxed integer with the language model's converter
        /// and discards the detected type class. Callers narrow the result with Convert.ToByte or
        /// Convert.ToUInt16, which throw if the value does not fit.
        /// </summary>
        public object ConvertFromIECValue(string value)
        {
            var iecConverter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();

            object intValue = null;
            TypeClass typeClass;
            iecConverter.GetInteger(value, out intValue, out typeClass);

            return intValue;
        }

        /// <summary>
        /// Returns null when no group lists pageGuid. Each matching group allocates a fresh array,
        /// so if several groups list the same page, the last one wins. Entries keep the order of
        /// the group's sdos list.
        /// </summary>
        public SDOIdentifier[] BuildSDOArray(string pageGuid, IDeviceObject device)
        {
            SDOIdentifier[] sdOIdentifierArray = null;
            foreach (PageSDOList psl in _pageSdoList)
            {
                if (psl.PageGuidList.Contains(pageGuid))
                {
                    sdOIdentifierArray = new SDOIdentifier[psl.SdoList.Count];

                    ushort minIndex, maxIndex, offset;
                    // The range and offset come from the group's increments entry for this
                    // device's id. Without such an entry, indexes pass through unchanged.
                    bool hasOffset = GetOffset(psl.IncrementSettings, device, out minIndex, out maxIndex, out offset);

                    for (int i = 0; i < psl.SdoList.Count; i++)
                    {
                        SDOIdentifier s = new SDOIdentifier()
                        {
                            Index = GetIndex(hasOffset, psl.SdoList[i].Index, minIndex, maxIndex, offset, device),
                            SubIndex = Convert.ToByte(ConvertFromIECValue(psl.SdoList[i].SubIndex), CultureInfo.InvariantCulture),
                            SdoName = psl.SdoList[i].Name,
                            Size = psl.SdoList[i].Size
                        };
                        sdOIdentifierArray.SetValue(s, i);
                    }
                }
            }
            return sdOIdentifierArray;
        }

        /// <summary>
        /// Uses the first increments entry whose Id equals the device id under a case-sensitive
        /// invariant-culture comparison. On a parse or overflow failure the error is logged and
        /// false is returned, so the group is treated as having no offset. The out values may then
        /// be partly set, but GetIndex ignores them when this returns false.
        /// </summary>
        private bool GetOffset(List<IncrementInfo> IncrementSettings, IDeviceObject device, out ushort minIndex, out ushort maxIndex, out ushort offset)
        {
            minIndex = 0;
            maxIndex = 0;
            offset = 0;
            // A group without an increments list never shifts indexes.
            if (IncrementSettings == null) return false;

            foreach (IncrementInfo info in IncrementSettings)
            {
                if (device.DeviceIdentification.Id.Equals(info.Id, StringComparison.InvariantCulture))
                {
                    try
                    {
                        minIndex = Convert.ToUInt16(ConvertFromIECValue(info.Min), CultureInfo.InvariantCulture);
                        maxIndex = Convert.ToUInt16(ConvertFromIECValue(info.Max), CultureInfo.InvariantCulture);
                        offset = Convert.ToUInt16(ConvertFromIECValue(info.Offset), CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception e)
                    {
                        APEnvironment.LogWrapper.Error("PageSDOMatcher", e.ToString());
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only indexes inside the inclusive range minIndex to maxIndex go through
        /// Utility.CalculateIndex with the offset. For example, with min 0x6000 and max 0x67FF, an
        /// index of 0x7000 comes back exactly as parsed.
        /// </summary>
        private ushort GetIndex(bool hasOffset, string index, ushort minIndex, ushort maxIndex, ushort offset, PELTELOR.ElreVia.Core.Objects.IObject device)
        {
            ushort uShortIndex = Convert.ToUInt16(ConvertFromIECValue(index), CultureInfo.InvariantCulture);
            if (hasOffset && uShortIndex >= minIndex && uShortIndex <= maxIndex)
            {
                return Utility.CalculateIndex(uShortIndex, device, offset);
            }
            return uShortIndex;
        }
    }


    /// <summary>
    /// One JSON group holds the pages it serves, the SDOs to read for them and optional per-device
    /// index shifts.
    /// </summary>
    internal class PageSDOList
    {
        [JsonProperty("page_guids")]
        public List<string> PageGuidList { get; set; }

        [JsonProperty("sdos")]
        public List<SDOIDentifier> SdoList { get; set; }

        [JsonProperty("increments")]
        public List<IncrementInfo> IncrementSettings { get; set; }
    }
}
