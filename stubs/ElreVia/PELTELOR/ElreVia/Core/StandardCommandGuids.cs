// Stand-in of the host (IDE core) type StandardCommandGuids: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The guids of the host's standard edit commands that views and pages are asked to carry out (the guids 178's editor uses).</summary>
    public static class StandardCommandGuids
    {
        public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    }
}
