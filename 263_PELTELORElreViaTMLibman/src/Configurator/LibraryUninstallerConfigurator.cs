/*
 * Configures a library uninstaller test action: the base configurator, a library control and a
 * repository control each load from and save into the action's configuration through this
 * configurator.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TMLibman.Controls;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	[DesignerCategory("UserControl")]
	partial class LibraryUninstallerConfigurator : AbstractConfigurator
	{
		#region LibraryUninstallerConfigurator

		public LibraryUninstallerConfigurator()
		{
			InitializeComponent();
		}

		public LibraryUninstallerConfigurator(ITestAction action)
			: base(action)
		{
			InitializeComponent();
		}

		#endregion

		#region AbstractConfigurator

		public override void Reload()
		{
			base.Reload();
			_tbRepositoryName.Reload(this);
			_libraryControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// Each later step runs only while bOK holds, so the first failure's message and
			// control are returned, with the library checked before the repository.
			bool bOK = base.SaveAndValidate(out stMessage, out failedControl);
			if (bOK)
			{
				bOK = _libraryControl.SaveAndValidate(this, out stMessage, out failedControl);
			}
			if (bOK)
			{
				bOK = _tbRepositoryName.SaveAndValidate(this, out stMessage, out failedControl);
			}
			return bOK;
		}

		#endregion

		private void _tbRepositoryName_Load(object sender, System.EventArgs e)
		{
		}
	}
}
