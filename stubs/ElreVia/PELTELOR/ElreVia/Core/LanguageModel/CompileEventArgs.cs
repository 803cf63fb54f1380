// Stand-in of the host (IDE core) type CompileEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Arguments of the language model manager's compile events (before and after a compile).</summary>
    public class CompileEventArgs : EventArgs
    {
        public CompileEventArgs(Guid applicationGuid)
        {
            ApplicationGuid = applicationGuid;
        }

        /// <summary>The application that is compiled.</summary>
        public Guid ApplicationGuid { get; }
    }
}
