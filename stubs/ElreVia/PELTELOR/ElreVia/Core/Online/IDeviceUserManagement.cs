// Stand-in of the host (IDE core) type IDeviceUserManagement: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The user management of a controller: its users and groups, read from it and written to it.</summary>
    public interface IDeviceUserManagement
    {
        IDeviceUserList UserList { get; }

        IDeviceGroupList GroupList { get; }

        /// <summary>Reads the users and groups from the controller.</summary>
        void Upload();

        /// <summary>Writes the users and groups to the controller.</summary>
        void Download();

        void Load(XmlElement element);

        void Save(XmlWriter writer);
    }
}
