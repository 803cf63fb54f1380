// Stand-in of the host (IDE core) type ICompileContext12: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext12 : ICompileContext10, ICompileContext5
    {
        Guid ApplicationGuid { get; }

        ICompiledPOU[] GetAllCompiledPOUsEx();

        IDataManager GetDataManager();

        /// <summary>All signatures of the application (not nested), e.g. its POUs and variable lists.</summary>
        ISignature[] GetAllSignaturesFlatEx();

        /// <summary>Whether the context could tell if it is up to date (true), and then whether it is.</summary>
        bool IsUpToDate(out bool bUpToDate);
    }
}
