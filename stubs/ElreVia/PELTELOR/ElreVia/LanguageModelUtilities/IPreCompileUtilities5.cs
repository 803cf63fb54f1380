// Stand-in of the host (IDE core) type IPreCompileUtilities5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities5 : IPreCompileUtilities4
    {
    }
}
