/*
 * Configures a test action that checks whether a library is installed, either in one repository or
 * in all of them when that field is left empty. Reload fills the checkbox, repository and library
 * controls from the action. SaveAndValidate validates the base, library and repository in that
 * order.
 */
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class InstalledCheckerConfigurator : AbstractConfigurator
    {
		public InstalledCheckerConfigurator()
		{
			InitializeComponent();
		}

		public InstalledCheckerConfigurator(ITestAction action) : base(action)
		{
			InitializeComponent();
		}


        #region implementation of IRunnerConfigurator

		public override void Reload()
		{
			base.Reload();
			LoadFlag(_cbCheckInstalled, LibmanTestDriver.CFG_FLAG_INSTALLED);
			_tbRepositoryName.Reload(this);
			_libraryControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			bool bValid = base.SaveAndValidate(out stMessage, out failedControl);
			if (bValid)
			{
				bValid
					= _libraryControl.SaveAndValidate(this, out stMessage, out failedControl) 
					&& _tbRepositoryName.SaveAndValidate(this, out stMessage, out failedControl);
			}
			
			// Unlike the sibling configurators, this one writes the installed flag only when every
			// step validated, so a failed save leaves the stored flag as it was.
			if (bValid)
			{
				SaveFlag(_cbCheckInstalled, LibmanTestDriver.CFG_FLAG_INSTALLED);
			}
			return bValid;
		}
        #endregion
    }
}
