// Stand-in half of the host's online manager plug-in (type DeviceUserList): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The users of the controller's user management.</summary>
    internal class DeviceUserList : IDeviceUserList
    {
        readonly DeviceUserManagement _management;
        readonly LList<DeviceUser> _users = new LList<DeviceUser>();

        public DeviceUserList(DeviceUserManagement management)
        {
            _management = management;
        }

        /// <summary>The flags of the user list as a whole.</summary>
        public DeviceUserManagementFlags Flags { get; set; }

        public int Count
        {
            get { return _users.Count; }
        }

        public DeviceUser this[int nIndex]
        {
            get { return _users[nIndex]; }
        }

        IDeviceUser IDeviceUserList.this[int nIndex]
        {
            get { return _users[nIndex]; }
        }

        /// <summary>Adds the user as it is (as read from the controller or a file).</summary>
        internal void AddNoCheck(DeviceUser user)
        {
            _users.Add(user);
        }

        public IEnumerator GetEnumerator()
        {
            return _users.GetEnumerator();
        }

        /// <summary>Reads the users from the element written by Save (the list is emptied first).</summary>
        internal void Load(XmlElement element)
        {
            _users.Clear();
            Flags = (DeviceUserManagementFlags)uint.Parse(element.GetAttribute("Flags"), CultureInfo.InvariantCulture);
            foreach (XmlElement userElement in element.GetElementsByTagName("User"))
            {
                var user = new DeviceUser(_management, (DeviceUserManagementFlags)uint.Parse(userElement.GetAttribute("Flags"), CultureInfo.InvariantCulture), userElement.GetAttribute("Name"));
                if (userElement.HasAttribute("PasswordHash"))
                    user.SetPasswordHashNoCheck(userElement.GetAttribute("PasswordHash"));
                AddNoCheck(user);
            }
        }

        /// <summary>Writes the element UserList with one element User per user.</summary>
        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("UserList");
            writer.WriteAttributeString("Flags", ((uint)Flags).ToString(CultureInfo.InvariantCulture));
            foreach (DeviceUser user in _users)
            {
                writer.WriteStartElement("User");
                writer.WriteAttributeString("Name", user.Name);
                writer.WriteAttributeString("Flags", ((uint)user.Flags).ToString(CultureInfo.InvariantCulture));
                if (user.PasswordHash != null)
                    writer.WriteAttributeString("PasswordHash", user.PasswordHash);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
