// Written for this build from its callers (SecuritySettingsNode): the tree table model of a device's security
// settings (the part's own model was not shipped; the view that shows it is not in the part).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// The security settings of a device, read from its controller: one folder row per runtime component, with a
    /// row per setting below it. Columns: name, value (editable), description.
    /// </summary>
    internal class SecuritySettingsModel : AbstractTreeTableModel
    {
        readonly Guid _deviceObjectGuid;
        readonly SecuritySettingsManager _manager = new SecuritySettingsManager();
        IList<ISecuritySetting> _settings = new List<ISecuritySetting>();

        /// <param name="deviceObjectGuid">The device object whose controller holds the settings.</param>
        internal SecuritySettingsModel(Guid deviceObjectGuid)
        {
            _deviceObjectGuid = deviceObjectGuid;
            SecuritySettingsDropDownAndTextBoxTreeTableViewEditor editor = new SecuritySettingsDropDownAndTextBoxTreeTableViewEditor();
            UnderlyingModel.AddColumn("Setting", HorizontalAlignment.Left, new SecuritySettingsIconLabelTreeTableViewRenderer(), editor, true);
            UnderlyingModel.AddColumn("Value", HorizontalAlignment.Left, new SecuritySettingsLabelTreeTableViewRenderer(), editor, true);
            UnderlyingModel.AddColumn("Description", HorizontalAlignment.Left, new SecuritySettingsLabelTreeTableViewRenderer(), editor, true);
        }

        /// <summary>The settings last read from the controller, with the changes made in the tree.</summary>
        internal IList<ISecuritySetting> Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Reads the settings from the controller and rebuilds the rows. A component's folder row shows the
        /// component of its first setting; the folders keep the order in which their components first appear.
        /// </summary>
        internal void ReadFromDevice()
        {
            _settings = _manager.ReadSecuritySettings(_deviceObjectGuid);
            UnderlyingModel.ClearRootNodes();

            Dictionary<string, SecuritySettingsNode> folders = new Dictionary<string, SecuritySettingsNode>();
            List<SecuritySettingsNode> folderOrder = new List<SecuritySettingsNode>();
            foreach (ISecuritySetting setting in _settings)
            {
                string stComponent = setting.Component ?? string.Empty;
                SecuritySettingsNode folder;
                if (!folders.TryGetValue(stComponent, out folder))
                {
                    folder = new SecuritySettingsNode(this, setting, null);
                    folders.Add(stComponent, folder);
                    folderOrder.Add(folder);
                }
                folder.AddChild(new SecuritySettingsNode(this, setting, folder));
            }

            // The folders are added once they hold all their settings, so a view reading them sees every row.
            foreach (SecuritySettingsNode folder in folderOrder)
                UnderlyingModel.AddRootNode(folder);
        }

        /// <summary>Writes the settings changed in the tree to the controller, then reads them back from it.</summary>
        internal void WriteToDevice()
        {
            _manager.SendSecuritySettings(_settings, _deviceObjectGuid);
            ReadFromDevice();
        }

        /// <summary>Tells the view that the values of the node's row changed.</summary>
        internal void ValueChanged(SecuritySettingsNode node)
        {
            ITreeTableNode parent = node.Parent ?? Sentinel;
            UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
        }
    }
}
