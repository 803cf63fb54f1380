// Stand-in of the host (IDE core) type AddCallParameterMode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public enum AddCallParameterMode
    {
        /// <summary>Calls are left as they are.</summary>
        None,
        /// <summary>Calls get the parameter with its default value (written in structured text).</summary>
        STruct
    }
}
