// Stand-in of the host (IDE core) type CompiledPOUChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompiledPOUChangedEventArgs : EventArgs
    {
        public CompiledPOUChangedEventArgs(Guid applicationGuid, ICompiledPOU compiledPOU)
        {
            ApplicationGuid = applicationGuid;
            CompiledPOU = compiledPOU;
        }

        public Guid ApplicationGuid { get; }

        public ICompiledPOU CompiledPOU { get; }
    }
}
