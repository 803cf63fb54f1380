/*
 * A WinForms configuration page edits the library settings of a test action and stores them in a
 * key/value store created from that action. The settings are the library, default resolution,
 * LibMan path, repository, two flags and a namespace. Reload copies stored values into the
 * controls and Save writes them back. When the action's configuration is empty, Reload saves once
 * so that defaults are stored. Leaving most editors, or picking a resolution with the button, runs
 * SaveAndValidate, so values are persisted before each validation pass. Validate maps
 * configuration messages by name to controls, marks them with error icons and reports the first
 * failure.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Utilities;
using PELTELOR.ElreVia.TestManager.Validation;

#endregion

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages {

  [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_libraries_addlibrary.htm")]
  public class AddLibraryPage : UserControl, ITestCaseConfiguratorPage2 {

    /// <summary>
    /// Set only by the action constructor and null otherwise; Reload reads its Configuration count,
    /// and Validate validates it.
    /// </summary>
    private readonly ITestAction _action;
    /// <summary>
    /// Every key read in Reload and written in Save goes through this store.
    /// </summary>
    private readonly ITestDataAccess _dataAccess;

    private LibraryControl _libraryControl;
    /// <summary>
    /// Created only in the action constructor, so it is null for a page built with the
    /// parameterless constructor.
    /// </summary>
    private ISelectObjectControl _libManPathControl;
    private RepositoryControl _reposityControl;

    /// <summary>
    /// Builds only the layout: the library control docks above the designer table, and the
    /// repository control fills column 1, row 2. The width syncer aligns this page's labels with
    /// the first column of the library control's table.
    /// </summary>
    public AddLibraryPage() {
      InitializeComponent();

      _libraryControl = new LibraryControl();
      _reposityControl = new RepositoryControl();
      _reposityControl.AllowEmptyInput = false;

      this.SuspendLayout();
      this.Controls.Add(_libraryControl);

      _libraryControl.AutoSize = true;
      _libraryControl.Dock = DockStyle.Top;

      _reposityControl.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
      _tableLayoutPanel.Controls.Add(_reposityControl, 1, 2);
      ISyncControlWidth syncControlWidth = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
      syncControlWidth.AddTable(_libraryControl.MainTable, 0);
      syncControlWidth.AddControl(_libManPathLabel);
      syncControlWidth.AddControl(_repositoryLabel);
      syncControlWidth.AddControl(_namespaceLabel);
      syncControlWidth.Update();
      this.ResumeLayout();
    }

    /// <summary>
    /// Chains to the parameterless constructor so that every control exists before handlers are
    /// attached.
    /// </summary>
    public AddLibraryPage(ITestAction action) : this() {
      _action = action;
      _dataAccess = Helpers.CreateTestDataAccess(action);
      _libManPathControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);

      // Must follow the creation of the path control, because it configures that instance and adds
      // it to its panel.
      InitiallizeLibManPathControl();

      _libraryControl.LibraryNameChanged += new EventHandler(OnLibraryNameChanged);
      _libraryControl.LibManItemSelected += new EventHandler(OnLibManItemSelected);
      _libManPathControl.TextChanged += new EventHandler(OnLibManPathChanged);
      _reposityControl.TextChanged += new EventHandler(OnRepositoryChanged);

      // A negative padding draws the error icon 20 pixels inside the box's right edge instead of
      // beside it.
      _errorProvider.SetIconPadding(_defaultResolutionTextBox, -20);
      _errorProvider.SetIconPadding(_namespaceTextBox, -20);

      // The designer does not create this control, so its Validating hook is added here like the
      // designer-wired editors.
      _libManPathControl.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
    }


    public string PageName {
      get { return null; }
    }

    public System.Windows.Forms.Control Control {
      get { return this; }
    }

    /// <summary>
    /// The order matters: LibraryManager must be set from the loaded path, and
    /// UpdateDefaultResolution runs after the library is loaded. For a non-placeholder library it
    /// clears the resolution text just read.
    /// </summary>
    public void Reload() {
      _libraryControl.Reload(_dataAccess);
      _defaultResolutionTextBox.Text = _dataAccess.ReadString("DefaultResolution", string.Empty);
      _libManPathControl.ObjectPath = _dataAccess.ReadString("LibManPath", string.Empty);
      _reposityControl.Reload(_dataAccess);
      _hideReferenceCheckBox.Checked = _dataAccess.ReadBool("HideReference", false);
      _publishAllIECSymbolsCeckBox.Checked = _dataAccess.ReadBool("PublishAllIECSymbols", false);
      _namespaceTextBox.Text = _dataAccess.ReadString("Namespace", string.Empty);

      _libraryControl.LibraryManager = _libManPathControl.ObjectPath;
      UpdateDefaultResolution();

      // A fresh action has no entries, so the current control values are written as its initial
      // configuration.
      if (_action.Configuration.Count == 0) {
        //initialize default configuration
        Save();
      }

      string stMessage;
      Control failedConfiguration;
      // Runs only to show error icons; the result and message are discarded.
      Validate(out stMessage, out failedConfiguration);
    }

    /// <summary>
    /// Saves even if validation then fails, so invalid input is stored too.
    /// </summary>
    public bool SaveAndValidate(out string stMessage, out Control failedControl) {
      stMessage = null;
      failedControl = null;
      Save();
      return Validate(out stMessage, out failedControl);
    }

    #region IEditorPage Members
    
    public bool CanExecuteStandardCommand(Guid commandGuid) {
      return false;
    }

    /// <summary>
    /// Paired with CanExecuteStandardCommand returning false, so a host should never reach this.
    /// </summary>
    public void ExecuteStandardCommand(Guid commandGuid) {
      throw new InvalidOperationException(Strings.Error_NotSupported);
    }
    #endregion

    #region Event Handling
    private void InitiallizeLibManPathControl() {
      // The selector accepts only objects that pass ObjectValidators.IsLibManObject.
      _libManPathControl.AllowedObjectCallback = ObjectValidators.IsLibManObject;
      _libManPathControl.Control.Dock = DockStyle.Fill;
      _libManPathPanel.Controls.Add(_libManPathControl.Control);
      _libManPathPanel.AutoSize = true;
      _libManPathPanel.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Passes the new path to the library control but does not save; saving happens on Validating.
    /// </summary>
    private void OnLibManPathChanged(object sender, EventArgs e) {
      _libraryControl.LibraryManager = _libManPathControl.ObjectPath;
    }

    private void OnLibraryNameChanged(object sender, EventArgs e) {
      UpdateDefaultResolution();
    }

    /// <summary>
    /// Pre-fills the resolution from a placeholder item. Its explicit DefaultResolution wins, then
    /// the effective resolution's display name. Otherwise, or for a non-placeholder item, the text
    /// stays unchanged.
    /// </summary>
    private void OnLibManItemSelected(object sender, EventArgs e) {
      IPlaceholderLibManItem placeholderLibManItem = _libraryControl.SelectedLibManItem as IPlaceholderLibManItem;
      if (placeholderLibManItem != null) {
        if (!string.IsNullOrEmpty(placeholderLibManItem.DefaultResolution)) {
          _defaultResolutionTextBox.Text = placeholderLibManItem.DefaultResolution;
        } else if (placeholderLibManItem.EffectiveResolution != null) {
          _defaultResolutionTextBox.Text = placeholderLibManItem.EffectiveResolution.DisplayName;
        }
      }
    }

    private void OnRepositoryChanged(object sender, EventArgs e) {
    }

    /// <summary>
    /// A null dialog result clears the text. Choosing a value fires no Validating, so save and
    /// validation are triggered directly.
    /// </summary>
    private void _defaultResolutionButton_Click(object sender, EventArgs e) {
      string defaultResolution = Utilities.LibraryUIServices.SelectLibrary(this, Strings.Title_SelectDefaultResolution,
                                                                 string.Format(Strings.Description_SelectDefaultResolutionForPlaceholder0, _libraryControl.Library));
      _defaultResolutionTextBox.Text = defaultResolution ?? string.Empty;
      OnValidating_SaveAndValidate(this, new CancelEventArgs());
    }

    /// <summary>
    /// The box and button are enabled only for placeholder libraries; otherwise the text is
    /// cleared.
    /// </summary>
    private void UpdateDefaultResolution() {
      if (_libraryControl.IsPlaceholder) {
        _defaultResolutionButton.Enabled = _defaultResolutionTextBox.Enabled = true;
          return;
      }
      _defaultResolutionButton.Enabled = _defaultResolutionTextBox.Enabled = false;
      _defaultResolutionTextBox.Text = "";
    }
    #endregion

    #region Local helper methods

    /// <summary>
    /// DefaultResolution is stored only for placeholders and removed otherwise. An empty namespace
    /// removes its key instead of storing "", so Reload then reads the empty default.
    /// </summary>
    public void Save() {
      _libraryControl.Save(_dataAccess);
      if (_libraryControl.IsPlaceholder) {
        _dataAccess.UpdateString("DefaultResolution", _defaultResolutionTextBox.Text);
      } else {
        _dataAccess.Remove("DefaultResolution");
      }
      _dataAccess.UpdateString("LibManPath", _libManPathControl.ObjectPath);
      _reposityControl.Save(_dataAccess);

      _dataAccess.UpdateBool("HideReference", _hideReferenceCheckBox.Checked);
      _dataAccess.UpdateBool("PublishAllIECSymbols", _publishAllIECSymbolsCeckBox.Checked);
      if (!string.IsNullOrEmpty(_namespaceTextBox.Text)) {
          _dataAccess.UpdateString("Namespace", _namespaceTextBox.Text);
      } else {
          _dataAccess.Remove("Namespace");
      }
    }

    public bool CanSave {
      get { return true; }
    }

    /// <summary>
    /// Error icons are cleared first so marks from an earlier pass do not linger on fields that are
    /// now valid.
    /// </summary>
    private bool Validate(out string stMessage, out Control failedControl) {
      stMessage = null;
      failedControl = null;
      _errorProvider.SetError(_defaultResolutionTextBox, "");
      _libManPathControl.SetError("");
      _errorProvider.SetError(_hideReferenceCheckBox, "");
      _errorProvider.SetError(_publishAllIECSymbolsCeckBox, "");
      _errorProvider.SetError(_namespaceTextBox, "");

      ICollection<IMessage> validationMessages;
      // Prefers the action's own validation messages and falls back to the static configuration
      // check.
      if (_action is IValidateableObject) {
        ((IValidateableObject)_action).Validate();
        validationMessages = ((IValidateableObject)_action).ValidationMessages;
      } else {
        validationMessages = TestActionAddLibrary.ValidateConfiguration(_action);
      }

      // The child controls claim their messages first through the ref parameters. The loop below
      // changes stMessage and failedControl only while failedControl is still null, so the first
      // claimed failure wins.
      _libraryControl.Validate(validationMessages, ref stMessage, ref failedControl);
      _reposityControl.Validate(validationMessages, ref stMessage, ref failedControl);

      if (validationMessages == null || validationMessages.Count == 0) {
        return true;
      }

      // Messages that are not configuration messages, or whose name matches no case, are ignored
      // here. For example, a Namespace message followed by a LibManPath message marks both fields,
      // but stMessage and failedControl come from Namespace.
      foreach (IMessage message in validationMessages) {
        IConfigurationMessage confMsg = message as IConfigurationMessage;
        if (confMsg != null) {
          switch (confMsg.Name) {
            case "DefaultResolution":
              if (failedControl == null) {
                stMessage = confMsg.Text;
                failedControl = _defaultResolutionTextBox;
              }
              _errorProvider.SetError(_defaultResolutionTextBox, confMsg.Text);
              break;
            case "LibManPath":
              if (failedControl == null) {
                stMessage = confMsg.Text;
                failedControl = _libManPathControl.Control;
              }
              _libManPathControl.SetError(confMsg.Text);
              break;
            case "HideReference":
              if (failedControl == null) {
                stMessage = confMsg.Text;
                failedControl = _hideReferenceCheckBox;
              }
              _errorProvider.SetError(_hideReferenceCheckBox, confMsg.Text);
              break;
            case "PublishAllIECSymbols":
              if (failedControl == null) {
                stMessage = confMsg.Text;
                failedControl = _publishAllIECSymbolsCeckBox;
              }
              _errorProvider.SetError(_publishAllIECSymbolsCeckBox, confMsg.Text);
              break;
            case "Namespace":
              if (failedControl == null) {
                stMessage = confMsg.Text;
                failedControl = _namespaceTextBox;
              }
              _errorProvider.SetError(_namespaceTextBox, confMsg.Text);
              break;
          }
        }
      }
      // True only if neither a child control nor this loop claimed a failure, so unmatched
      // messages do not fail the page.
      return failedControl == null;
    }

    /// <summary>
    /// Never sets e.Cancel, so focus can leave a control even when validation fails.
    /// </summary>
    private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e) {
      string stMessage;
      Control failedControl;
      SaveAndValidate(out stMessage, out failedControl);
    }

    /// <summary>
    /// Handlers are detached only when _action is set, because only the action constructor attaches
    /// them.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        if (_action != null) {
          _libraryControl.LibraryNameChanged -= new EventHandler(OnLibraryNameChanged);
          _libraryControl.LibManItemSelected -= new EventHandler(OnLibManItemSelected);
          _libManPathControl.TextChanged -= new EventHandler(OnLibManPathChanged);
          _reposityControl.TextChanged -= new EventHandler(OnRepositoryChanged);
        }

        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code

    private IContainer components;
    private TableLayoutPanel _tableLayoutPanel;
    private Label _defaultResolutionLabel;
    private TextBox _defaultResolutionTextBox;
    private Button _defaultResolutionButton;
    private Label _libManPathLabel;
    private ErrorProvider _errorProvider;
    private ToolTip _toolTip;
    private Label _repositoryLabel;
    private Panel _libManPathPanel;
    private CheckBox _hideReferenceCheckBox;
    private CheckBox _publishAllIECSymbolsCeckBox;
    private Label _namespaceLabel;
    private TextBox _namespaceTextBox;

    /// <summary>
    /// Text and layout come from resources. The rows hold default resolution (0), LibMan path (1),
    /// repository (2), the two flags (3 and 4) and the namespace (5). The namespace,
    /// default-resolution and flag controls all route Validating to save-and-validate.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AddLibraryPage));
      this._tableLayoutPanel = new TableLayoutPanel();
      this._namespaceLabel = new Label();
      this._namespaceTextBox = new TextBox();
      this._defaultResolutionLabel = new Label();
      this._defaultResolutionTextBox = new TextBox();
      this._defaultResolutionButton = new Button();
      this._libManPathLabel = new Label();
      this._repositoryLabel = new Label();
      this._libManPathPanel = new Panel();
      this._hideReferenceCheckBox = new CheckBox();
      this._publishAllIECSymbolsCeckBox = new CheckBox();
      this._errorProvider = new ErrorProvider(this.components);
      this._toolTip = new ToolTip(this.components);
      this._tableLayoutPanel.SuspendLayout();
      ((ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _tableLayoutPanel
      // 
      resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
      this._tableLayoutPanel.Controls.Add(this._namespaceLabel, 0, 5);
      this._tableLayoutPanel.Controls.Add(this._namespaceTextBox, 0, 5);
      this._tableLayoutPanel.Controls.Add(this._defaultResolutionLabel, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._defaultResolutionTextBox, 1, 0);
      this._tableLayoutPanel.Controls.Add(this._defaultResolutionButton, 2, 0);
      this._tableLayoutPanel.Controls.Add(this._libManPathLabel, 0, 1);
      this._tableLayoutPanel.Controls.Add(this._repositoryLabel, 0, 2);
      this._tableLayoutPanel.Controls.Add(this._libManPathPanel, 1, 1);
      this._tableLayoutPanel.Controls.Add(this._hideReferenceCheckBox, 0, 4);
      this._tableLayoutPanel.Controls.Add(this._publishAllIECSymbolsCeckBox, 0, 3);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      // 
      // _namespaceLabel
      // 
      resources.ApplyResources(this._namespaceLabel, "_namespaceLabel");
      this._namespaceLabel.Name = "_namespaceLabel";
      // 
      // _namespaceTextBox
      // 
      resources.ApplyResources(this._namespaceTextBox, "_namespaceTextBox");
      this._tableLayoutPanel.SetColumnSpan(this._namespaceTextBox, 2);
      this._namespaceTextBox.Name = "_namespaceTextBox";
      this._namespaceTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _defaultResolutionLabel
      // 
      resources.ApplyResources(this._defaultResolutionLabel, "_defaultResolutionLabel");
      this._defaultResolutionLabel.Name = "_defaultResolutionLabel";
      // 
      // _defaultResolutionTextBox
      // 
      resources.ApplyResources(this._defaultResolutionTextBox, "_defaultResolutionTextBox");
      this._defaultResolutionTextBox.Name = "_defaultResolutionTextBox";
      this._defaultResolutionTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _defaultResolutionButton
      // 
      resources.ApplyResources(this._defaultResolutionButton, "_defaultResolutionButton");
      this._defaultResolutionButton.Name = "_defaultResolutionButton";
      this._defaultResolutionButton.UseVisualStyleBackColor = true;
      this._defaultResolutionButton.Click += new EventHandler(this._defaultResolutionButton_Click);
      // 
      // _libManPathLabel
      // 
      resources.ApplyResources(this._libManPathLabel, "_libManPathLabel");
      this._libManPathLabel.Name = "_libManPathLabel";
      // 
      // _repositoryLabel
      // 
      resources.ApplyResources(this._repositoryLabel, "_repositoryLabel");
      this._repositoryLabel.Name = "_repositoryLabel";
      // 
      // _libManPathPanel
      // 
      resources.ApplyResources(this._libManPathPanel, "_libManPathPanel");
      this._tableLayoutPanel.SetColumnSpan(this._libManPathPanel, 2);
      this._libManPathPanel.Name = "_libManPathPanel";
      // 
      // _hideReferenceCheckBox
      // 
      resources.ApplyResources(this._hideReferenceCheckBox, "_hideReferenceCheckBox");
      this._tableLayoutPanel.SetColumnSpan(this._hideReferenceCheckBox, 3);
      this._hideReferenceCheckBox.Name = "_hideReferenceCheckBox";
      this._hideReferenceCheckBox.UseVisualStyleBackColor = true;
      this._hideReferenceCheckBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _publishAllIECSymbolsCeckBox
      // 
      resources.ApplyResources(this._publishAllIECSymbolsCeckBox, "_publishAllIECSymbolsCeckBox");
      this._tableLayoutPanel.SetColumnSpan(this._publishAllIECSymbolsCeckBox, 3);
      this._publishAllIECSymbolsCeckBox.Name = "_publishAllIECSymbolsCeckBox";
      this._publishAllIECSymbolsCeckBox.UseVisualStyleBackColor = true;
      this._publishAllIECSymbolsCeckBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _errorProvider
      // 
      this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
      this._errorProvider.ContainerControl = this;
      // 
      // AddLibraryPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this._tableLayoutPanel);
      this.Name = "AddLibraryPage";
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      ((ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
