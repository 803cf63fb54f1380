// Stand-in of the host (IDE core) type IDataElement8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement8 : IDataElement7
    {
        void SetDefaultValue(string stDefaultValue);

        void SetAccessRight(bool bOnline, AccessRight accessRight);

        /// <summary>Gives the element another name the user sees.</summary>
        void SetName(IStringRef name);

        void SetDescription(IStringRef description);

        /// <summary>The user's comment on the element.</summary>
        string UserComment { get; set; }
    }
}
