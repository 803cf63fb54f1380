/*
 * A Windows Forms dialog edits one test case or group: its type (for test cases only), timeout,
 * categories, forces and invariants. InitsForcesInvariantsControl puts a forces assignment list
 * and an invariants check list on two tabs, and passes each Initialize, Reload and Save call on to
 * both lists. The dialog fills its fields in OnLoad from the object given to its constructor. Save
 * writes the fields back to whichever object it is handed, finishing with the nested forces and
 * invariants control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
  public class InitsForcesInvariantsControl : UserControl
  {
    public InitsForcesInvariantsControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// bGlobalInformation goes unchanged to both lists; the dialog passes false.
    /// </summary>
    public void Initialize(TestTableEditor editor, bool bGlobalInformation)
    {
      _alcForces.Initialize(editor, bGlobalInformation);
      _clcInvariants.Initialize(editor, bGlobalInformation);
    }

    /// <summary>
    /// A null definer empties both lists; the cast picks the ICheckList overload of Reload.
    /// </summary>
    public void Reload(IGlobalTestPropertyDefiner globals)
    {
      if (globals != null)
      {
        _alcForces.Reload(globals.Forces);
        _clcInvariants.Reload(globals.Invariants);
      }
      else
      {
        _alcForces.Reload(null);
        _clcInvariants.Reload((ICheckList)null);
      }
    }

    /// <summary>
    /// Unlike Reload, there is no null check here, so globals must be non-null.
    /// </summary>
    public void Save(IGlobalTestPropertyDefiner globals)
    {
      _alcForces.Save(globals.Forces);
      _clcInvariants.Save(globals.Invariants);
    }

    internal AssignmentListControl Forces
    {
      get { return _alcForces; }
    }

    internal CheckListWithoutExprControl Invariants
    {
      get { return _clcInvariants; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitsForcesInvariantsControl));
      this._tcInitsForcesInvariants = new System.Windows.Forms.TabControl();
      this._tpForces = new System.Windows.Forms.TabPage();
      this._alcForces = new PELTELOR.ElreVia.TestTableEditor.AssignmentListControl();
      this._tpInvariants = new System.Windows.Forms.TabPage();
      this._clcInvariants = new PELTELOR.ElreVia.TestTableEditor.CheckListWithoutExprControl();
      this._tcInitsForcesInvariants.SuspendLayout();
      this._tpForces.SuspendLayout();
      this._tpInvariants.SuspendLayout();
      this.SuspendLayout();
      // 
      // _tcInitsForcesInvariants
      // 
      this._tcInitsForcesInvariants.Controls.Add(this._tpForces);
      this._tcInitsForcesInvariants.Controls.Add(this._tpInvariants);
      resources.ApplyResources(this._tcInitsForcesInvariants, "_tcInitsForcesInvariants");
      this._tcInitsForcesInvariants.Name = "_tcInitsForcesInvariants";
      this._tcInitsForcesInvariants.SelectedIndex = 0;
      // 
      // _tpForces
      // 
      this._tpForces.Controls.Add(this._alcForces);
      resources.ApplyResources(this._tpForces, "_tpForces");
      this._tpForces.Name = "_tpForces";
      this._tpForces.UseVisualStyleBackColor = true;
      // 
      // _alcForces
      // 
      resources.ApplyResources(this._alcForces, "_alcForces");
      this._alcForces.Name = "_alcForces";
      // 
      // _tpInvariants
      // 
      this._tpInvariants.Controls.Add(this._clcInvariants);
      resources.ApplyResources(this._tpInvariants, "_tpInvariants");
      this._tpInvariants.Name = "_tpInvariants";
      this._tpInvariants.UseVisualStyleBackColor = true;
      // 
      // _clcInvariants
      // 
      resources.ApplyResources(this._clcInvariants, "_clcInvariants");
      this._clcInvariants.FailureMode = false;
      this._clcInvariants.InvariantMode = true;
      this._clcInvariants.Name = "_clcInvariants";
      // 
      // InitsForcesInvariantsControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tcInitsForcesInvariants);
      this.Name = "InitsForcesInvariantsControl";
      this._tcInitsForcesInvariants.ResumeLayout(false);
      this._tpForces.ResumeLayout(false);
      this._tpForces.PerformLayout();
      this._tpInvariants.ResumeLayout(false);
      this._tpInvariants.PerformLayout();
      this.ResumeLayout(false);
    }

    private IContainer components;
    private TabControl _tcInitsForcesInvariants;
    private TabPage _tpForces;
    private AssignmentListControl _alcForces;
    private TabPage _tpInvariants;
    private CheckListWithoutExprControl _clcInvariants;
  }

  [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_cmd_edit_properties.htm")]
  public class GlobalTestPropertyDialog : Form
  {
    public GlobalTestPropertyDialog()
    {
      InitializeComponent();
    }

    public GlobalTestPropertyDialog(ITestCaseOrGroup tcog)
    {
      InitializeComponent();
      _tcog = tcog;
    }

    public void Initialize(TestTableEditor editor)
    {
      _globalTestProperty.Initialize(editor, false);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The order of these entries must match the index mapping in Save: 0 is ReInit, 1 is
      // Consecutive.
      _cbTestCaseType.DataSource = new string[] { Strings.ReInit, Strings.Consecutive };

      // Only test cases show the type selector; for groups it stays hidden and Save leaves the
      // type alone.
      if (_tcog is ITestCase)
      {
        _lTestCaseType.Visible = true;
        _cbTestCaseType.Visible = true;

        switch (((ITestCase)_tcog).TestCaseType)
        {
          case TestCaseType.ReInit:
            _cbTestCaseType.SelectedIndex = 0;
            break;
          case TestCaseType.Consecutive:
            _cbTestCaseType.SelectedIndex = 1;
            break;
          default:
            throw new InvalidOperationException(Strings.UnknownTypeOfTestCase);
        }
      }
      else
      {
        _lTestCaseType.Visible = false;
        _cbTestCaseType.Visible = false;
      }

      // A null timeout is shown as empty text, and Save turns empty text back into null.
      _tbTimeout.Text = _tcog.Timeout == null ? "" : _tcog.Timeout;
      // Categories are joined with ", ", and Save splits them on commas and trims them again.
      _tbCategories.Text = string.Join(", ", _tcog.Categories);

      _globalTestProperty.Reload(_tcog);
    }

    /// <summary>
    /// The target may differ from the object that OnLoad displayed.
    /// </summary>
    public void Save(ITestCaseOrGroup tcog)
    {
      if (tcog is ITestCase)
      {
        int nSelectedIdx = _cbTestCaseType.SelectedIndex;
        switch (nSelectedIdx)
        {
          case 0:
            ((ITestCase) tcog).TestCaseType = TestCaseType.ReInit;
            break;
          case 1:
            ((ITestCase) tcog).TestCaseType = TestCaseType.Consecutive;
            break;
          default:
            throw new System.InvalidOperationException(Strings.InvalidSelectionForTheTypeOfATestCase);
        }
      }
      // Only exactly empty text becomes null; a single space is stored as it is.
      tcog.Timeout = _tbTimeout.Text == "" ? null : _tbTimeout.Text;

      // The list is cleared and rebuilt, so for input "a, , b" it ends as ["a", "b"].
      tcog.Categories.Clear();
      foreach (string c in _tbCategories.Text.Split(','))
      {
        string d = c.Trim();
        if (d.Length > 0)
          tcog.Categories.Add(d);
      }
      _globalTestProperty.Save(tcog);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalTestPropertyDialog));
      this._globalTestProperty = new PELTELOR.ElreVia.TestTableEditor.InitsForcesInvariantsControl();
      this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
      this._lTimeout = new System.Windows.Forms.Label();
      this._lCategories = new System.Windows.Forms.Label();
      this._tbTimeout = new System.Windows.Forms.TextBox();
      this._tbCategories = new System.Windows.Forms.TextBox();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this._bCancel = new System.Windows.Forms.Button();
      this._bOk = new System.Windows.Forms.Button();
      this._lTestCaseType = new System.Windows.Forms.Label();
      this._cbTestCaseType = new System.Windows.Forms.ComboBox();
      this._tlpMain.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _globalTestProperty
      // 
      resources.ApplyResources(this._globalTestProperty, "_globalTestProperty");
      this._tlpMain.SetColumnSpan(this._globalTestProperty, 2);
      this._globalTestProperty.Name = "_globalTestProperty";
      // 
      // _tlpMain
      // 
      resources.ApplyResources(this._tlpMain, "_tlpMain");
      this._tlpMain.Controls.Add(this._globalTestProperty, 0, 3);
      this._tlpMain.Controls.Add(this._lTimeout, 0, 1);
      this._tlpMain.Controls.Add(this._lCategories, 0, 2);
      this._tlpMain.Controls.Add(this._tbTimeout, 1, 1);
      this._tlpMain.Controls.Add(this._tbCategories, 1, 2);
      this._tlpMain.Controls.Add(this.flowLayoutPanel1, 0, 4);
      this._tlpMain.Controls.Add(this._lTestCaseType, 0, 0);
      this._tlpMain.Controls.Add(this._cbTestCaseType, 1, 0);
      this._tlpMain.Name = "_tlpMain";
      // 
      // _lTimeout
      // 
      resources.ApplyResources(this._lTimeout, "_lTimeout");
      this._lTimeout.Name = "_lTimeout";
      // 
      // _lCategories
      // 
      resources.ApplyResources(this._lCategories, "_lCategories");
      this._lCategories.Name = "_lCategories";
      // 
      // _tbTimeout
      // 
      resources.ApplyResources(this._tbTimeout, "_tbTimeout");
      this._tbTimeout.Name = "_tbTimeout";
      // 
      // _tbCategories
      // 
      resources.ApplyResources(this._tbCategories, "_tbCategories");
      this._tbCategories.Name = "_tbCategories";
      // 
      // flowLayoutPanel1
      // 
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this._tlpMain.SetColumnSpan(this.flowLayoutPanel1, 2);
      this.flowLayoutPanel1.Controls.Add(this._bCancel);
      this.flowLayoutPanel1.Controls.Add(this._bOk);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      // 
      // _bCancel
      // 
      resources.ApplyResources(this._bCancel, "_bCancel");
      this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._bCancel.Name = "_bCancel";
      this._bCancel.UseVisualStyleBackColor = true;
      // 
      // _bOk
      // 
      resources.ApplyResources(this._bOk, "_bOk");
      this._bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._bOk.Name = "_bOk";
      this._bOk.UseVisualStyleBackColor = true;
      // 
      // _lTestCaseType
      // 
      resources.ApplyResources(this._lTestCaseType, "_lTestCaseType");
      this._lTestCaseType.Name = "_lTestCaseType";
      // 
      // _cbTestCaseType
      // 
      resources.ApplyResources(this._cbTestCaseType, "_cbTestCaseType");
      this._cbTestCaseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cbTestCaseType.FormattingEnabled = true;
      this._cbTestCaseType.Name = "_cbTestCaseType";
      // 
      // GlobalTestPropertyDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tlpMain);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GlobalTestPropertyDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this._tlpMain.ResumeLayout(false);
      this._tlpMain.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Set only by the one-argument constructor, and read in OnLoad.
    /// </summary>
    private ITestCaseOrGroup _tcog;
    private IContainer components;
    private InitsForcesInvariantsControl _globalTestProperty;
    private TableLayoutPanel _tlpMain;
    private Label _lTimeout;
    private Label _lCategories;
    private TextBox _tbTimeout;
    private TextBox _tbCategories;
    private FlowLayoutPanel flowLayoutPanel1;
    private Button _bCancel;
    private Button _bOk;
    private Label _lTestCaseType;
    private ComboBox _cbTestCaseType;
  }
}
