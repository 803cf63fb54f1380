// Stand-in of the host (IDE core) type IPreCompileContext9: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext9 : IPreCompileContext
    {
    }
}
