// Stand-in of the host (IDE core) type IBuilder5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A builder that records the version of the plug-in that imported the description (to tell when to import again).</summary>
    public interface IBuilder5 : IBuilder3
    {
        void SetImportPluginVersion(Version version);
    }
}
