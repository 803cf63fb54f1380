/*
 * Edits the DeviceName entry of a test action's configuration through a text box. A button fills
 * the box from the current selection in the primary project. Reload creates the entry when it is
 * absent and shows its value, and SaveAndValidate rejects blank input and writes the trimmed text
 * back.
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
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
  public partial class RemoveApps : UserControl, ITestCaseConfiguratorPage
  {
    private readonly ITestAction _testAction;
    public RemoveApps()
    {
      InitializeComponent();
    }

    public RemoveApps(ITestAction testAction)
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
      var conf = _testAction.Configuration["DeviceName"];
      if (conf == null)
      {
        // SaveAndValidate only asserts that this entry exists, so Reload has to run before a save.
        conf = _testAction.Configuration.Add("DeviceName");
      }
      _tbDeviceName.Text = conf.Value;
    }

    public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
    {
      // Whitespace-only names fail, and " Dev1 " is stored as "Dev1".
      if (_tbDeviceName.Text.Trim() == string.Empty)
      {
        stMessage = "Please provide the name of the device";
        failedControl = _tbDeviceName;
        return false;
      }

      var conf = _testAction.Configuration["DeviceName"];
      Debug.Assert(conf != null);
      conf.Value = _tbDeviceName.Text.Trim();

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

    private void _btnUseSelected_Click(object sender, EventArgs e)
    {
      var project = APEnvironment.Engine.Projects.PrimaryProject;
      // The box changes only when a project is open, exactly one node is selected and that node's
      // object type implements IDeviceObject. Zero or several selected nodes leave the text as it
      // was. Nothing reaches the configuration until SaveAndValidate runs.
      if (project != null &&
        project.SelectedSVNodes.Length == 1 && 
        typeof(IDeviceObject).IsAssignableFrom(project.SelectedSVNodes[0].ObjectType))
      {
        _tbDeviceName.Text = project.SelectedSVNodes[0].Name;
      }
    }
  }
}
