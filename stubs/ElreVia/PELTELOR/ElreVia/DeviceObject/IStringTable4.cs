// Stand-in of the host (IDE core) type IStringTable4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable4 : IStringTable3
    {
        /// <summary>All strings of the language.</summary>
        IStringRef[] GetStringTable(string stLanguage);
    }
}
