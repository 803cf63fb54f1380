/*
 * Carries the options for one conversion run: mode, ARRAY and STRUCT handling, overwrite flag,
 * device filter and source list. It also selects which source entries a converter processes.
 */
using System.Collections.Generic;
using System.Linq;
using ALDARIO.Combivis.Base.ParameterList.Entries;
using ALDARIO.Combivis.Base.ParameterList.Utilities;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    public class ParameterListConversionSettings
    {
        public ParameterListConversionMode Mode { get; set; }

        public bool ConvertARRAYandSTRUCT { get; set; }

        public bool OverwriteExistingList { get; set; }

        public SortedList<ushort, bool> DeviceFilter { get; set; }

        public IParameterList SourceParameterlist { get; set; }

        public ParameterListConversionSettings(ParameterListConversionMode mode, bool convertArrayAndStruct, bool overwriteExistingList, SortedList<ushort, bool> deviceFilter, IParameterList sourceParameterlist)
        {
            Mode = mode;
            ConvertARRAYandSTRUCT = convertArrayAndStruct;
            OverwriteExistingList = overwriteExistingList;
            DeviceFilter = deviceFilter;
            SourceParameterlist = sourceParameterlist;
        }

        /// <summary>
        /// Non-default entries always pass, while default entries pass only if their device is a
        /// filter key mapped to true. For example, with {1: true, 2: false}, entries of devices 2
        /// and 3 are dropped. The query is deferred.
        /// </summary>
        public IEnumerable<IParameterListEntry> GetFilteredParametersIncludingSpecialLines()
        {
            return from e in SourceParameterlist.Entries
                   where !(e is IDefaultParameterListEntry) || (DeviceFilter.ContainsKey((ushort)e.DeviceReference) && DeviceFilter[(ushort)e.DeviceReference])
                   select e;
        }
    }
}
