/*
 * Edits a test action's hide-reference flag together with its library and library-manager
 * settings. Reload copies the stored values into the checkbox and the child controls, and
 * SaveAndValidate writes them back and reports the first control that fails.
 */
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class HideReferenceRunnerConfigurator : AbstractConfigurator
    {
		public HideReferenceRunnerConfigurator()
		{
			InitializeComponent();
		}

		public HideReferenceRunnerConfigurator(ITestAction action) : base(action)
		{
			InitializeComponent();
		}



        #region implementation of IRunnerConfigurator

		public override void Reload()
		{
			base.Reload();
			LoadFlag(_cbHide, LibmanTestDriver.CFG_HIDE_REFERENCE);
			_libraryControl.Reload	 (this);
			_libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// Stops at the first failing step, so later controls are not saved and stMessage and
			// failedControl come from that step; the flag below is written either way.
			bool bValid
				= (base.SaveAndValidate(out stMessage, out failedControl))
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);

			SaveFlag(_cbHide, LibmanTestDriver.CFG_HIDE_REFERENCE);

			return bValid;
		}

        #endregion

    }
}
