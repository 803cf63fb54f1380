// Stand-in of the host (IDE core) type IPluginInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>A plug-in a package installed.</summary>
    public interface IPluginInfo
    {
        Guid PluginGuid { get; }

        Version PluginVersion { get; }
    }
}
