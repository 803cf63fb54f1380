// Written for this build: the AS-Interface plug-in's own status page of an AS-i master (not shipped): the master's state flags while it is monitored online.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages
{
    /// <summary>Shows the master's state (configuration OK, slave at address 0, power failure, periphery failure, auto addressing).</summary>
    internal class MasterStatusPage : UserControl
    {
        readonly MasterStatusModel _model = new MasterStatusModel();
        readonly CheckBox _configOK = new CheckBox { Text = "Configuration OK", AutoCheck = false, Dock = DockStyle.Top };
        readonly CheckBox _address0Slave = new CheckBox { Text = "Slave with address 0", AutoCheck = false, Dock = DockStyle.Top };
        readonly CheckBox _powerFailure = new CheckBox { Text = "Power failure", AutoCheck = false, Dock = DockStyle.Top };
        readonly CheckBox _peripheryFailure = new CheckBox { Text = "Periphery failure", AutoCheck = false, Dock = DockStyle.Top };
        readonly CheckBox _autoAddressing = new CheckBox { Text = "Auto addressing enabled", AutoCheck = false, Dock = DockStyle.Top };

        public MasterStatusPage()
        {
            Controls.AddRange(new Control[] { _autoAddressing, _peripheryFailure, _powerFailure, _address0Slave, _configOK });
            _model.PropertyChanged += (sender, e) => ShowState();
        }

        internal MasterStatusModel Model { get { return _model; } }

        /// <summary>Watches the master of the editor (its State variable in the active application; none without one).</summary>
        public void register(IConnectorEditor editor)
        {
            _model.Editor = editor;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null && project.ActiveApplication != Guid.Empty)
                _model.createWatchPoints();
        }

        public void unregister()
        {
            _model.removeWatchPoints();
        }

        void ShowState()
        {
            _configOK.Checked = _model.ConfigOK;
            _address0Slave.Checked = _model.Address0Slave;
            _powerFailure.Checked = _model.PowerFailure;
            _peripheryFailure.Checked = _model.PeripheryFailure;
            _autoAddressing.Checked = _model.AutoAddressingEnabled;
        }
    }
}
