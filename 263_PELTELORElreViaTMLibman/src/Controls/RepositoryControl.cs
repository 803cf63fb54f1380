/*
 * Lets the user type or pick a repository name in a combo box that an AbstractConfigurator loads
 * and validates, with AllowEmptyInput passed to validation and also controlling the clear button.
 * Outside the designer, loading fills the drop-down items and the autocomplete list with the names
 * of all managed library repositories.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TMLibman.Configurator;

namespace PELTELOR.ElreVia.TMLibman.Controls
{
    public partial class RepositoryControl : UserControl
    {
        private bool _allowEmptyInput = true;

        public RepositoryControl()
        {
            InitializeComponent();
        }

        internal void Reload(AbstractConfigurator configurator)
        {
            configurator.LoadRepositoryName(_tbRepositoryName);
        }

        internal bool SaveAndValidate(AbstractConfigurator configurator, out string stMessage, out Control failedControl)
        {
            return configurator.SaveAndValidateRepositoryName(_tbRepositoryName, out stMessage, out failedControl, AllowEmptyInput);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (DesignMode)
                return;
            try
            {
                // A new autocomplete collection and a cleared item list on each load keep
                // repository names from being added twice.
                _tbRepositoryName.AutoCompleteCustomSource = new System.Windows.Forms.AutoCompleteStringCollection();
               
                _tbRepositoryName.Items.Clear();
                // If listing repositories throws, the empty catch leaves the box as free text with
                // whatever entries were added before the failure.
                foreach (var repo in APEnvironment.ManagedLibraryManager.GetAllRepositories())
                {
                    _tbRepositoryName.Items.Add(repo.Name);
                    _tbRepositoryName.AutoCompleteCustomSource.Add(repo.Name);
                }
            }
            catch { }
        }

        private void _clearRepoNameButton_Click(object sender, EventArgs e)
        {
            _tbRepositoryName.Text = "";
            // SelectedIndex -1 means no list item is selected.
            _tbRepositoryName.SelectedIndex = -1;
        }

        [Browsable(true)]
        public bool AllowEmptyInput
        {
            get { return _allowEmptyInput; }

            set
            {
                _allowEmptyInput = value;
                // The clear button is only usable while an empty name is allowed.
                _clearRepoNameButton.Enabled = value;
            }
        }

        [Browsable(true)]
        public string ToolTip
        {
            get
            {
                // The getter reads only the tooltip on this control itself; the setter also
                // applies the text to each direct child, but not to controls nested inside them.
                return _toolTip1.GetToolTip(this);
            }
            set
            {
                _toolTip1.SetToolTip(this, value);
                foreach(Control control in this.Controls)
                {
                    _toolTip1.SetToolTip(control, value);
                }
            }
        }
    }
}
