/*
 * Configures a test action that checks the publish-all-IEC-symbols setting of a library. Its
 * checkbox uses the same configuration key as the publisher configurator. Reload fills the
 * checkbox and child controls from the action, and SaveAndValidate writes them back.
 */
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class IecSymbolPublishCheckerConfigurator : AbstractConfigurator
    {
		public IecSymbolPublishCheckerConfigurator()
		{
			InitializeComponent();
		}

		public IecSymbolPublishCheckerConfigurator(ITestAction action) : base(action)
		{
			InitializeComponent();
		}



        #region implementation of IRunnerConfigurator

		public override void Reload()
		{
			base.Reload();
			LoadFlag(_cbPublish, LibmanTestDriver.CFG_PUBLISH_IEC_SYMBOLS);
			_libraryControl.Reload	 (this);
			_libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// Evaluated left to right and cut short at the first false, so any later control stays
			// unsaved and the out values describe the failure; the checkbox is still saved
			// afterwards.
			bool bValid
				= (base.SaveAndValidate(out stMessage, out failedControl))
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);

			SaveFlag(_cbPublish, LibmanTestDriver.CFG_PUBLISH_IEC_SYMBOLS);

			return bValid;
		}

        #endregion

    }
}
