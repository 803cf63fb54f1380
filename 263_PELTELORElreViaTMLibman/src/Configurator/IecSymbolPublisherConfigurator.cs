/*
 * Configures a test action that sets publish-all-IEC-symbols for a library. It stores the checkbox
 * under the same key that the checker configurator reads. Reload fills the checkbox and child
 * controls from the action, and SaveAndValidate writes them back.
 */
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class IecSymbolPublisherConfigurator : AbstractConfigurator
    {
		public IecSymbolPublisherConfigurator()
		{
			InitializeComponent();
		}

		public IecSymbolPublisherConfigurator(ITestAction action) : base(action)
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
			// Base, library and library-manager settings are checked in that order and the chain
			// ends at the first failure. The checkbox flag is saved below whether or not this
			// succeeded.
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
