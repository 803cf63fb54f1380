using PELTELOR.ElreVia.Controls.Common;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal partial class RightSettingsConfigPage : System.Windows.Forms.UserControl 
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Controls
        private ToolStrip toolStrip;
        private ToolStripButton syncButton;
        private ToolStripButton saveButton;
        private ToolStripButton saveAllButton;
        private ToolStripButton openButton;
        private ToolStripComboBox rightSelectionCbx;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripLabel deviceUserLabel;
        private ToolStripLabel onlineUserLabel;
        private Timer updateTimer;
        #endregion Controls


        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            syncButton = new ToolStripButton(Resource.Sync);
            syncButton.Name = "Synchronize";
            syncButton.AccessibleName = "Synchronize";
            syncButton.ToolTipText = Resource.RIGHT_SETTINGS_SYNC_BUTTON_TOOLTIP;
            syncButton.Width = 28;
            syncButton.Click += SyncButton_Click;

            openButton = new ToolStripButton(Resource.Open);
            openButton.Name = "Import";
            openButton.AccessibleName = "Import";
            openButton.ToolTipText = Resource.RIGHT_SETTINGS_OPEN_BUTTON_TOOLTIP;
            openButton.Width = 28;
            openButton.Click += OpenButton_Click;

            saveButton = new ToolStripButton(Resource.Save);
            saveButton.Name = "SaveCurrent";
            saveButton.AccessibleName = "SaveCurrent";
            saveButton.ToolTipText = Resource.RIGHT_SETTINGS_SAVE_CURRENT_BUTTON_TOOLTIP;
            saveButton.Width = 28;
            saveButton.Click += SaveButton_Click;

            saveAllButton = new ToolStripButton(Resource.SaveAll);
            saveAllButton.Name = "SaveAll";
            saveAllButton.AccessibleName = "SaveAll";
            saveAllButton.ToolTipText = Resource.RIGHT_SETTINGS_SAVE_ALL_BUTTON_TOOLTIP;
            saveAllButton.Width = 28;
            saveAllButton.Click += SaveAllButton_Click;

            rightSelectionCbx = new ToolStripComboBox();
            rightSelectionCbx.Name = "RightSettingsEditorSelection";
            rightSelectionCbx.AccessibleName = "RightSettingsEditorSelection";
            rightSelectionCbx.DropDownStyle = ComboBoxStyle.DropDownList;
            rightSelectionCbx.Size = new Size(160, 28);
            rightSelectionCbx.SelectedIndexChanged += RightSelectionCbx_SelectedIndexChanged;

            toolStripSeparator = new ToolStripSeparator();
            toolStripSeparator.Name = "toolStripSeparator";
            toolStripSeparator.Size = new Size(6, 25);

            deviceUserLabel = new ToolStripLabel();
            deviceUserLabel.AccessibleName = "DeviceUserLabel";
            deviceUserLabel.Name = "deviceUserLabel";
            deviceUserLabel.Size = new Size(70, 22);
            deviceUserLabel.Text = Resource.DEVICE_USER_NAME;

            onlineUserLabel = new ToolStripLabel();
            onlineUserLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            onlineUserLabel.Name = "onlineUserLabel";
            onlineUserLabel.Size = new Size(84, 22);
            onlineUserLabel.Text = "Administrator";

            updateTimer = new Timer(components);
            updateTimer.Enabled = true;
            updateTimer.Interval = 500;
            updateTimer.Tick += UpdateTimerTick;

            this.SuspendLayout();

            // rightSelectionToolStrip
            toolStrip = new ToolStrip();
            toolStrip.Renderer = new ProfessionalToolStripRenderer();
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.AllowDrop = false;
            toolStrip.Name = "rightSelectionToolStrip";
            toolStrip.AccessibleName = "rightSelectionToolStrip";
            toolStrip.Items.AddRange(new ToolStripItem[] {
            syncButton,
            new ToolStripSeparator(),
            rightSelectionCbx,
            new ToolStripSeparator(),
            openButton,
            saveButton,
            saveAllButton,
            toolStripSeparator,
            deviceUserLabel,
            onlineUserLabel});

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(toolStrip);
            this.Name = "RightSettingsConfigPage";
            this.AccessibleName = "RightSettingsConfigPage";
            this.Size = new Size(510, 474);

            this.ResumeLayout(false);

        }

        #endregion
    }
}
