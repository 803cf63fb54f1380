/*
 * Provides the editor page for a controller's system-redundancy station name and, when the
 * topology panel is enabled, for the ports of all its PDEVs. register wires a private
 * RedundancyConfigModel to an UpdateHandler, builds one PortConfigControl per port and subscribes
 * to project reloads, which unregister removes again. Edits from the text box and from the port
 * models flow into the model, whose change notification redisplays the page and reruns validation.
 * Reload and Save go through the UpdateHandler. Save first hands the port controls to the model so
 * its SaveData writes them along with the station name.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq.Expressions;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    public class RedundancyConfigControl : UserControl, IEditorPage, IEditorPageAppearance
    {
        PNIOMasterConfigConnectorEditorBase _editor;
        UpdateHandler updateHandler;
        RedundancyConfigModel configModel;
        /// <summary>
        /// True while DisplayModelValues writes into the controls, so the TextChanged handler set
        /// up in InitEvents does not push the displayed text back into the model.
        /// </summary>
        bool updateGui = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel RedundancyPanel;
        private System.Windows.Forms.TextBox _tbStationName;
        private System.Windows.Forms.Label labelStationname2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.FlowLayoutPanel _PortFlowLayoutPanel;
        private System.Windows.Forms.Label _PortDataLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Station name as the user sees and types it; the model holds the encoded form, converted
        /// with FormatUtil.EncodeStationname on input and with DecodeStationname on Reload.
        /// </summary>
        internal String visibleStationName = String.Empty;

        /// <summary>
        /// One control per port, in the order register walked the PDEVs and their ports; Reload
        /// relies on that order to match controls to ports by index.
        /// </summary>
        internal List<PortConfigControl> portControls = new List<PortConfigControl>();

        public RedundancyConfigControl()
        {
            InitializeComponent();
        }

        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return "System Redundancy";
            }
        }

        public string PageIdentifier
        {
            get { return "SystemRedundancy"; }
        }

        /// <summary>
        /// Must run once before Reload, Save or any validation, since those use _editor,
        /// configModel and updateHandler. With no config the port panel is left as designed; with
        /// no PDEVs or the topology panel off, the port label and panel are hidden and portControls
        /// stays empty.
        /// </summary>
        internal void register(PNIOMasterConnectorEditor editor)
        {
            _editor = editor;
            PNIOConfig pnConfig = _editor.GetPNConfig();
            configModel = new RedundancyConfigModel();
            updateHandler = new UpdateHandler(editor, configModel);
            // Any model change, including the generic one forwarded from the port models,
            // redisplays the values and revalidates.
            configModel.PropertyChanged += (a, b) =>
            {
                DisplayModelValues();
                ValidateInput();
            };

            if (pnConfig != null)
            {
                if (pnConfig.pdevs != null && pnConfig.pdevs.Count > 0 && ProfinetCustomization.IsTopologyConfigPanelVisible)
                {
                    foreach (var pdev in pnConfig.pdevs)
                    {
                        foreach (var port in pdev.ports)
                        {
                            PortViewModel viewModel = new PortViewModel();
                            viewModel.Init(pnConfig, pnConfig, pdev, port, true);
                            PortConfigControl control = new PortConfigControl();
                            control.Register(viewModel, _editor);
                            // The port model's PropertyChanged is subscribed next, so an edit in
                            // any port reaches this page's model through
                            // PortModel_PropertyChanged.
                            this.portControls.Add(control);

                            (control.portModel as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(PortModel_PropertyChanged);
                            this._PortFlowLayoutPanel.Controls.Add(control);
                        }
                    }
                }
                else
                {
                    _PortDataLabel.Visible = false;
                    _PortFlowLayoutPanel.Visible = false;
                }
            }

            this.InitEvents();

            // Must be removed again in unregister, otherwise the environment keeps a reference to
            // this page and calls Reload on it.
            APEnvironment.ConfigController.PNConfigReloaded += ProjectChanged;
        }

        private void ProjectChanged(object sender, EventArgs e)
        {
            // A reload for a project in which the edited object no longer exists is ignored, so
            // Reload does not read configuration for a deleted object.
            if (_editor != null && !APEnvironment.ObjectMgr.ExistsObject(_editor.projectHandle, _editor.objectGuid))
            {
                return;
            }
            // projects configuration has changed -> reload
            Reload();
        }

        void PortModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Port edits are forwarded as one generic change only while events are enabled; Reload
            // turns them off while it reinitialises the ports, so that each port reload does not
            // trigger a redisplay and validation.
            if (this.configModel.EnableEvents)
            {
                this.configModel.FireChange();
            }
        }

        void DisplayModelValues()
        {
            this.updateGui = true;

            this._tbStationName.Text = this.visibleStationName;

            foreach (PortConfigControl portControl in this.portControls)
            {
                portControl.DisplayData();
            }

            this.updateGui = false;
        }

        void ValidateInput()
        {
            // Validation runs over the whole PN configuration; the results are narrowed to this
            // object further down.
            PNIOConfig cfg = this._editor.GetPNConfig();
            if (cfg != null)
            {
                List<ValidationResult> results = new List<ValidationResult>();

                // The redundancy station-name check runs first, then either the IRT or the
                // topology validator adds its results, chosen by cfg.IsIRT.
                ControllerSRValidator srValidatior = new ControllerSRValidator(this._editor.objectGuid, cfg);
                srValidatior.Validate(configModel.StationName, results);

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

                // Only results tagged with this editor's object guid are shown; results for other
                // devices are dropped here.
                List<ValidationResult> currentObject = results.FindAll(v => v.objectGuid == this._editor.objectGuid);

                this.ApplyValidation(currentObject);
            }
        }

        /// <summary>
        /// Maps each result to a control on this page and sets its error text only when it differs
        /// from the current one. With two results for the station name, messages A then B, the box
        /// ends up showing B.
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

            // The station name box is the only control here that can carry an error, so its error
            // is cleared whenever no result in this pass named it.
            foreach (Control control in new Control[] { this._tbStationName })
            {
                if (!errorControls.Contains(control))
                {
                    this.errorProvider.SetError(control, string.Empty);
                }
            }

            // Every port control receives the full filtered list and picks out its own positions.
            foreach (PortConfigControl control in this.portControls)
            {
                control.ApplyValidation(results);
            }
        }

        /// <summary>
        /// lPosition is read as a ValidationPos. The station name box is focused if it matches;
        /// otherwise the port controls are asked in order and the first that accepts wins. nLength
        /// is only passed on to them.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos valPosition = (ValidationPos)lPosition;
            Control control = GetControl(valPosition);

            if (control != null)
            {
                control.Focus();
                return true;
            }

            foreach (PortConfigControl portControl in this.portControls)
            {
                if (portControl.TrySelect(lPosition, nLength))
                {
                    return true;
                }
            }

            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            // StationNameR is the only position mapped to a control here; any other position gives
            // null.
            if (position == ValidationPos.StationNameR)
            {
                return this._tbStationName;
            }

            return null;
        }

        private void InitEvents()
        {
            this._tbStationName.TextChanged += (a, b) =>
                {
                    if (!this.updateGui)
                    {
                        this.visibleStationName = this._tbStationName.Text;
                        // Setting StationName raises the model's change event, which redisplays
                        // and revalidates at once. DisplayModelValues then writes the same text
                        // back under updateGui, so no loop forms.
                        this.configModel.StationName = FormatUtil.EncodeStationname(this.visibleStationName);
                    }
                };
        }

        internal void unregister(PNIOMasterConnectorEditor editor)
        {
            // Releases the update handler and the reload subscription made in register; Reload and
            // Save use the handler and should not be called afterwards.
            this.updateHandler.Dispose();
            APEnvironment.ConfigController.PNConfigReloaded -= this.ProjectChanged;
        }

        /// <summary>
        /// Reload the GUI, from the control model.
        /// </summary>
        public void Reload()
        {
            // Events stay off while the ports are reinitialised from the fresh configuration, so
            // port notifications do not start partial redisplays and validations.
            this.configModel.EnableEvents = false;
            IConnector con = this.updateHandler.GetConnector(false);

            PNIOConfig cfg = this._editor.GetPNConfig();
            if (cfg != null)
            {
                // The index runs on across the pdevs, as register made one control per port of
                // all pdevs in turn.
                int portIndex = 0;

                foreach (PDevConfig pdev in cfg.pdevsR)
                {
                    foreach (PortData port in pdev.ports)
                    {
                        // Ports beyond the number of controls built in register are skipped but
                        // still counted, so the index stays aligned with the walk order.
                        if (portIndex < portControls.Count)
                        {
                            PortConfigControl control = this.portControls[portIndex];
                            control.portModel.Init(cfg, cfg, pdev, port, true);
                            control.Reload(con);
                        }

                        portIndex++;
                    }
                }
            }

            // The handler reloads the model before events are enabled again. The station name is
            // decoded only after that, so the text box shows the value that was just loaded.
            this.updateHandler.Reload();
            this.configModel.EnableEvents = true;

            this.visibleStationName = FormatUtil.DecodeStationname(this.configModel.StationName);

            this.DisplayModelValues();
            this.ValidateInput();
        }

        /// <summary>
        /// Save the data of the GUI to the control model.
        /// Commit the changes in the control model to the oject manager, if bCommit is true.
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            // The model needs the port controls for SaveData, which writes each port after the
            // station name; before the first Save, the model's list is empty.
            this.configModel.portControls = this.portControls;
            this.updateHandler.Save(bCommit);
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
        /// Builds the panel holding the station-name box, its labels, the port flow panel and the
        /// error provider; sizes and texts come from the resources of this type.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyConfigControl));
            this.RedundancyPanel = new System.Windows.Forms.Panel();
            this._tbStationName = new System.Windows.Forms.TextBox();
            this.labelStationname2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._PortFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._PortDataLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.RedundancyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // RedundancyPanel
            // 
            this.RedundancyPanel.Controls.Add(this._tbStationName);
            this.RedundancyPanel.Controls.Add(this.labelStationname2);
            this.RedundancyPanel.Controls.Add(this.label6);
            this.RedundancyPanel.Controls.Add(this._PortFlowLayoutPanel);
            this.RedundancyPanel.Controls.Add(this._PortDataLabel);
            resources.ApplyResources(this.RedundancyPanel, "RedundancyPanel");
            this.RedundancyPanel.Name = "RedundancyPanel";
            // 
            // _tbStationName
            // 
            resources.ApplyResources(this._tbStationName, "_tbStationName");
            this._tbStationName.Name = "_tbStationName";
            // 
            // labelStationname2
            // 
            resources.ApplyResources(this.labelStationname2, "labelStationname2");
            this.labelStationname2.Name = "labelStationname2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _PortFlowLayoutPanel
            // 
            resources.ApplyResources(this._PortFlowLayoutPanel, "_PortFlowLayoutPanel");
            this._PortFlowLayoutPanel.Name = "_PortFlowLayoutPanel";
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
            // RedundancyConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RedundancyPanel);
            this.Name = "RedundancyConfigControl";
            this.RedundancyPanel.ResumeLayout(false);
            this.RedundancyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Model behind the page. It keeps the encoded station name of the host parameter
        /// StationNameR and notifies on every change, including the generic "Change" raised by
        /// FireChange.
        /// </summary>
        class RedundancyConfigModel : AbstractViewModel
        {
            private String stationName;
            public String StationName
            {
                get { return stationName; }
                set
                {
                    stationName = value;
                    NotifyPropertyChanged("StationName");
                }
            }

            public override bool CheckReload(object sender, ParameterChangedEventArgs e)
            {
                // Assumes e is a ParameterEventArgs; only a change of the StationNameR parameter
                // asks for a reload.
                long ID = ((ParameterEventArgs)e).Parameter.Id;
                return (ID == ProfinetMasterConstants.StationNameR);
            }

            public override void LoadData(IConnector con)
            {
                ParameterSetAdapter hostParameterSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                this.StationName = (String)hostParameterSetAdapter.ReadString(ProfinetMasterConstants.StationNameR);
            }

            public override void SaveData(IConnector con)
            {
                ParameterSetAdapter hostParameterSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                hostParameterSetAdapter.Write(ProfinetMasterConstants.StationNameR, this.StationName);

                foreach (PortConfigControl portControl in this.portControls)
                {
                    portControl.SaveData(con);
                }
            }

            /// <summary>
            /// Signals a change that has no property of its own, so subscribers rerun display and
            /// validation after a port edit.
            /// </summary>
            public void FireChange()
            {
                this.NotifyPropertyChanged("Change");
            }

            /// <summary>
            /// Filled by the page's Save right before the handler saves.
            /// </summary>
            internal List<PortConfigControl> portControls = new List<PortConfigControl>();
        }
    }
}
