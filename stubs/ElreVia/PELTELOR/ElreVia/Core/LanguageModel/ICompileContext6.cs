// Stand-in of the host (IDE core) type ICompileContext6: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compile context of an application, with the application it compiles.</summary>
    public interface ICompileContext6 : ICompileContext
    {
        Guid ApplicationGuid { get; }
    }
}
