/*
 * Configures a namespace setter test action from library and library manager controls plus a
 * namespace text field bound to the CFG_NAMESPACE configuration entry. Reload creates that entry
 * when it is missing, and SaveAndValidate writes the trimmed namespace back only after every other
 * part passes.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	[DesignerCategory("UserControl")]
	partial class NamespaceSetterConfigurator : AbstractConfigurator
	{
		#region NamespaceSetterConfigurator

		public NamespaceSetterConfigurator()
		{
			InitializeComponent();
		}

		public NamespaceSetterConfigurator(ITestAction action)
			: base(action)
		{
			InitializeComponent();
		}

		#endregion

		#region AbstractConfigurator

		public override void Reload()
		{
			base.Reload();
			_libraryControl.Reload(this);
			_libraryManagerControl.Reload(this);

			// Adding a missing entry here is what lets SaveAndValidate find it later, as its
			// assert expects, so Reload must run before saving.
			ITestActionConfigurationEntry cfgEntryNamespace = _action.Configuration[LibmanTestDriver.CFG_NAMESPACE];
			if (cfgEntryNamespace == null)
			{
				cfgEntryNamespace = _action.Configuration.Add(LibmanTestDriver.CFG_NAMESPACE);
			}
			_tbNamespace.Text = cfgEntryNamespace.Value;
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			bool bOK = base.SaveAndValidate(out stMessage, out failedControl)
				&& _libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);

			if (bOK)
			{
				// Whitespace-only input trims to empty and is rejected with the namespace field
				// marked; " a.b " is stored as "a.b".
				string stNamespace = _tbNamespace.Text.Trim();
				if (string.IsNullOrEmpty(stNamespace))
				{
					stMessage = Strings.NoNamespaceSpecifiedError;
					failedControl = _tbNamespace;
					bOK = false;
				}
				else
				{
					ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_NAMESPACE];
					System.Diagnostics.Debug.Assert(entry != null);
					entry.Value = stNamespace;
				}
			}
			return bOK;
		}

		#endregion
	}
}
