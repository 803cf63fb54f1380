/*
 * Presents the IronPython script settings of a test action as a page of check boxes and an
 * import-path text box bound to one model. Reload reads the action's stored configuration into
 * that model and binds it. SaveAndValidate copies the current control values back into the same
 * model and writes it to the action. Reload must run before the controls show stored values.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CheckState = System.Windows.Forms.CheckState;

using PELTELOR.ElreVia.TestManager.Editor;

#endregion

namespace PELTELOR.ElreVia.TestDrvScripting.ConfigPages
{
  [SuppressMessage("Microsoft.Maintainability","CA1506:AvoidExcessiveClassCoupling")]
  public partial class ConfigureIronPythonScriptPage : UserControl, ITestCaseConfiguratorPage
  {
    private static readonly Guid FILE_DIALOG_STATE_GUID = new Guid("ADE7DD86-7713-469F-8F5C-7A857E2E582D");
    /// <summary>
    /// Kept for the page's lifetime, so Reload refills and SaveAndValidate writes the same object.
    /// </summary>
    private readonly IronPythonScriptTestModell _model = new IronPythonScriptTestModell();

    public ConfigureIronPythonScriptPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Only this constructor sets the action that Reload and SaveAndValidate use; the parameterless
    /// one leaves it unset.
    /// </summary>
    public ConfigureIronPythonScriptPage(PELTELOR.ElreVia.TestManager.Storage.ITestAction action) : this()
    {
      _action = action;
    }

    #region ITestCaseConfiguratorPage Members

    public string PageName
    {
      get
      {
        return Strings.ConfigureIronPythonScriptPage_PageName_Configuration;
      }
    }

    public Control Control
    {
      get { return this; }
    }

    public void Reload()
    {
      ((ISupportInitialize)(ironPythonScriptTestModellBindingSource)).BeginInit();

      _model.Load(ScriptingHelper.CreateDataWrapper(_action), null);
      // The designer bound a type; swapping in the loaded instance inside the BeginInit/EndInit
      // pair lets controls take stored values in one step.
      ironPythonScriptTestModellBindingSource.DataSource = _model;

      ((ISupportInitialize)(ironPythonScriptTestModellBindingSource)).EndInit();
    }


    public bool SaveAndValidate(out string stMessage, out Control failedControl)
    {
      //just save, don't validate, this method is called only when we hit the 'OK'
      //and 'Apply' button, there we want to apply all settings
      _model.LoadScriptDrivers = _loadDriverCheckBox.Checked;
      _model.ImplicitImport = _implicitImportCheckBox.Checked;
      _model.PrivateBinding = _privateBindingCheckBox.Checked;
      _model.AllowClrModule = _allowApAPIsCheckBox.Checked;
      _model.AllowUserInput = _allowUserInteractionCheckBox.Checked;
      _model.ExecuteInTMThread = _executeInTmThreadCheckBox.Checked;
      _model.ImportPath = _importPathTextBox.Text;

      // All seven values are copied first, so the save reflects the controls even where a binding
      // would update the model only on validation.
      _model.SaveConfiguration(ScriptingHelper.CreateDataWrapper(_action));
      stMessage = "";
      failedControl = null;

      // Always succeeds with an empty message and no failed control.
      return true;
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // No standard commands are offered.
      return false;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      throw new Exception("The method or operation is not implemented.");
    }
    #endregion
  }
}
