// Stand-in of the host (IDE core) type IOEMCustomizationProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// A plug-in that supplies customization values (product name, icons, paths, switches) of the
    /// installed product. The host's customization asks the loaded providers for each value.
    /// </summary>
    public interface IOEMCustomizationProvider
    {
        bool HasValue(string stSection, string stKey);

        object GetValue(string stSection, string stKey);
    }
}
