/*
 * Configures a library remover test action by loading and saving the action's settings through the
 * base configurator, a library control and a library manager control, in that order.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TMLibman;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	[DesignerCategory("UserControl")]
	partial class LibraryRemoverConfigurator : AbstractConfigurator
	{
		public LibraryRemoverConfigurator()
		{
			InitializeComponent();
		}

		public LibraryRemoverConfigurator(ITestAction action)
			: base(action)
		{
			InitializeComponent();
		}

		#region AbstractConfigurator

		public override void Reload()
		{
			base.Reload();
			_libraryControl.Reload(this);
			_libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// The && chain short-circuits, so the message and control of the first failing part
			// are the ones returned.
			return base.SaveAndValidate(out stMessage, out failedControl)
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);
		}

		#endregion
	}
}
