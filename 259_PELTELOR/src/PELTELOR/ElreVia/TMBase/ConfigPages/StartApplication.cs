/*
 * Edits the ApplicationStartTimeout entry of a test action's configuration through one text box.
 * Reload shows the stored value, or 1000 when the entry is missing. SaveAndValidate accepts only a
 * non-negative int and creates the entry if needed before writing the trimmed text.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
  public partial class StartApplication : UserControl, ITestCaseConfiguratorPage
  {
    private readonly ITestAction _action;
    private const string _stName = "Start Application";

    public StartApplication()
    {
      InitializeComponent();
    }

    public StartApplication(ITestAction action)
    : this()
    {
      _action = action;
    }

    #region ITestCaseConfiguratorPage Members

    public string PageName
    {
      get { return _stName; }
    }

    public Control Control
    {
      get { return this; }
    }

    public void Reload()
    {
      var conf = _action.Configuration["ApplicationStartTimeout"];
      if (conf == null)
      {
        _timeoutTextBox.Text = "1000"; // for backward compatibility
      }
      else
      {
        _timeoutTextBox.Text = conf.Value.Trim();
      }
    }

    public bool SaveAndValidate(out string stMessage, out Control failedControl)
    {
      stMessage = "";
      failedControl = null;

      int timeout;
      // Unlike the delay page, this page has no brace exception. Int32.TryParse with default
      // styles tolerates surrounding whitespace, so " 500 " passes and is stored as "500".
      if (!Int32.TryParse(_timeoutTextBox.Text, out timeout))
      {
        failedControl = _timeoutTextBox;
        stMessage = "Invalid number";
        return false;
      }
      if (timeout < 0)
      {
        failedControl = _timeoutTextBox;
        stMessage = "A timespan can not be negative.";
        return false;
      }

      // The indexer yields null for a missing key, so the entry must exist before its Value is
      // set.
      if (!_action.Configuration.Contains("ApplicationStartTimeout"))
      {
        _action.Configuration.Add("ApplicationStartTimeout");
      }

      _action.Configuration["ApplicationStartTimeout"].Value = _timeoutTextBox.Text.Trim();
      return true;
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return false;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion
  }
}
