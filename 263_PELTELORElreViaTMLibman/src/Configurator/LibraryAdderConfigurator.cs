/*
 * Configures a test action that adds a library reference, with options for forced addition, a
 * repository, the library manager and a default resolution used for placeholder libraries. Reload
 * copies the stored values into the controls, and SaveAndValidate validates them in order and
 * stops at the first failure. Event handlers keep the default-resolution box enabled only for
 * empty or '#'-prefixed library names. They fill that box from a selected placeholder item or from
 * a selection dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class LibraryAdderConfigurator : AbstractConfigurator
    {
		public LibraryAdderConfigurator()
		{
			InitializeComponent();
		}

		public LibraryAdderConfigurator(ITestAction action) : base(action)
		{
			InitializeComponent();
		}



        #region implementation of IRunnerConfigurator

		public override void Reload()
		{
			base.Reload();
			LoadFlag(_forceAdditionCheckBox, LibmanTestDriver.CFG_FORCE_OPERATION);
            LoadDefaultResolution(_defaultResolutionTextBox);
			_tbRepositoryName.Reload(this);
			_libraryControl.Reload	 (this);
			_libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
            bool placeholderLibAdded;
			// Order matters here: the library control sets placeholderLibAdded, which the
			// default-resolution check then uses. If the chain stops before the library control,
			// that check is skipped too, and so is everything after it.
			bool bValid
				= (base.SaveAndValidate(out stMessage, out failedControl))
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl, out placeholderLibAdded)
                && SaveAndValidateDefaultResolution(_defaultResolutionTextBox, out stMessage, out failedControl, placeholderLibAdded)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _tbRepositoryName.SaveAndValidate(this, out stMessage, out failedControl);
			
			SaveFlag(_forceAdditionCheckBox, LibmanTestDriver.CFG_FORCE_OPERATION);

			return bValid;
		}
        #endregion

        void _libraryControl_LibraryNameChanged(object sender, EventArgs e)
        {
            // A leading '#' marks a placeholder: '#abc' keeps the resolution controls enabled,
            // while 'abc' disables them and clears any text. An empty or blank name also leaves
            // them enabled.
            string libraryName = _libraryControl.LibraryName.Trim();
            if (string.IsNullOrEmpty(libraryName) 
                || libraryName.StartsWith("#")) 
            {
                _defaultResolutionSelectorButton.Enabled = _defaultResolutionTextBox.Enabled = true;
            }
            else
            {
                _defaultResolutionSelectorButton.Enabled = _defaultResolutionTextBox.Enabled = false;
                _defaultResolutionTextBox.Text = "";
            }
        }

        void _defaultResolutionSelectorButton_Click(object sender, EventArgs e)
        {
            // A null result from the selection dialog is shown as an empty box.
            string resolution = APEnvironment.LibraryUIServices.SelectLibrary(this, "Select default resolution", string.Format("Select default resolution for placeholder {0}", _libraryControl.LibraryName));
            _defaultResolutionTextBox.Text = resolution ?? "";
        }

        void _libraryControl_LibManItemSelected(object sender, LibManItemEventArgs e)
        {
            // Only placeholder items change the box. Their default resolution is used first,
            // otherwise the effective resolution's display name. If neither is available, the
            // existing text is kept.
            IPlaceholderLibManItem placeholderLibMan = e.Item as IPlaceholderLibManItem;
            if (placeholderLibMan != null)
            {
                if (!string.IsNullOrEmpty(placeholderLibMan.DefaultResolution))
                {
                    _defaultResolutionTextBox.Text = placeholderLibMan.DefaultResolution;
                }
                else if(placeholderLibMan.EffectiveResolution!=null)
                {
                    _defaultResolutionTextBox.Text = placeholderLibMan.EffectiveResolution.DisplayName;
                }
            }
        }
    }
}
