// Stand-in of the host (IDE core) type UpdateEnvironmentEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>The stage of the environment update that begins or ends.</summary>
    public class UpdateEnvironmentEventArgs : EventArgs
    {
        public UpdateEnvironmentEventArgs(UpdateEnvironmentStage stage)
        {
            Stage = stage;
        }
        
        public UpdateEnvironmentStage Stage { get; }
    }
}
