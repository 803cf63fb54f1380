/*
 * Edits the DelayTime entry of a test action's configuration through one text box. Reload copies
 * the stored value into the box, and SaveAndValidate checks the box and writes the trimmed text
 * back, creating the entry if it is missing.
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
  public partial class Delay : UserControl, ITestCaseConfiguratorPage
  {
    private readonly ITestAction _action;
    private const string _stName = "Delay";

    public Delay()
    {
      InitializeComponent();
    }

    public Delay(ITestAction action)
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
      // The configuration indexer yields null for a missing key. In that case the box shows 1000,
      // and nothing is written until a save.
      var conf = _action.Configuration["DelayTime"];
      if (conf == null)
      {
        _delayTextBox.Text = "1000"; // for backward compatibility
      }
      else
      {
        _delayTextBox.Text = conf.Value.Trim();
      }
    }

    public bool SaveAndValidate(out string stMessage, out Control failedControl)
    {
      stMessage = "";
      failedControl = null;

      int timeout;
      string stValue = (_delayTextBox.Text == null) ? "" : _delayTextBox.Text.Trim();
      // Text containing a brace skips both numeric checks and is stored as typed after trimming.
      // Plain text must parse as a non-negative int, so " 250 " saves "250", while "-5" and "abc"
      // are rejected.
      if (stValue.IndexOf('{') < 0)
      {
      if (!Int32.TryParse(stValue, out timeout))
      {
        failedControl = _delayTextBox;
        stMessage = "Invalid number";
        return false;
      }
      if (timeout < 0)
      {
        failedControl = _delayTextBox;
        stMessage = "A timespan can not be negative.";
        return false;
      }
      }

      // Adding the entry first matters because the indexer below would return null for a missing
      // key.
      if (!_action.Configuration.Contains("DelayTime"))
      {
        _action.Configuration.Add("DelayTime");
      }

      _action.Configuration["DelayTime"].Value = stValue;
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
