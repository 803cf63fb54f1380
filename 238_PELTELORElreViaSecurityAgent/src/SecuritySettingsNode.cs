using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Represents a node in a model. This is used by the <see cref="TreeTableView"/>.
    /// </summary>
    internal class SecuritySettingsNode : ITreeTableNode
    {
        /// <summary>
        /// Security setting from Runtime.
        /// </summary>
        readonly ISecuritySetting _setting;

        /// <summary>
        /// Parent node. For top-level nodes will be of type TreeTableModel.
        /// </summary>
        readonly ITreeTableNode _parent;

        internal SecuritySettingType _settingType;

        /// <summary>
        /// Settings which are displayed in TreeTableViewCtrl.
        /// </summary>
        private List<ITreeTableNode> _children = new List<ITreeTableNode>();

        private SecuritySettingsModel _model;

        internal Bitmap _progressImage;

        private Dictionary<string, string> _dictListEntries = new Dictionary<string, string>();
        private Dictionary<string, string> _dictDisplayItems;

        /// <summary>
        /// Creates a new node.
        /// </summary>
        /// <param name="model">The model owning the node.</param>
        /// <param name="setting">The security setting shown by the node.</param>
        /// <param name="parent">The parent node.</param>
        public SecuritySettingsNode(SecuritySettingsModel model, ISecuritySetting setting, ITreeTableNode parent)
        {
            _model = model;
            _setting = setting;
            _parent = parent;

            // A setting with an editable item is treated as integer or string, and its selectable
            // items are then ignored. Only without one does it become a list.
            if (setting.EditableItem != null)
            {
                // in this case we get an editable value
                if (setting.EditableItem.IsIntegerValue)
                {
                    _settingType = SecuritySettingType.IntegerType;
                }
                else
                {
                    _settingType = SecuritySettingType.StringType;
                }
            }
            else
            {
                // With neither an editable item nor selectable items, _settingType keeps its
                // default value, and GetValue falls through to the invalid data text for column 1.
                if (setting.SelectableItems != null)
                {
                    _settingType = SecuritySettingType.ListType;

                    for (int i = 0; i < _setting.SelectableItems.Count; i++)
                    {
                        // Entries with an empty name or description are left out of both the
                        // column 2 lookup and the drop-down list. A repeated name makes
                        // Dictionary.Add throw, which aborts construction of the node.
                        if (!string.IsNullOrEmpty(_setting.SelectableItems[i].Description) &&
                            !string.IsNullOrEmpty(_setting.SelectableItems[i].Name))
                        {
                            _dictListEntries.Add(_setting.SelectableItems[i].Name, _setting.SelectableItems[i].Description);
                        }
                    }

                    _dictDisplayItems = new Dictionary<string, string>();

                    foreach (var item in _dictListEntries.Keys)
                    {
                        // Display text joins name and description, for example name "On" with
                        // description "Enabled" gives "On: Enabled".
                        _dictDisplayItems.Add(item, item + ": " + _dictListEntries[item]);
                    }
                }
            }
        }

        /// <summary>
        /// If set, the node was changed in the IDE and should be displayed in bold in the View.
        /// </summary>
        internal bool ChangedInIDE { get; set; }

        internal ISecuritySetting Setting { get { return (_setting); } }

        internal SecuritySettingType SettingType { get { return _settingType; } }

        internal Dictionary<string, string> DictDisplayItems { get { return _dictDisplayItems; } }
        #region ITreeTableNode Members

        /// <summary>
        /// Gets a flag that indicates if the node has children.
        /// </summary>
        public bool HasChildren
        {
            get { return (ChildCount > 0); }
        }

        /// <summary>
        /// Gets the number of children under this node.
        /// </summary>
        public int ChildCount
        {
            get { return (_children.Count); }
        }

        /// <summary>
        /// Gets the parent node, or null for a top-level node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return (_parent); }
        }

        /// <summary>
        /// Gets the child at a specified index.
        /// </summary>
        /// <param name="nIndex">The zero-based child index.</param>
        /// <returns>The child as an <see cref="ITreeTableNode"/>, or null
        /// if there is no child at the index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return (_children[nIndex]);
        }

        /// <summary>
        /// Gets the index of the specified child node.
        /// </summary>
        /// <param name="node">The node for which to get the index.</param>
        /// <returns>The zero-based index, or minus one if the specified node
        /// is not a child of this node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _children.Count; ++i)
            {
                if (_children[i] == node)
                    return (i);
            }
            return (-1);
        }

        /// <summary>
        /// Gets the value in a column at this node.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>The value, as a <see cref="String"/> if the column type is
        /// <see cref="TreeTableViewColumnType.Text"/>; otherwise, as an <b>Int32</b>.</returns>
        public object GetValue(int nColumnIndex)
        {
            // A node without a parent is a component folder. It shows only the component name in
            // column 0 and empty strings elsewhere.
            if (_parent == null)
            {
                return nColumnIndex == 0 ?
                    new IconLabelTreeTableViewCellData(Resources.IconFolder.ToBitmap(), _setting.Component) : (object)string.Empty;
            }

            switch (nColumnIndex)
            {
                case 0:
                    // The "SECURITY." prefix is removed wherever it occurs in the key, for example
                    // "SECURITY.Foo" shows as "Foo".
                    return new IconLabelTreeTableViewCellData(Resources.IconSetting.ToBitmap(), _setting.Key.Replace("SECURITY.", ""));
                case 1:

                    switch (_settingType)
                    {
                        case SecuritySettingType.IntegerType: return _setting.EditableItem.IntegerValue.ToString();
                        case SecuritySettingType.StringType: return _setting.EditableItem.Value ?? string.Empty;
                        case SecuritySettingType.ListType: return _setting.SelectableItemValue == null ? string.Empty : _setting.SelectableItemValue;
                    }

					//this should never happen
					return "<invalid data>";
                case 2:
                    if (this._settingType == SecuritySettingType.ListType)
                    {
                        // Column 2 of a list setting shows the description of the selected entry.
                        // If the value is not among the loaded entries, it falls back to showing
                        // the raw value.
                        if (_setting.SelectableItemValue != null && _dictListEntries.ContainsKey(_setting.SelectableItemValue))
                        {
                            return _dictListEntries[_setting.SelectableItemValue];
                        }
                        else
                        {
                            return _setting.SelectableItemValue;
                        }
                    }
                    else
                    {
                        return _setting.Description;
                    }
                default:
                    return "unknown column";
            }
        }

        /// <summary>
        /// Gets a flag that indicates whether an editor for the cell should
        /// be activated.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns><b>True</b> if the cell is editable; <b>false</b> otherwise.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only column 1 of setting rows is editable. Folder rows and the other columns are
            // read only.
            if (nColumnIndex == 1 && this.Parent != null)
                return true;

            return false;
        }

        /// <summary>
        /// Sets the value at a column.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="value">The value to be set, as a <see cref="String"/> if the column type is
        /// <see cref="TreeTableViewColumnType.Text"/>; otherwise, as an <b>Int32</b>.</param>
        public void SetValue(int nColumnIndex, object value)
        {
           if (this.Parent != null)
           {
                switch (this._settingType)
                {
                    case SecuritySettingType.StringType:
                        {
                            // Only a real change marks the node and its setting as changed in the
                            // IDE. Setting the same text again leaves the bold marking untouched.
                            if (value as string != _setting.EditableItem.Value)
                            {
                                this._setting.IsChangedInIDE = true;
                                this.ChangedInIDE = true;
                                SecuritySettingsNode parentNode = Parent as SecuritySettingsNode;
                                // The folder is marked and refreshed only while its setting's
                                // IsChangedInIDE is unset. That flag is never set here, so the
                                // folder refresh repeats on every change.
                                if (parentNode != null && !parentNode.Setting.IsChangedInIDE)
                                {
                                    parentNode.ChangedInIDE = true;
                                    _model.ValueChanged(parentNode);
                                }
                                _setting.EditableItem.Value = value as string;
                                _model.ValueChanged(this);
                            }
                            break;
                        }
                    case SecuritySettingType.IntegerType:
                        {
                            int intValue;

                            // Text that does not parse as an int, or that equals the current
                            // value, is silently ignored, and the old value stays.
                            if (int.TryParse(value as string, out intValue) && intValue != _setting.EditableItem.IntegerValue)
                            {
                                this._setting.IsChangedInIDE = true;
                                this.ChangedInIDE = true;
                                SecuritySettingsNode parentNode = this.Parent as SecuritySettingsNode;
                                if (parentNode != null && !parentNode.Setting.IsChangedInIDE)
                                {
                                    parentNode.ChangedInIDE = true;
                                    _model.ValueChanged(parentNode);
                                }
                                _setting.EditableItem.IntegerValue = intValue;
                                _model.ValueChanged(this);
                            }
                            break;
                        }
                    case SecuritySettingType.ListType:
                        {
                            // A list setting accepts only the KeyValuePair that the combo box
                            // editor returns. Plain text from a text box is ignored.
                            if (value is KeyValuePair<string, string>)
                            {
                                KeyValuePair<string, string> pair = (KeyValuePair<string, string>)value;
                                if (pair.Key != _setting.SelectableItemValue)
                                {
                                    this._setting.IsChangedInIDE = true;
                                    this.ChangedInIDE = true;
                                    SecuritySettingsNode parentNode = this.Parent as SecuritySettingsNode;
                                    if (parentNode != null && !parentNode.Setting.IsChangedInIDE)
                                    {
                                        parentNode.ChangedInIDE = true;
                                        _model.ValueChanged(parentNode);
                                    }
                                    _setting.SelectableItemValue = pair.Key;
                                    _model.ValueChanged(this);
                                }
                            }
                            break;
                        }
                }
           }
        }

        /// <summary>
        /// Swaps the parent node's children at two positions.
        /// </summary>
        /// <param name="nIndex1">The first zero-based index.</param>
        /// <param name="nIndex2">The second zero-based index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // not implemented!
        }

        #endregion

        /// <summary>
        /// Children are kept only on top-level folder nodes. Adding a child to a setting node, or
        /// adding null, does nothing.
        /// </summary>
        internal void AddChild(ITreeTableNode node)
        {
            if (node != null && this._parent == null)
                _children.Add(node);
        }
    }
}
