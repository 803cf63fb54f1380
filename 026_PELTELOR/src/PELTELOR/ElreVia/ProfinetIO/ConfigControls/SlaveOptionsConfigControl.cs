/*
 * Provides the options page of a PROFINET slave editor: a shared-device check box and, when the
 * topology panel is enabled, one PortConfigControl for each port of this device that has no port
 * submodule. register creates a SlaveOptionsModel behind an UpdateHandler and loads it. It then
 * builds the port controls for the device whose guid matches the editor's object and subscribes to
 * project reloads, which unregister removes again. Port edits are forwarded to the model, whose
 * change event reruns the IRT or topology validation and shows the results on the port controls.
 * Save hands the port controls to the model before the handler saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.EthercatModularDevice.Util;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    [AssociatedOnlineHelpTopicAttribute("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_device_options.htm")]
    public class SlaveOptionsConfigControl : UserControl, IEditorPage, IEditorPageAppearance3
    {
        /// <summary>
        /// Stored only; the page reports no online mode.
        /// </summary>
        private bool _IsOnline;
        private bool _IsHidden;
        
        PNIOMasterConfigConnectorEditorBase _editor;
        UpdateHandler updateHandler;
        /// <summary>
        /// Replaced by a fresh model in register; this first instance is only used until then.
        /// </summary>
        SlaveOptionsModel optionsModel = new SlaveOptionsModel();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel _StationnamePanel;
        private System.Windows.Forms.Panel _PortPanel;
        private System.Windows.Forms.Label _PortDataLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.CheckBox SharedDeviceCheckBox;
        private System.Windows.Forms.FlowLayoutPanel PortFlowLayoutPanel;
        private System.Windows.Forms.Panel _CommunicationPanel;
        private System.Windows.Forms.Label _CommunicationLabel;

        /// <summary>
        /// Port controls in the order CreatePortLayout walked the matching device's PDEVs and
        /// ports, skipping ports with a submodule; Reload matches controls to ports by this index.
        /// </summary>
        List<PortConfigControl> portControls = new List<PortConfigControl>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SlaveOptionsConfigControl() 
        {
            InitializeComponent();
            // Scales the designer's minimum scroll size from 96 DPI to the screen's DPI; at 144
            // DPI a 400 by 300 minimum becomes 600 by 450.
            using (Graphics g = this.CreateGraphics())
            {
                this.AutoScrollMinSize = new Size((int)(g.DpiX / 96 * this.AutoScrollMinSize.Width), (int)(g.DpiY / 96 * this.AutoScrollMinSize.Height));
            }
        }

        /// <summary>
        /// The control of this page.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The page has no icon.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Name of the page.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.PNIOSlaveOptionsPage_Name;
            }
        }

        /// <summary>
        /// page identifier "PNIOSlaveOptions".
        /// </summary>
        public string PageIdentifier
        {
            get { return "PNIOSlaveOptions"; }
        }

        /// <summary>
        /// The page has no online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Get a list of controls to be excluded from online mode
        /// </summary>
        public IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get 
            {
                // A new empty list is returned on each call, so no control is excluded from online
                // mode.
                Control[] excludeList = new Control[] { };
                return new List<System.Windows.Forms.Control>(excludeList); 
            }
        }

        public bool IsOnline
        {
            get
            {
                return _IsOnline;
            }
            set
            {
                _IsOnline = value;
            }
        }

        /// <summary>
        /// property IsHidden
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _IsHidden;
            }
            set
            {
                _IsHidden = value;
                // Showing the page (IsHidden set to false) revalidates it; hiding it does nothing
                // more.
                if (!value)
                {
                    this.ValidateInput();
                }
            }
        }

        /// <summary>
        /// Must run before Reload, Save or validation, which use _editor and updateHandler. The
        /// model is loaded through the handler before the change subscription below exists, so this
        /// first load does not start a validation.
        /// </summary>
        internal void register(PNIOSlaveConnectorEditor editor)
        {
            _editor = editor;

            optionsModel = new SlaveOptionsModel();

            updateHandler = new UpdateHandler(editor, optionsModel);
            updateHandler.Reload();

            bool drawPorts = ProfinetCustomization.IsTopologyConfigPanelVisible;
            // The port panel is hidden when the topology panel is off, and then no port controls
            // are built.
            this._PortPanel.Visible = drawPorts;

            PNIOConfig pnConfig = _editor.GetPNConfig();
            if (pnConfig != null && drawPorts)
            {
                // Model events are off while the ports are built, so port model changes during
                // setup are not forwarded.
                this.optionsModel.EnableEvents = false;

                foreach (SlaveConfig config in pnConfig.slaveDevices)
                {
                    if (config.guid == this._editor.objectGuid)
                    {
                        this.CreatePortLayout(pnConfig, config);
                    }
                }

                this.optionsModel.EnableEvents = true;
            }

            // From here on, each model change, including those forwarded from port models, reruns
            // validation.
            this.optionsModel.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
                {
                    ValidateInput();
                };

            APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
        }

        /// <summary>
        /// Any reload of the project configuration rereads this page through Reload.
        /// </summary>
        private void ProjectChanged(object sender, EventArgs e)
        {
            // projects configuration has changed -> reload
            Reload();
        }

        private void CreatePortLayout(PNIOConfig pnConfig, SlaveConfig slaveConfig)
        {
            foreach (PDevConfig pdev in slaveConfig.pdevs)
            {
                foreach (PortData port in pdev.ports)
                {
                    // Ports that carry a port submodule are left out; Reload applies the same
                    // test, which keeps the indexes aligned.
                    if (port.portSubmodule == null)
                    {
                        PortConfigControl portControl = new PortConfigControl();
                        PortViewModel portModel = new PortViewModel();
                        portModel.Init(pnConfig, slaveConfig, pdev, port, false);
                        portControl.Register(portModel, this._editor);
                        // The view model's changes go through PortModel_PropertyChanged, and the
                        // control then joins portControls and the flow panel.
                        portModel.PropertyChanged += new PropertyChangedEventHandler(PortModel_PropertyChanged);
                        this.portControls.Add(portControl);
                        this.PortFlowLayoutPanel.Controls.Add(portControl);
                    }
                }
            }
        }

        private void DisplayModelValues()
        {
            // Events are off while the check box is set, because setting Checked raises
            // CheckedChanged, which writes SharedDevice back into the model.
            this.optionsModel.EnableEvents = false;

            this.SharedDeviceCheckBox.Enabled = optionsModel.SharedDeviceEnabled;
            this.SharedDeviceCheckBox.Checked = optionsModel.SharedDevice;

            this.optionsModel.EnableEvents = true;
        }

        internal void ValidateInput()
        {
            // Unlike the redundancy page, no station-name check runs here. Only the IRT or the
            // topology validator runs, chosen by cfg.IsIRT, and only results for this editor's
            // object guid are kept.
            PNIOConfig cfg = this._editor.GetPNConfig();
            if (cfg != null)
            {
                List<ValidationResult> results = new List<ValidationResult>();

                if (cfg.IsIRT)
                {
                    IRTConfigValidator validator = new IRTConfigValidator();
                    validator.Validate(cfg, results);
                }
                else
                {
                    TopologyValidator validator = new TopologyValidator();
                    validator.Validate(cfg, results);
                }

                List<ValidationResult> currentObject = results.FindAll(v => v.objectGuid == this._editor.objectGuid);

                this.ApplyValidation(currentObject);
            }
        }

        /// <summary>
        /// GetControl maps no position on this page, so errors reach only the port controls, each
        /// of which gets the whole filtered list.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {
            List<Control> errorControls = new List<Control>();

            foreach (ValidationResult result in results)
            {
                Control control = GetControl(result.position);
                if (control != null)
                {
                    errorControls.Add(control);

                    if (this.errorProvider.GetError(control) != result.message)
                    {
                        this.errorProvider.SetError(control, result.message);
                    }
                }
            }

            foreach (PortConfigControl control in this.portControls)
            {
                control.ApplyValidation(results);
            }
        }

        /// <summary>
        /// Only the port controls can take a selection. They are asked in order, and the first that
        /// accepts returns true; otherwise the result is false.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos valPosition = (ValidationPos)lPosition;

            foreach (PortConfigControl portControl in this.portControls)
            {
                if (portControl.TrySelect(lPosition, nLength))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// No validation position belongs to a control of this page, so every position gives null.
        /// </summary>
        internal Control GetControl(ValidationPos position)
        {
            return null;
        }

        internal void unregister(PNIOSlaveConnectorEditor editor)
        {
            // Undoes register's handler and its reload subscription.
            this.updateHandler.Dispose();
            APEnvironment.ConfigController.PNConfigReloaded -= this.ProjectChanged;
        }

        /// <summary>
        /// Reload the GUI, from the control model.
        /// </summary>
        public void Reload()
        {
            // Events stay off for the whole reload. The handler reloads the model, the check box
            // is synced (which raises CheckedChanged), and the ports of the matching device are
            // reinitialised from the fresh configuration.
            this.optionsModel.EnableEvents = false;

            this.updateHandler.Reload();

            this.SharedDeviceCheckBox.Enabled = optionsModel.SharedDeviceEnabled;
            this.SharedDeviceCheckBox.Checked = optionsModel.SharedDevice;

            IConnector con = this.updateHandler.GetConnector(false);

            PNIOConfig cfg = this._editor.GetPNConfig();
            if (cfg != null)
            {
                foreach (SlaveConfig slaveConfig in cfg.slaveDevices)
                {
                    if (slaveConfig.guid == this._editor.objectGuid)
                    {
                        // The index runs on across the pdevs, as CreatePortLayout made the
                        // controls for the ports of all pdevs in turn.
                        int portIndex = 0;

                        foreach (PDevConfig pdev in slaveConfig.pdevs)
                        {
                            foreach (PortData port in pdev.ports)
                            {
                                // Same filter as CreatePortLayout; ports beyond the number of
                                // controls are counted but not reloaded.
                                if (port.portSubmodule == null)
                                {
                                    if (portIndex < portControls.Count)
                                    {
                                        PortConfigControl control = this.portControls[portIndex];
                                        control.portModel.Init(cfg, slaveConfig, pdev, port, false);
                                        control.Reload(con);
                                    }

                                    portIndex++;
                                }
                            }
                        }
                    }
                }
            }

            // Validation runs once at the end, after events are enabled again.
            this.optionsModel.EnableEvents = true;

            this.ValidateInput();
        }

        /// <summary>
        /// Event Method - Port model property value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PortModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Port edits become one generic model change only while events are enabled, and the
            // model's handler turns that change into a validation.
            if (this.optionsModel.EnableEvents)
            {
                this.optionsModel.FireChange();
            }
        }

        /// <summary>
        /// Save the data of the GUI to the control model.
        /// Commit the changes in the control model to the oject manager, if bCommit is true.
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            // The model receives the current port controls before the handler saves, with bCommit
            // passed through.
            this.optionsModel.portControls = this.portControls;
            this.updateHandler.Save(bCommit);
        }

        /// <summary>
        /// Toggle checkbox Device is sharable and share between controllers observed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SharedDeviceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when Reload or DisplayModelValues set Checked from the model, which writes
            // the same value back.
            this.optionsModel.SharedDevice = this.SharedDeviceCheckBox.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a table holding the shared-device panel, the port panel with its flow layout and
        /// label, and a communication panel; sizes and texts come from the resources of this type.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlaveOptionsConfigControl));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._StationnamePanel = new System.Windows.Forms.Panel();
            this.SharedDeviceCheckBox = new System.Windows.Forms.CheckBox();
            this._PortPanel = new System.Windows.Forms.Panel();
            this.PortFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._PortDataLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._CommunicationLabel = new System.Windows.Forms.Label();
            this._CommunicationPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this._StationnamePanel.SuspendLayout();
            this._PortPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this._CommunicationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this._StationnamePanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this._PortPanel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this._CommunicationPanel, 0, 3);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // _StationnamePanel
            // 
            this._StationnamePanel.Controls.Add(this.SharedDeviceCheckBox);
            resources.ApplyResources(this._StationnamePanel, "_StationnamePanel");
            this._StationnamePanel.Name = "_StationnamePanel";
            // 
            // SharedDeviceCheckBox
            // 
            resources.ApplyResources(this.SharedDeviceCheckBox, "SharedDeviceCheckBox");
            this.SharedDeviceCheckBox.Name = "SharedDeviceCheckBox";
            this.SharedDeviceCheckBox.UseVisualStyleBackColor = true;
            this.SharedDeviceCheckBox.CheckedChanged += new System.EventHandler(this.SharedDeviceCheckBox_CheckedChanged);
            // 
            // _PortPanel
            // 
            resources.ApplyResources(this._PortPanel, "_PortPanel");
            this._PortPanel.Controls.Add(this.PortFlowLayoutPanel);
            this._PortPanel.Controls.Add(this._PortDataLabel);
            this._PortPanel.Name = "_PortPanel";
            // 
            // PortFlowLayoutPanel
            // 
            resources.ApplyResources(this.PortFlowLayoutPanel, "PortFlowLayoutPanel");
            this.PortFlowLayoutPanel.Name = "PortFlowLayoutPanel";
            // 
            // _PortDataLabel
            // 
            resources.ApplyResources(this._PortDataLabel, "_PortDataLabel");
            this._PortDataLabel.Name = "_PortDataLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // _CommunicationLabel
            // 
            resources.ApplyResources(this._CommunicationLabel, "_CommunicationLabel");
            this._CommunicationLabel.Name = "_CommunicationLabel";
            // 
            // _CommunicationPanel
            // 
            this._CommunicationPanel.Controls.Add(this._CommunicationLabel);
            resources.ApplyResources(this._CommunicationPanel, "_CommunicationPanel");
            this._CommunicationPanel.Name = "_CommunicationPanel";
            // 
            // SlaveOptionsConfigControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "SlaveOptionsConfigControl";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this._StationnamePanel.ResumeLayout(false);
            this._StationnamePanel.PerformLayout();
            this._PortPanel.ResumeLayout(false);
            this._PortPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this._CommunicationPanel.ResumeLayout(false);
            this._CommunicationPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
