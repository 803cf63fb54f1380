// Written for this build: the model of the registered-variables tab: the programs and GVLs of the redundancy object's
// application and of the POU pool, each checked when not registered as a non-redundant area (its data synchronized).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RegisteredVariablesTreeTableModel : TreeTableModel
    {
        private readonly IRedundancyEditorFrame _editorFrame;
        private readonly TreeTableView _view;

        public RegisteredVariablesTreeTableModel(IRedundancyEditorFrame editorFrame, TreeTableView view)
        {
            _editorFrame = editorFrame;
            _view = view;
            AddColumn(string.Empty, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, false);
            AddColumn(Properties.Resources.ColumnName, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(), null, true);
        }

        /// <summary>Rebuilds the rows from the redundancy object (none when there is none).</summary>
        public void Reload()
        {
            ClearRootNodes();
            IRedundancyObject rdObj = _editorFrame.GetRedundancyObject(false);
            IMetaObject metaObject = _editorFrame.GetMetaObject(false);
            if (rdObj == null || metaObject == null)
                return;
            foreach (Guid guid in rdObj.GetLocalPrograms().Concat(rdObj.GetGlobalPrograms())
                         .Concat(rdObj.GetLocalGVLs()).Concat(rdObj.GetGlobalGVLs()).Distinct())
            {
                AddItem(metaObject.ProjectHandle, guid);
            }
        }

        /// <summary>Adds a row for the object.</summary>
        public void AddItem(int nProjectHandle, Guid objectGuid)
        {
            AddRootNode(new RegisteredVariablesTreeTableNode(nProjectHandle, objectGuid, ObjectName(nProjectHandle, objectGuid),
                !IsRegistered(objectGuid)));
        }

        /// <summary>Refreshes the name and the check of the row at this index.</summary>
        public void ModifyItem(int nIndex)
        {
            if (nIndex < 0 || nIndex >= Sentinel.ChildCount)
                return;
            RegisteredVariablesTreeTableNode node = (RegisteredVariablesTreeTableNode)Sentinel.GetChild(nIndex);
            node.Name = ObjectName(node.ProjectHandle, node.ObjGuid);
            node.Checked = !IsRegistered(node.ObjGuid);
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, nIndex, node));
        }

        /// <summary>Removes the rows of the object.</summary>
        public void RemoveItem(Guid objectGuid)
        {
            for (int i = Sentinel.ChildCount - 1; i >= 0; i--)
            {
                if (((RegisteredVariablesTreeTableNode)Sentinel.GetChild(i)).ObjGuid == objectGuid)
                    RemoveRootNode(i);
            }
        }

        /// <summary>Sets the check of a row (the caller registers or unregisters the area).</summary>
        public void SetCheck(ITreeTableNode node, bool bChecked)
        {
            if (!(node is RegisteredVariablesTreeTableNode rvNode))
                return;
            rvNode.Checked = bChecked;
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }

        private bool IsRegistered(Guid objectGuid)
        {
            List<INonRedundantArea> areas = _editorFrame.GetRedundancyObject(false)?.NonRedundantAreas;
            return areas != null && areas.Any(a => a.ObjectGuid == objectGuid);
        }

        private static string ObjectName(int nProjectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid)
                ? APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name
                : objectGuid.ToString();
        }
    }
}
