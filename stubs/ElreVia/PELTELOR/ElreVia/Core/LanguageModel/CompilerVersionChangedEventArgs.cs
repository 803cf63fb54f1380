// Stand-in of the host (IDE core) type CompilerVersionChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Raised when the compiler version of the primary project changes: the version used now.</summary>
    public class CompilerVersionChangedEventArgs : EventArgs
    {
        public CompilerVersionChangedEventArgs(Version version)
        {
            Version = version;
        }

        public Version Version { get; }
    }
}
