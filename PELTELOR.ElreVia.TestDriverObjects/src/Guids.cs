// Written for this build: the component guids the object driver uses (not shipped with 252): the test manager's and the
// host's guids the other drivers and parts name. SelectObjectsAddCustomPathControl is this build's value (no part names it;
// the test manager stand-in's control carries it).
using System;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class Guids
    {
        public static readonly Guid TestDataAccess = new Guid("{1FD4471B-ADB6-4d84-8785-9D787115F666}");
        public static readonly Guid ArgumentsHelper = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
        public static readonly Guid ExecutionHelper = new Guid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}");
        public static readonly Guid TestConfigurationHelper = new Guid("{511672DD-6AA8-40A5-8A81-E642DB9D1523}");
        public static readonly Guid SelectObjectControl = new Guid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}");
        public static readonly Guid SelectObjectsAddCustomPathControl = new Guid("{6D1E0D3A-2F5B-4C6E-9B77-3C1F4E8A5B21}");
        public static readonly Guid SyncControlWidth = new Guid("{6C04F909-2925-48D4-AF01-E791446E168B}");
        public static readonly Guid BinaryArchiveReader = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");
        public static readonly Guid DevicesStructuredView = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    }
}
