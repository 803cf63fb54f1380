// Stand-in of the host (IDE core) type CodeChangeEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CodeChangeEventArgs : CompileEventArgs
    {
        public CodeChangeEventArgs(Guid applicationGuid, ICompileContext compileContext) : base(applicationGuid)
        {
            CompileContext = compileContext;
        }

        /// <summary>The compile context of the application; null when its compile information was cleaned.</summary>
        public ICompileContext CompileContext { get; }
    }
}
