// Stand-in of the host (IDE core) type ParameterDirectionFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The direction of a parameter of a call (a part imports the names; none is read in this build).</summary>
    [Flags]
    public enum ParameterDirectionFlags
    {
        None = 0
    }
}
