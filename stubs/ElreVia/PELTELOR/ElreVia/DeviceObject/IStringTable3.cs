// Stand-in of the host (IDE core) type IStringTable3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable3 : IStringTable2
    {
        void AddLocalizedString(string stNamespace, string stLanguage, string stIdentifier, string stValue);

        void RemoveLocalizedString(string stNamespace, string stLanguage, string stIdentifier);

        IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault);
    }
}
