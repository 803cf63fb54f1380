/*
 * Windows Forms control pairing a label with a text box for the new object's name, both set up
 * from resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.DeviceIdentification;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RedundancyObjectWizard : UserControl
    {
        private IContainer components;
        private TextBox _objectNameTextBox;
        private Label _nameLabel;

        public RedundancyObjectWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The control to edit the name of the new object.
        /// </summary>
        public Control ObjectNameControl
        {
            // Callers get the text box typed only as Control.
            get { return _objectNameTextBox; }
        }

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on explicit disposal, not finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while both controls load resource settings, then computed once.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RedundancyObjectWizard));
            _objectNameTextBox = new TextBox();
            _nameLabel = new Label();
            SuspendLayout();
            resources.ApplyResources(_objectNameTextBox, "_objectNameTextBox");
            _objectNameTextBox.Name = "_objectNameTextBox";
            resources.ApplyResources(_nameLabel, "_nameLabel");
            _nameLabel.Name = "_nameLabel";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_objectNameTextBox);
            Controls.Add(_nameLabel);
            Name = "RedundancyObjectWizard";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
