/*
 * Provides the library version selection control by taking the platform library manager's provider
 * and wrapping each control it returns in LibVersionSelectionControlProxy, while reporting that
 * provider's name.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using IVersionSelectionControlProvider = PELTELOR.ElreVia.VersionCompatibilityManager.IVersionSelectionControlProvider;

#nullable disable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  [TypeGuid("{1C42D823-8064-4FF8-9C07-E49EBEF1B8FC}")]
  public class VersionSelectionControlProvider : IVersionSelectionControlProvider
  {
    private IVersionSelectionControlProvider _versionSelectionControlProvider;

    protected IVersionSelectionControlProvider OriginVersionSelectionControlProvider
    {
      get
      {
        // Fetched on first use and then cached; a null result is not kept, so the next access asks
        // again.
        if (this._versionSelectionControlProvider == null)
          this._versionSelectionControlProvider = APEnvironment.LibManVersionSelectionControlProvider;
        return this._versionSelectionControlProvider;
      }
    }

    public UserControl GetControl()
    {
      return (UserControl) new LibVersionSelectionControlProxy(this.OriginVersionSelectionControlProvider.GetControl());
    }

    public string ProviderName => this.OriginVersionSelectionControlProvider.ProviderName;
  }
}
