// Stand-in of the host (IDE core) type IParser4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser4 : IParser2, IParser3
    {
    }
}
