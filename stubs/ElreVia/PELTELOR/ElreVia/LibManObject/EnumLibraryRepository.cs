// Stand-in of the host (IDE core) type EnumLibraryRepository: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    public enum EnumLibraryRepository
    {
        /// <summary>The system repository (the first of the library manager).</summary>
        SystemRepository = 0,
        /// <summary>The user's repository (the second).</summary>
        UserRepository = 1
    }
}
