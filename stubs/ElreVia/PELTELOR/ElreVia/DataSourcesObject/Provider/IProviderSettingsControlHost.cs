// Stand-in of the host (IDE core) type IProviderSettingsControlHost: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>The data source editor that shows a provider's settings page.</summary>
    public interface IProviderSettingsControlHost
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        /// <summary>The settings to change (the data source is opened for modification).</summary>
        IProviderSettings GetSettingsToModify();

        IProviderSettings GetSettingsToRead();
    }
}
