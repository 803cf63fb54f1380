// Stand-in of the host (IDE core) type FBUnsupportedFormatVersion: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A stored block configuration of a format this library version does not read.</summary>
    public class FBUnsupportedFormatVersion : FBException
    {
        public FBUnsupportedFormatVersion(string message) : base(message)
        {
        }
    }
}
