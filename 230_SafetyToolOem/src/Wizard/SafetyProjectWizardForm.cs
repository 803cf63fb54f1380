/*
 * A dialog that lets the user pick one device description from a drop-down and remembers that
 * choice per user. The caller passes the candidates to LoadTargets, which wraps them, sorts them
 * and preselects the remembered one. Reading SelectedTarget returns the chosen description and
 * writes its id back. The nested LastTargetSelectedOption class is the store both sides use, under
 * a subkey of the current-user option root.
 */
namespace SafetyToolOem.Wizard
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.DeviceObject;

    public class SafetyProjectWizardForm : Form
    {
        private System.ComponentModel.IContainer components;

        private TableLayoutPanel _mainLayout;
        private PictureBox _newProjectIcon;
        private TableLayoutPanel _chooseCpuModelLayout;
        private Label _chooseCpuModelLabel;
        private ComboBox _chooseCpuModelCombo;
        private FlowLayoutPanel _buttonLayout;
        private Button _cancelButton;
        private Button _okButton;
        private Label _infoNewProject;

        public SafetyProjectWizardForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Reading this property has a side effect: each read made while an entry is selected
        /// stores that entry's id as the remembered choice. It returns null when the combo has no
        /// selected entry.
        /// </summary>
        public IDeviceDescription SelectedTarget
        {
            get
            {
                var description = _chooseCpuModelCombo.SelectedItem as DeviceDescriptionEntry;
                if (description != null)
                {
                    LastTargetSelectedOption.SetValue(description.DeviceDescription.DeviceIdentification.Id);
                    return description.DeviceDescription;
                } 

                return null;
            }
        }

        public void LoadTargets(IEnumerable<IDeviceDescription> descriptions)
        {
            // Entries are ordered by their whole display text, which begins with the device name.
            var entries = descriptions
                .Select(deviceModel => new { deviceModel, entry = new DeviceDescriptionEntry(deviceModel) })
                .OrderBy(e => e.entry.ToString())
                .Select(e => e.entry);
            var items = entries.ToArray();
            _chooseCpuModelCombo.DataSource = items;
            if (items.Any())
            {
                // The first sorted item's id is the default, so when nothing is stored the first
                // entry is chosen. A stored id that is not in the list leaves the selection
                // unchanged, and an empty list skips this step entirely.
                var lastTargetId = LastTargetSelectedOption.GetValue(items.First().DeviceDescription.DeviceIdentification.Id);
                var lastTarget = items.FirstOrDefault(e => lastTargetId == e.DeviceDescription.DeviceIdentification.Id);
                if (lastTarget != null)
                {
                    _chooseCpuModelCombo.SelectedItem = lastTarget;
                }
            }
        }

        private class DeviceDescriptionEntry
        {
            private readonly string _text;

            public DeviceDescriptionEntry(IDeviceDescription devDesc)
            {
                // Invariant culture keeps this text the same on every locale. For example, device
                // A from vendor V with description D shows as "A (V) - D".
                _text = string.Format(CultureInfo.InvariantCulture, "{0} ({1}) - {2}", devDesc.DeviceInfo.Name, devDesc.DeviceInfo.Vendor, devDesc.DeviceInfo.Description);
                DeviceDescription = devDesc;
            }

            public IDeviceDescription DeviceDescription { get; private set; }

            public override string ToString()
            {
                return _text;
            }

            public override int GetHashCode()
            {
                return _text.GetHashCode();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The icon sits in column 0 and the selection panel in column 2 of row 0, while the button
        /// row sits in row 2 and spans all three columns. OK is the AcceptButton, so pressing Enter
        /// confirms the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SafetyProjectWizardForm));
            this._mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this._newProjectIcon = new System.Windows.Forms.PictureBox();
            this._buttonLayout = new System.Windows.Forms.FlowLayoutPanel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._chooseCpuModelLayout = new System.Windows.Forms.TableLayoutPanel();
            this._chooseCpuModelLabel = new System.Windows.Forms.Label();
            this._chooseCpuModelCombo = new System.Windows.Forms.ComboBox();
            this._infoNewProject = new System.Windows.Forms.Label();
            this._mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._newProjectIcon)).BeginInit();
            this._buttonLayout.SuspendLayout();
            this._chooseCpuModelLayout.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this._mainLayout, "MainLayout");
            this._mainLayout.Controls.Add(this._newProjectIcon, 0, 0);
            this._mainLayout.Controls.Add(this._buttonLayout, 0, 2);
            this._mainLayout.Controls.Add(this._chooseCpuModelLayout, 2, 0);
            this._mainLayout.Name = "MainLayout";
            resources.ApplyResources(this._newProjectIcon, "NewProjectIcon");
            this._newProjectIcon.Image = global::SafetyToolOem.Resources.NewProject;
            this._newProjectIcon.Name = "NewProjectIcon";
            this._newProjectIcon.TabStop = false;
            resources.ApplyResources(this._buttonLayout, "ButtonLayout");
            this._mainLayout.SetColumnSpan(this._buttonLayout, 3);
            this._buttonLayout.Controls.Add(this._cancelButton);
            this._buttonLayout.Controls.Add(this._okButton);
            this._buttonLayout.Name = "ButtonLayout";
            resources.ApplyResources(this._cancelButton, "CancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "CancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._okButton, "OkButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "OkButton";
            this._okButton.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._chooseCpuModelLayout, "ChooseCpuModelLayout");
            this._chooseCpuModelLayout.Controls.Add(this._chooseCpuModelLabel, 0, 2);
            this._chooseCpuModelLayout.Controls.Add(this._chooseCpuModelCombo, 0, 3);
            this._chooseCpuModelLayout.Controls.Add(this._infoNewProject, 0, 0);
            this._chooseCpuModelLayout.Name = "ChooseCpuModelLayout";
            resources.ApplyResources(this._chooseCpuModelLabel, "ChooseCpuModelLabel");
            this._chooseCpuModelLabel.Name = "ChooseCpuModelLabel";
            resources.ApplyResources(this._chooseCpuModelCombo, "ChooseCpuModelCombo");
            this._chooseCpuModelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._chooseCpuModelCombo.FormattingEnabled = true;
            this._chooseCpuModelCombo.Name = "ChooseCpuModelCombo";
            resources.ApplyResources(this._infoNewProject, "InfoNewProject");
            this._infoNewProject.Name = "InfoNewProject";
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SafetyProjectWizardForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._mainLayout.ResumeLayout(false);
            this._mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._newProjectIcon)).EndInit();
            this._buttonLayout.ResumeLayout(false);
            this._buttonLayout.PerformLayout();
            this._chooseCpuModelLayout.ResumeLayout(false);
            this._chooseCpuModelLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private static class LastTargetSelectedOption
        {
            private const string ValueName = "LastTargetSelected";

            public static string GetValue(string defaultValue)
            {
                var option = GetOption(false);
                // The stored value is used only if it exists and holds a string; otherwise the
                // caller's default is returned.
                if (option != null && option.HasValue(ValueName, typeof (string)))
                {
                    var value = (string) option[ValueName];
                    return value;
                }
                return defaultValue;
            }

            public static void SetValue(string value)
            {
                var option = GetOption(true);
                option[ValueName] = value;
            }

            /// <summary>
            /// With forceCreate false, a missing subkey yields null, so reads never create storage.
            /// With forceCreate true, the subkey is created first and then opened.
            /// </summary>
            private static IOptionKey GetOption(bool forceCreate)
            {
                var subKeyString = SafetyProjectWizard.TypeGuid.ToString();
                var rootKey = AP.OptionStorage.GetRootKey(OptionRoot.CurrentUser);
                if (!rootKey.HasSubKey(subKeyString))
                {
                    if (forceCreate)
                    {
                        rootKey.CreateSubKey(subKeyString);
                    }
                    else
                    {
                        return null;
                    }
                }
                var subKey = rootKey.OpenSubKey(subKeyString);
                return subKey;
            }
        }
    }
}
