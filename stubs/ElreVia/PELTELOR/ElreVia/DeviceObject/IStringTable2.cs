// Stand-in of the host (IDE core) type IStringTable2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable2 : IStringTable
    {
        /// <summary>The text in the language given.</summary>
        bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue);
    }
}
