/*
 * Edits the Title entry of a test action's configuration, which holds a window title, through one
 * text box. Reload creates the entry when it is absent and shows its value. SaveAndValidate
 * rejects blank input and stores the trimmed text into that entry.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
	public partial class FindActiveWindow : UserControl, ITestCaseConfiguratorPage
	{
		private readonly ITestAction _testAction;

		public FindActiveWindow()
		{
			InitializeComponent();
		}

		public FindActiveWindow(ITestAction testAction)
		: this()
		{
			_testAction = testAction;
		}
		
		#region ITestCaseConfiguratorPage Members
		
		public string PageName
		{
			get { return null; }
		}
		
		public Control Control
		{
			get { return this; }
		}

    public void Reload()
    {
      var conf = _testAction.Configuration["Title"];
      if (conf == null)
      {
        // Creating the entry here lets SaveAndValidate assume it exists, so Reload must run before
        // any save.
        conf = _testAction.Configuration.Add("Title");
      }
      _tbWindowTitle.Text = conf.Value;
    }

    public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
    {
      // Whitespace-only input counts as empty. Valid text such as "  Main  " is saved as "Main".
      if (_tbWindowTitle.Text.Trim() == "")
      {
        stMessage = "Please provide the title of the active window";
        failedControl = _tbWindowTitle;
        return false;
      }

      var conf = _testAction.Configuration["Title"];
      // Only a debug build checks this. Without an earlier Reload, a missing entry fails on the
      // next line instead.
      Debug.Assert(conf != null);
      conf.Value = _tbWindowTitle.Text.Trim();

      stMessage = string.Empty;
      failedControl = null;
      return true;
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return false;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      throw new NotImplementedException("The method or operation is not implemented.");
    }
		
		#endregion
	}
}
