/*
 * A Windows Forms control that lets the composer edit the RegeneratePins flag of CFC generator
 * settings through one checkbox, exposed via IGeneratorSettingsEditor. Initialize must run first:
 * it checks that the settings are CFCGeneratorSettings, keeps them, copies the flag into the
 * checkbox and raises OnValidityChanged. Save writes the checkbox state into a clone of the kept
 * settings and returns that clone.
 */
#region Using directives

using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

#endregion


namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    [AssociatedOnlineHelpTopicAttribute("core_Application_Composer.chm::/ac_generator_configuration.htm")]
    public class CFCGeneratorSettingsEditor : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Composer.IGeneratorSettingsEditor
    {
        /// <summary>
        /// Set only by Initialize; Save dereferences it, so Initialize has to run before Save.
        /// </summary>
        private CFCGeneratorSettings m_Settings;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox m_cbReGenPins;

        // initialisation member in component designer
        public CFCGeneratorSettingsEditor()
        {
            InitializeComponent();
        }

        public void FillControls(CFCGeneratorSettings cfcGenSet)
        {
            m_cbReGenPins.Checked = cfcGenSet.RegeneratePins;
        }

        /// <summary>
        /// Validity never depends on input here, so Initialize always signals true and Save never
        /// throws its InvalidOperationException.
        /// </summary>
        public bool CheckIfValid()
        {
            return true;
        }

        #region IGeneratorSettingsEditor Members

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public void Initialize(PELTELOR.ElreVia.Composer.IGeneratorSettings settings)
        {
            if (settings == null)
            {
                throw new System.ArgumentNullException("GenVisuSettingsEditor: settings are null");
            }

            if (!(settings is CFCGeneratorSettings))
            {
                throw new System.ArgumentException("GenVisuSettingsEditor: invalid settings");
            }

            m_Settings = (CFCGeneratorSettings)settings;

            FillControls(m_Settings);
            // Raised after the checkbox is filled, so listeners see the state of the loaded
            // settings.
            ValidityChanged(CheckIfValid());
        }

        public event System.EventHandler<PELTELOR.ElreVia.Composer.EventArgsT<bool>> OnValidityChanged;

        private void ValidityChanged(bool bValid)
        {
            // Skips the raise when nothing has subscribed.
            if (OnValidityChanged != null)
                OnValidityChanged(this, new PELTELOR.ElreVia.Composer.EventArgsT<bool>(bValid));
        }

        public PELTELOR.ElreVia.Composer.IGeneratorSettings Save()
        {
            if (!CheckIfValid()) throw new System.InvalidOperationException("Save");

            // The checkbox state goes into the result of Clone, not into m_Settings.
            CFCGeneratorSettings settings = (CFCGeneratorSettings)m_Settings.Clone();
            SaveControls(settings);

            return settings;
        }

        public void SaveControls(CFCGeneratorSettings cfcGenSet)
        {
            cfcGenSet.RegeneratePins = m_cbReGenPins.Checked;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFCGeneratorSettingsEditor));
            this.m_cbReGenPins = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_cbReGenPins
            // 
            resources.ApplyResources(this.m_cbReGenPins, "m_cbReGenPins");
            this.m_cbReGenPins.Name = "m_cbReGenPins";
            this.m_cbReGenPins.UseVisualStyleBackColor = true;
            // 
            // CFCGeneratorSettingsEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cbReGenPins);
            this.Name = "CFCGeneratorSettingsEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
