// Stand-in of the host (IDE core) type CategoryFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Settings of an input assistant category.</summary>
    [Flags]
    public enum CategoryFlags
    {
        None = 0,
        /// <summary>Types that can be instantiated.</summary>
        New = 1,
        ConfigurationOnly = 2,
        /// <summary>Items that are not declared yet may be chosen.</summary>
        NotDeclared = 4,
        Variables = 8
    }
}
