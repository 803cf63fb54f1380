/*
 * Mapping data for parameter conversion: named lists of mapping types, plus one record per mapping
 * with its id, connector, source, target, type elements and parameter ids.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
   public interface IParamConverterDeviceInfo
    {
        Dictionary<string, List<string>> MappingTypes { get; }

        List<IParamConverterMappingInfo> MappingInfos { get; }
    }


    public interface IParamConverterMappingInfo
    {
        int Id { get; }

        int ConnectorId { get; }

        string TypeElements { get; }

        string Target { get; }

        List<long> ParamList { get; }

        string Source { get; }
    }
}
