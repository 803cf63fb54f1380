/*
 * Builds pin descriptions from the device's custom XML, then fills in every
 * ObjectDictionary-addressed description from the device's object dictionary. This adds the
 * available function and filter values, builds value-to-name lookup tables, and copies the entry
 * name, bit size and access right into each description. Load must run before the other members:
 * until then _descriptions is null, and TryGetDescription and PinDescriptions read it directly.
 * The shown code never clears the lookup tables, so a second Load on the same instance keeps the
 * first name recorded for each value.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Loader
{
    public class PinDescriptionLoader : IPinDescriptionLoader
    {
        protected IDictionary<string, IPinDescription> _descriptions;
        protected IPinGroupCollection _pinGroups;

        public void Load(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
        {
            // A null device returns at once and leaves any earlier state as it was.
            if (devObj == null) return;
            var customInfo = new CustomDeviceInfo(devObj.DeviceInfo.Custom);
            _descriptions = customInfo.PinDescriptions;
            _pinGroups = customInfo.PinGroups;
            // This must come after the assignments above, because LoadObjectDictionary returns
            // early while _descriptions is still null.
            LoadObjectDictionary(devObj);
        }
        /// <summary>
        /// Lấy mô tả từ pin tương ứng.
        /// </summary>
        /// <param name="pinName">Tên pin.</param>
        /// <param name="desc">Mô tả tương ứng.</param>
        /// <returns> Có mô tả thì trả về true. Nếu không thì trả về false. </returns>
        public bool TryGetDescription(string pinName, out IPinDescription desc)
        {
            return _descriptions.TryGetValue(pinName, out desc);
        }

        /// <summary>
        /// Exposes the dictionary's live value collection, not a copy.
        /// </summary>
        public IEnumerable<IPinDescription> PinDescriptions => _descriptions.Values;

        public IPinGroupCollection PinGroups => _pinGroups;

        public string GetGroupName(int groupIndex)
        {
            // Picks the first group whose Index matches, and gives an empty string when none does.
            var group = _pinGroups.PinGroups.FirstOrDefault(g => g.Index == groupIndex);
            return group != null ? group.Name : string.Empty;
        }

        /// <summary>
        /// The value is looked up only in the table for the given IO type. An unknown value or any
        /// other IO type gives null.
        /// </summary>
        public string GetFunctionName(PinIOType ioType, int value)
        {
            if (ioType == PinIOType.Input)
            {
            if (!_inputFunctionValues.ContainsKey(value)) return null;
            return _inputFunctionValues[value];
            }
            else if (ioType == PinIOType.Output)
            {
            if (!_outputFunctionValues.ContainsKey(value)) return null;
            return _outputFunctionValues[value];
            }
            else if (ioType == PinIOType.InOut)
            {
            if (!_inOutFunctionValues.ContainsKey(value)) return null;
            return _inOutFunctionValues[value];
            }

            return null;
        }

        public string GetFilterName(int value)
        {
            if (!_filterValues.TryGetValue(value, out var result)) return null;
            return result;
        }

        public int GetFilterValue(string name)
        {
            // Reverse lookup from name to value. If several values share a name, the first in
            // enumeration order wins. When no entry matches, DefaultIfEmpty yields
            // Constants.FILTER_DEFAULT.
            return _filterValues.Where(f => f.Value == name).Select(f => f.Key).DefaultIfEmpty(Constants.FILTER_DEFAULT).FirstOrDefault();
        }

        public void LoadObjectDictionary(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj)
        {
            // If the descriptions were never loaded, or the OD manager cannot load the device for
            // this connector, the lookup tables stay empty and no description gets OD data.
            if (_descriptions == null) return;
            var odManager = APEnvironment.ODManagerFactory.Create();
            if (!odManager.Load(devObj, Constants.CONNECTOR_ID)) return;
            // Function values are mapped first, then filters, then name, size and access metadata;
            // each step reads only the descriptions and the OD manager.
            LoadFunctionValueMapping(odManager);
            LoadAvailableFilters(odManager);
            LoadODParameters(odManager);
        }

        private void LoadFunctionValueMapping(IBaseODManager odManager)
        {
            if (_descriptions == null) return;

            foreach (var desc in _descriptions)
            {
                var funcDesc = desc.Value.FunctionDescription;
                // Memory-addressed or missing function descriptions are skipped, so they get
                // neither available values nor table entries.
                if (funcDesc == null || funcDesc.AddressType != AddressType.ObjectDictionary) continue;
                var odItemObj = (IODItemObject)odManager.FindItemObject((uint)funcDesc.Index, (ushort)funcDesc.SubIndex);
                // Every key of the entry's enum texts is appended to AvailableFunctions, with no
                // check against values that are already there.
                var enumDict = odItemObj.Item.EnumTexts;

                // Update AvailableFunctions.
                enumDict.Keys.ToList().ForEach(e => funcDesc.AvailableFunctions.Add(e));

                // Update dictionary.
                IDictionary<int, string> updateDict = null;

                // The pin's IO type picks the target table. Pins of any other type still had their
                // AvailableFunctions filled above but add nothing to a table.
                if (desc.Value.IOType == PinIOType.Input)
                    updateDict = _inputFunctionValues;
                else if (desc.Value.IOType == PinIOType.Output)
                    updateDict = _outputFunctionValues;
                else if (desc.Value.IOType == PinIOType.InOut)
                    updateDict = _inOutFunctionValues;
                else
                    continue;

                foreach (var data in enumDict)
                {
                    // The first text seen for a value wins. If two input pins both map value 3,
                    // the pin met first in dictionary order sets the name.
                    if (!updateDict.ContainsKey(data.Key))
                        updateDict[data.Key] = data.Value;
                }
            }
        }

        // FilterDescription chỉ chứa giá trị của filter có trong OD, không có về giá trị filter memory
        private void LoadAvailableFilters(IBaseODManager odManager)
        {
            if (_descriptions == null) return;

            foreach (var desc in _descriptions)
            {
                var filterDesc = desc.Value.FilterDescription;
                if (filterDesc == null || filterDesc.AddressType != AddressType.ObjectDictionary) continue;
                var odItemObj = (IODItemObject)odManager.FindItemObject((uint)filterDesc.Index, (ushort)filterDesc.SubIndex);
                var enumDict = odItemObj.Item.EnumTexts;
                enumDict.Keys.ToList().ForEach(e => filterDesc.AvailableFilters.Add(e));

                foreach (var data in enumDict)
                {
                    // All pins share one filter table, so GetFilterName resolves a value through
                    // whichever pin first defined it; values of memory-addressed filters are never
                    // added.
                    if (!_filterValues.ContainsKey(data.Key))
                        _filterValues[data.Key] = data.Value;
                }
            }
        }

        /// <summary>
        /// The ODName set here is what CompileValidatorBase uses as the SDO name in its warning
        /// messages.
        /// </summary>
        private void LoadODParameters(IBaseODManager odManager)
        {
            if (_descriptions == null) return;

            foreach (var desc in _descriptions)
            {
                var funcDesc = desc.Value.FunctionDescription;

                if (funcDesc != null && funcDesc.AddressType == AddressType.ObjectDictionary)
                {
                    var odItem = ((IODItemObject)odManager.FindItemObject((uint)funcDesc.Index, (ushort)funcDesc.SubIndex)).Item;
                    funcDesc.ODName = odItem.Name;
                    funcDesc.BitSize = odItem.Size;
                    // The raw entry flags are turned into an access right by
                    // Utility.ParseODAccessRight.
                    funcDesc.AccessRight = Utility.ParseODAccessRight(odItem.Flags);
                }

                var polarityDesc = desc.Value.PolarityDescription;

                if (polarityDesc != null && polarityDesc.AddressType == AddressType.ObjectDictionary)
                {
                    var odItem = ((IODItemObject)odManager.FindItemObject((uint)polarityDesc.Index, (ushort)polarityDesc.SubIndex)).Item;
                    polarityDesc.ODName = odItem.Name;
                    polarityDesc.BitSize = odItem.Size;
                    polarityDesc.AccessRight = Utility.ParseODAccessRight(odItem.Flags);
                }

                var filterDesc = desc.Value.FilterDescription;

                if (filterDesc != null && filterDesc.AddressType == AddressType.ObjectDictionary)
                {
                    var odItem = ((IODItemObject)odManager.FindItemObject((uint)filterDesc.Index, (ushort)filterDesc.SubIndex)).Item;
                    filterDesc.ODName = odItem.Name;
                    filterDesc.BitSize = odItem.Size;
                    filterDesc.AccessRight = Utility.ParseODAccessRight(odItem.Flags);
                }
            }
        }

        protected IDictionary<int, string> _inputFunctionValues = new Dictionary<int, string>();
        protected IDictionary<int, string> _outputFunctionValues = new Dictionary<int, string>();
        protected IDictionary<int, string> _inOutFunctionValues = new Dictionary<int, string>();
        protected IDictionary<int, string> _filterValues = new Dictionary<int, string>();
    }
}
