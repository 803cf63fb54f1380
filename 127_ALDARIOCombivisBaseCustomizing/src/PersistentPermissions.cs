/*
 * Keeps permission states per user group in a nested dictionary, mapping group id to permission id
 * to state, and mirrors it in permissions.xml in the ALDARIO additionals folder. The constructor
 * loads the file, each real change rewrites the whole file, and lookups are answered from memory
 * only.
 */
using System;
using PELTELOR.ElreVia.UserManagement;
using System.IO;
using System.Xml.Serialization;
using ALDARIO.Combivis.Utilities;

using Aldario.Common.XmlUtilities;

using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.Customizing
{
    internal class PersistentPermissions
    {
        private XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>> permissionMemory = new XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>();


        public PersistentPermissions()
        {
            load();
        }

        /// <summary>
        /// Saves only when stored data changes: setting an existing pair to the same state writes
        /// nothing, while a new group or a new permission always triggers a save.
        /// </summary>
        public void setPermission(Guid groupId, Guid permissionId, PermissionState state)
        {
            if (permissionMemory.ContainsKey(groupId))
            {
                if (permissionMemory[groupId].ContainsKey(permissionId))
                {
                    if (permissionMemory[groupId][permissionId] != state)
                    {
                        permissionMemory[groupId][permissionId] = state;
                        save();
                    }
                }
                else
                {
                    permissionMemory[groupId].Add(permissionId, state);
                    save();
                }
            }
            else
            {
                XmlDictionary<Guid, PermissionState> d = new XmlDictionary<Guid, PermissionState>();
                d.Add(permissionId, state);
                permissionMemory.Add(groupId, d);
                save();
            }
        }

        /// <summary>
        /// With def set, the result is always Denied, whatever is stored; otherwise an unknown
        /// group or permission yields Inherited.
        /// </summary>
        public PermissionState getPermission(Guid groupId, Guid permissionId, bool def)
        {
            if (def)
            {
                return PermissionState.Denied;
            }

            if (permissionMemory.ContainsKey(groupId) && permissionMemory[groupId].ContainsKey(permissionId))
            {
                return permissionMemory[groupId][permissionId];
            }

            return PermissionState.Inherited;
        }

        private void save()
        {
            XmlSerializer x = new XmlSerializer(typeof(XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>));
            // FileMode.Create replaces any existing file, so every save writes the complete
            // current dictionary.
            FileStream fs = new FileStream(PermissionsFilePath, FileMode.Create);
            x.Serialize(fs, permissionMemory);
            fs.Close();
        }

        /// <summary>
        /// A missing file, or any exception while reading, starts from a new empty dictionary
        /// instead of throwing.
        /// </summary>
        private void load()
        {
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>));
                if (File.Exists(PermissionsFilePath))
                {
                    using (FileStream fs = new FileStream(PermissionsFilePath, FileMode.Open))
                    {
                        permissionMemory = x.Deserialize(fs) as XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>;
                    }
                }
                else
                {
                    permissionMemory = new XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>();
                }
            }
            catch (Exception)
            {
                permissionMemory = new XmlDictionary<Guid, XmlDictionary<Guid, PermissionState>>();
            }

        }

        private static string PermissionsFilePath => Path.Combine(Common.ALDARIOAdditionalsPath, "permissions.xml");
    }
}
