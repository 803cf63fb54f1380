// Stand-in of the host (IDE core) type IStringTable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The localized strings of a device description.</summary>
    public interface IStringTable
    {
        /// <summary>The text in the current language; the default (and false) when the table has none.</summary>
        bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue);
    }
}
