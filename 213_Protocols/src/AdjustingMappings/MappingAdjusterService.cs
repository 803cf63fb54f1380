/*
 * Marked with a fixed type GUID, this service creates argument objects by passing its inputs to
 * MappingAdjustArgs, whose constructor rejects null initializations and blank templates.
 */
namespace Protocols.AdjustingMappings
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{F2E8FEC9-BFB5-46FE-8E43-8A10CF85FD47}")]
    internal class MappingAdjusterService : IMappingAdjusterService
    {
        public IMappingAdjustArgs CreateArguments(
          AdjustingOptions options,
          IEnumerable<string> initializations,
          string baseMappingArguments)
        {
            var ma = new MappingAdjustArgs(options, initializations, baseMappingArguments);
            return ma;
        }
    }
}
