// Stand-in of the host (IDE core) type IVersionSelectionControlProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionSelectionControlProvider
    {

        /// <summary>The control that selects the versions.</summary>
        System.Windows.Forms.UserControl GetControl();

        /// <summary>The name the provider is shown with.</summary>
        string ProviderName { get; }
    }
}
