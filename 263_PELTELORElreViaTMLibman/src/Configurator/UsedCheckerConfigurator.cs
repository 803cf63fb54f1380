/*
 * Configures a used checker test action from a library control, a library manager control and a
 * check box bound to the CFG_FLAG_USED flag through LoadFlag and SaveFlag.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	[DesignerCategory("UserControl")]
	partial class UsedCheckerConfigurator : AbstractConfigurator
	{
		#region UsedCheckerConfigurator

		public UsedCheckerConfigurator()
        {
            InitializeComponent();
		}

		public UsedCheckerConfigurator(ITestAction action)
			: base(action)
		{
			InitializeComponent();
        }

        #endregion UsedCheckerConfigurator

        #region AbstractConfigurator

        public override void Reload()
		{
			base.Reload();
			LoadFlag(_cbCheckUsed, LibmanTestDriver.CFG_FLAG_USED);
			_libraryControl.Reload(this);
			_libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// Short-circuiting stops at the first failing part, whose message and control are
			// returned.
			bool bOK = base.SaveAndValidate(out stMessage, out failedControl)
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);

			// Runs regardless of bOK, so the check box state is stored even when an earlier
			// validation fails.
			SaveFlag(_cbCheckUsed, LibmanTestDriver.CFG_FLAG_USED);

			return bOK;
		}
		#endregion // AbstractConfigurator
	}
}
