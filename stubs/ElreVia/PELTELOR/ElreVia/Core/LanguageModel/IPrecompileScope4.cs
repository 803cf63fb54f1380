// Stand-in of the host (IDE core) type IPrecompileScope4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope4 : IPrecompileScope3
    {
    }
}
