// Stand-in half of the host's online manager plug-in (type DeviceGroupList): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The user groups of the controller's user management.</summary>
    internal class DeviceGroupList : IDeviceGroupList
    {
        readonly DeviceUserManagement _management;
        readonly LList<DeviceGroup> _groups = new LList<DeviceGroup>();

        public DeviceGroupList(DeviceUserManagement management)
        {
            _management = management;
        }

        /// <summary>The flags of the group list as a whole.</summary>
        public DeviceUserManagementFlags Flags { get; set; }

        public int Count
        {
            get { return _groups.Count; }
        }

        public DeviceGroup this[int nIndex]
        {
            get { return _groups[nIndex]; }
        }

        IDeviceGroup IDeviceGroupList.this[int nIndex]
        {
            get { return _groups[nIndex]; }
        }

        /// <summary>Adds the group as it is (as read from the controller or a file).</summary>
        internal void AddNoCheck(DeviceGroup group)
        {
            _groups.Add(group);
        }

        public IEnumerator GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        /// <summary>Reads the groups from the element written by Save (the list is emptied first).</summary>
        internal void Load(XmlElement element)
        {
            _groups.Clear();
            Flags = (DeviceUserManagementFlags)uint.Parse(element.GetAttribute("Flags"), CultureInfo.InvariantCulture);
            foreach (XmlElement groupElement in element.GetElementsByTagName("Group"))
            {
                var userMembers = new LList<string>();
                var groupMembers = new LList<string>();
                foreach (XmlElement member in groupElement.GetElementsByTagName("UserMember"))
                    userMembers.Add(member.GetAttribute("Name"));
                foreach (XmlElement member in groupElement.GetElementsByTagName("GroupMember"))
                    groupMembers.Add(member.GetAttribute("Name"));
                AddNoCheck(new DeviceGroup(_management, (DeviceUserManagementFlags)uint.Parse(groupElement.GetAttribute("Flags"), CultureInfo.InvariantCulture), groupElement.GetAttribute("Name"), userMembers, groupMembers));
            }
        }

        /// <summary>Writes the element GroupList with one element Group per group (its members as elements).</summary>
        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("GroupList");
            writer.WriteAttributeString("Flags", ((uint)Flags).ToString(CultureInfo.InvariantCulture));
            foreach (DeviceGroup group in _groups)
            {
                writer.WriteStartElement("Group");
                writer.WriteAttributeString("Name", group.Name);
                writer.WriteAttributeString("Flags", ((uint)group.Flags).ToString(CultureInfo.InvariantCulture));
                foreach (string member in group.UserMembers)
                {
                    writer.WriteStartElement("UserMember");
                    writer.WriteAttributeString("Name", member);
                    writer.WriteEndElement();
                }
                foreach (string member in group.GroupMembers)
                {
                    writer.WriteStartElement("GroupMember");
                    writer.WriteAttributeString("Name", member);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
