// Stand-in of the host (IDE core) type ICompileContext12: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext12 : ICompileContext10
    {
        Guid ApplicationGuid { get; }

        ICompiledPOU[] GetAllCompiledPOUsEx();

        IDataManager GetDataManager();
    }
}
