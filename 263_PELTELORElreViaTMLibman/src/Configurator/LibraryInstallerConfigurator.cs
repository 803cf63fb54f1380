/*
 * Configures a test action that installs a library file, optionally into a named repository.
 * Reload makes sure the library-path entry exists in the action's configuration and shows its
 * value. SaveAndValidate requires a non-blank path, stores it trimmed and then validates the
 * repository control. The browse button fills in the path from a file dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    [DesignerCategory("UserControl")]
    partial class LibraryInstallerConfigurator : AbstractConfigurator
    {
		public LibraryInstallerConfigurator()
		{
			InitializeComponent();
		}

		public LibraryInstallerConfigurator(ITestAction action) : base(action)
		{
			InitializeComponent();
		}


        #region implementation of IRunnerConfigurator

		public override void Reload() 
		{
			// Creating the entry when it is missing lets SaveAndValidate write to it without a
			// null check, which depends on Reload having run first.
			ITestActionConfigurationEntry cfgFlag = _action.Configuration[ LibmanTestDriver.CFG_LIBRARY_PATH ];
			if ( cfgFlag == null )
				cfgFlag = _action.Configuration.Add(LibmanTestDriver.CFG_LIBRARY_PATH);
			_tbLibraryPath.Text = cfgFlag.Value;
			_tbRepositoryName.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			bool bValid = true;
			stMessage = string.Empty;
			failedControl = null;

			string stPath = _tbLibraryPath.Text.Trim();
			// Whitespace-only input counts as empty: '  ' fails with the no-path message and
			// points at the path box, and the repository is then not checked.
			if ( string.IsNullOrEmpty(stPath) )
			{
				stMessage = Strings.NoLibraryPathSpecifiedError;
				failedControl = _tbLibraryPath;
				bValid = false;
			}
			else
			{
				ITestActionConfigurationEntry cfgFlag = _action.Configuration[ LibmanTestDriver.CFG_LIBRARY_PATH ];
                System.Diagnostics.Debug.Assert(cfgFlag != null);
				cfgFlag.Value = stPath;
			}

			if (bValid)
			{
				bValid = _tbRepositoryName.SaveAndValidate(this, out stMessage, out failedControl);
			}

			return bValid;
		}
        #endregion

        private void btSelect_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofDlg = new OpenFileDialog();
            ofDlg.Filter = Strings.LibraryFilter;
            if (DialogResult.OK == ofDlg.ShowDialog())
            {
                _tbLibraryPath.Text = ofDlg.FileName;
            }
        }

		private void _tbRepositoryName_Load(object sender, EventArgs e)
		{

		}
    }
}
