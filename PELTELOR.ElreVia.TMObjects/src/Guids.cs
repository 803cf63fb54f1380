// Written for this build: the component guids the older object driver uses (not shipped with 266): the test manager's and
// the host's guids other drivers and parts name (the devices view's is that of the host's device navigator).
using System;

namespace PELTELOR.ElreVia.TMObjects
{
    static class Guids
    {
        public static readonly Guid SelectObjectControl = new Guid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}");
        public static readonly Guid SyncControlWidth = new Guid("{6C04F909-2925-48D4-AF01-E791446E168B}");
        public static readonly Guid BinaryArchiveReader = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");
        public static readonly Guid DevicesStructuredView = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    }
}
