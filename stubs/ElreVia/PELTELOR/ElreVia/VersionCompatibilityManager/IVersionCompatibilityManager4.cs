// Stand-in of the host (IDE core) type IVersionCompatibilityManager4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>The version compatibility manager, face 4: the stages of an environment update.</summary>
    public interface IVersionCompatibilityManager4 : IVersionCompatibilityManager2
    {
        event EventHandler<UpdateEnvironmentEventArgs> BeginUpdateEnvironmentStage;

        event EventHandler<UpdateEnvironmentEventArgs> EndUpdateEnvironmentStage;
    }
}
