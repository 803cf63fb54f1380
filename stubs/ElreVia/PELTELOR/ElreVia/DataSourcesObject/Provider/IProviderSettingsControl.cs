// Stand-in of the host (IDE core) type IProviderSettingsControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>The settings page of a data source provider.</summary>
    public interface IProviderSettingsControl
    {
        Control Control { get; }

        void Initialize(IProviderSettingsControlHost host);

        /// <summary>Shows the settings again (after they changed elsewhere).</summary>
        void Reload();
    }
}
