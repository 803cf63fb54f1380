/*
 * A user control holding a group box with a label and a numeric up-down, laid out in nested table
 * panels whose text, sizes and positions come from the control's resources.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SafetyToolOem.DeviceEditors
{
    internal class RackSettingsControl : UserControl
    {
        public RackSettingsControl()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RackSettingsControl));
            this.RackSetting = new System.Windows.Forms.GroupBox();
            this.RackSettingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.RackSlotLabel = new System.Windows.Forms.Label();
            this.RackSlotNud = new System.Windows.Forms.NumericUpDown();
            this.MainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.RackSetting.SuspendLayout();
            this.RackSettingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RackSlotNud)).BeginInit();
            this.MainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // RackSetting
            // 
            resources.ApplyResources(this.RackSetting, "RackSetting");
            this.RackSetting.Controls.Add(this.RackSettingsLayout);
            this.RackSetting.Name = "RackSetting";
            this.RackSetting.TabStop = false;
            // 
            // RackSettingsLayout
            // 
            resources.ApplyResources(this.RackSettingsLayout, "RackSettingsLayout");
            this.RackSettingsLayout.Controls.Add(this.RackSlotLabel, 0, 0);
            this.RackSettingsLayout.Controls.Add(this.RackSlotNud, 1, 0);
            this.RackSettingsLayout.Name = "RackSettingsLayout";
            // 
            // RackSlotLabel
            // 
            resources.ApplyResources(this.RackSlotLabel, "RackSlotLabel");
            this.RackSlotLabel.Name = "RackSlotLabel";
            // 
            // RackSlotNud
            // 
            resources.ApplyResources(this.RackSlotNud, "RackSlotNud");
            this.RackSlotNud.Name = "RackSlotNud";
            // 
            // MainLayout
            // 
            resources.ApplyResources(this.MainLayout, "MainLayout");
            this.MainLayout.Controls.Add(this.RackSetting, 0, 0);
            this.MainLayout.Name = "MainLayout";
            // 
            // RackSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainLayout);
            this.Name = "RackSettingsControl";
            this.RackSetting.ResumeLayout(false);
            this.RackSetting.PerformLayout();
            this.RackSettingsLayout.ResumeLayout(false);
            this.RackSettingsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RackSlotNud)).EndInit();
            this.MainLayout.ResumeLayout(false);
            this.MainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private GroupBox RackSetting;
        private TableLayoutPanel RackSettingsLayout;
        /// <summary>
        /// These two are internal rather than private, so other code in the assembly can read or
        /// set the label and the up-down value.
        /// </summary>
        internal Label RackSlotLabel;
        internal NumericUpDown RackSlotNud;
        private TableLayoutPanel MainLayout;

    }
}
