using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    /// <summary>
    /// Lets the user pick one of the breakpoints of an application of the primary project (the new-breakpoint page
    /// copies its settings). Written for this build, as the part's own dialog was not shipped: an application list
    /// above the part's breakpoint table (BreakpointModel), OK and Cancel below.
    /// </summary>
    internal class PickExistingBreakpointDialog : Form
    {
        readonly ComboBox _applicationComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        readonly TreeTableView _treeTableView = new TreeTableView { Dock = DockStyle.Fill };
        readonly BreakpointModel _model;

        public PickExistingBreakpointDialog()
        {
            Text = "Pick existing breakpoint";
            Width = 640;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;

            _model = new BreakpointModel(_treeTableView);
            _treeTableView.Model = _model;
            _treeTableView.ReadOnly = true;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.Add(_treeTableView);
            Controls.Add(_applicationComboBox);
            Controls.Add(buttons);

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject != null)
            {
                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, objectGuid);
                    if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                    {
                        var application = new ObjectId(primaryProject.Handle, objectGuid);
                        _applicationComboBox.Items.Add(application);
                        if (objectGuid == primaryProject.ActiveApplication)
                            _applicationComboBox.SelectedItem = application;
                    }
                }
            }
            _applicationComboBox.SelectedIndexChanged += (sender, e) => _model.SetApplication(_applicationComboBox.SelectedItem as ObjectId);
            _model.SetApplication(_applicationComboBox.SelectedItem as ObjectId);
        }

        /// <summary>The breakpoint of the selected row, or null when no row is selected.</summary>
        public IBP SelectedBreakpoint
        {
            get
            {
                foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
                {
                    var node = _treeTableView.GetModelNode(viewNode) as BreakpointNode;
                    if (node != null)
                        return node.BP;
                }
                return null;
            }
        }
    }
}
