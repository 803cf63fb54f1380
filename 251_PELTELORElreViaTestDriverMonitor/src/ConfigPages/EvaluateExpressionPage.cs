/*
 * Provides the configuration page for a test action that evaluates an expression. It hosts three
 * single-line IEC editors (expression, expected value, instance path) and a type combo box, and
 * maps them onto the string keys "Expression", "EffectiveValue", "Pou" and "Type" of the action's
 * stored configuration. Reload copies stored values into the controls and Save writes them back.
 * Validate runs the action's validation and turns configuration messages into error icons. Losing
 * focus on any input saves and then validates. The expression editor's IntelliSense resolves names
 * relative to the instance path typed in the instance path editor.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
	/// <summary>
	/// Ties the page to its entry in the online help file, which the help system opens for this
	/// page.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_monitoring_evaluateexpression.htm")]
	public class EvaluateExpressionPage : UserControl, ITestCaseConfiguratorPage2
	{
		#region Fields (GUI)

		private TableLayoutPanel _mainTableLayoutPanel;
		private Label _expressionLabel;
		private Label _valueLabel;
		private Label _typeLabel;
		private Label _instancePathLabel;
		private Panel _expressionPanel;
		private Panel _expectedValuePanel;
		private ToolTip _toolTip;
		private ErrorProvider _errorProvider;
		private Label helpLabel;
		private ComboBox _expectedTypeComboBox;
		private Panel _instancePathPanel;

		#endregion

		public EvaluateExpressionPage(ITestAction action)
		{
			// Must run first: the Initialize*Editor calls below read and modify the panels that
			// InitializeComponent creates.
			InitializeComponent();
			_action = action;
			// One data access object is created per page and reused by Reload and Save, so every
			// read and write goes to the same action configuration.
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			_expressionEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			InitializeExpressionEditor();
			_expectedValueEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			InitializeExpectedValueEditor();
			_instancePathEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			InitializeInstancePathEditor();

			FillExpectedTypeComboBox();

			// Negative padding draws the error icon over the right edge of the control instead of
			// beside it, where the table layout leaves no room.
			_errorProvider.SetIconPadding(_expressionEditor.Control, -20);
			_errorProvider.SetIconPadding(_expectedValueEditor.Control, -20);
			_errorProvider.SetIconPadding(_expectedTypeComboBox, -30);

			// Each editor saves and validates when it loses focus. The combo box gets the same
			// handler in InitializeComponent. The instance path editor has no error icon, because
			// Validate maps no message to it.
			_expressionEditor.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
			_expectedValueEditor.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
			_instancePathEditor.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
		}

		#region ITestCaseConfiguratorPage2

		public string PageName
		{
			// A null name leaves the host to choose the page title.
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			// A missing key yields the given default, so a fresh action shows empty fields and the
			// type "ANY".
			_expressionEditor.Text = _dataAccess.ReadString("Expression", string.Empty);
			_expectedValueEditor.Text = _dataAccess.ReadString("EffectiveValue", string.Empty);
			_expectedTypeComboBox.Text = _dataAccess.ReadString("Type", "ANY");
			_instancePathEditor.Text = _dataAccess.ReadString("Pou", string.Empty);

			// An action with no stored entries gets the defaults just shown written back. Save
			// stores three keys here and skips "Pou" because the instance path is empty.
			if (_action.Configuration.Count == 0)
			{
				// save the default values 
				Save();
			}

			string stMessage;
			Control failedControl;
			// The result is discarded. The call only refreshes the error icons so problems show as
			// soon as the page opens.
			Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Saves before validating because validation reads the stored configuration, not the
		/// controls. It returns false only when Validate matched a message to one of the three
		/// known controls.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			Save();

			// get validation messages
			return Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// No standard commands are offered, so hosts that check this first never reach
		/// ExecuteStandardCommand, which always throws.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}

		#endregion

		#region input assistant and intellisense
		/// <summary>
		/// Makes the panel look like a bordered text box with the editor docked inside it, so the
		/// designer layout can position a control that is only created at run time.
		/// </summary>
		private void InitializeExpressionEditor()
		{
			_expressionEditor.Font = _expressionPanel.Font;
			_expressionEditor.ForeColor = _expressionPanel.ForeColor;
			_expressionEditor.BackColor = _expressionPanel.BackColor;
			_expressionEditor.Control.TabIndex = _expressionPanel.TabIndex; //set tab index before parent
			_expressionEditor.Control.Dock = DockStyle.Fill;
			_expressionPanel.Padding = new Padding(0, 2, 2, 2);
			_expressionPanel.BackColor = SystemColors.Window;
			_expressionPanel.BorderStyle = BorderStyle.FixedSingle;
			_expressionPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_expressionPanel.Controls.Add(_expressionEditor.Control);

			// Reapplies the panel's appearance after it was restyled, so the editor now takes the
			// panel's SystemColors.Window background.
			_expressionEditor.Font = _expressionPanel.Font;
			_expressionEditor.ForeColor = _expressionPanel.ForeColor;
			_expressionEditor.BackColor = _expressionPanel.BackColor;
			_expressionEditor.Control.TabIndex = _expressionPanel.TabIndex; //set tab index before parent
			_expressionEditor.Control.Dock = DockStyle.Fill;

			_expressionEditor.InputAssistantCategories = EditorHelpers.ExpressionInputAssistantCategories;
			// Uses an instance callback rather than a shared helper because completion depends on
			// this page's instance path editor.
			_expressionEditor.SetIntelliSenseItemsCallback(ExpressionEditorIntelliSenseItemsCallback);

			ISingleLineIECTextEditor6 editor6 = _expressionEditor as ISingleLineIECTextEditor6;
			// Only editors implementing the newer interface can refuse Tab. Refusing it lets Tab
			// move focus between fields instead of inserting a character.
			if (editor6 != null) editor6.AcceptsTab = false;
		}

		/// <summary>
		/// Hosts the expected value editor in its panel like the expression editor, with
		/// variable-oriented input assistance. Appearance is copied before the panel is restyled
		/// and is not reapplied afterwards.
		/// </summary>
		private void InitializeExpectedValueEditor()
		{
			_expectedValueEditor.Font = _expectedValuePanel.Font;
			_expectedValueEditor.ForeColor = _expectedValuePanel.ForeColor;
			_expectedValueEditor.BackColor = _expectedValuePanel.BackColor;
			_expectedValueEditor.Control.TabIndex = _expectedValuePanel.TabIndex; //set tab index before parent
			_expectedValueEditor.Control.Dock = DockStyle.Fill;
			_expectedValuePanel.Padding = new Padding(0, 2, 2, 2);
			_expectedValuePanel.BackColor = SystemColors.Window;
			_expectedValuePanel.BorderStyle = BorderStyle.FixedSingle;
			_expectedValuePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_expectedValuePanel.Controls.Add(_expectedValueEditor.Control);

			_expectedValueEditor.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			_expectedValueEditor.SetIntelliSenseItemsCallback(EditorHelpers.VariableEditorIntelliSenseItemsCallback);

			ISingleLineIECTextEditor6 editor6 = _expectedValueEditor as ISingleLineIECTextEditor6;
			if (editor6 != null) editor6.AcceptsTab = false;
		}

		private void InitializeInstancePathEditor()
		{
			_instancePathEditor.Font = _instancePathPanel.Font;
			_instancePathEditor.ForeColor = _instancePathPanel.ForeColor;
			_instancePathEditor.BackColor = _instancePathPanel.BackColor;
			_instancePathEditor.Control.TabIndex = _instancePathPanel.TabIndex; //set tab index before parent
			_instancePathEditor.Control.Dock = DockStyle.Fill;
			_instancePathPanel.Padding = new Padding(0, 2, 2, 2);
			_instancePathPanel.BackColor = SystemColors.Window;
			_instancePathPanel.BorderStyle = BorderStyle.FixedSingle;
			_instancePathPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_instancePathPanel.Controls.Add(_instancePathEditor.Control);

			_instancePathEditor.Font = _instancePathPanel.Font;
			_instancePathEditor.ForeColor = _instancePathPanel.ForeColor;
			_instancePathEditor.BackColor = _instancePathPanel.BackColor;
			_instancePathEditor.Control.TabIndex = _instancePathPanel.TabIndex; //set tab index before parent
			_instancePathEditor.Control.Dock = DockStyle.Fill;

			_instancePathEditor.InputAssistantCategories = EditorHelpers.ExpressionInputAssistantCategories;
			// Completion here offers full variable paths, as the instance path is parsed into an
			// application and namespace by the expression callback.
			_instancePathEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);

			ISingleLineIECTextEditor6 editor6 = _instancePathEditor as ISingleLineIECTextEditor6;
			if (editor6 != null) editor6.AcceptsTab = false;
		}

		/// <summary>
		/// Fills the combo box with IEC type names, one for each TypeClass value. If the language
		/// model lacks the extended interfaces, the list stays empty, but the user can still type a
		/// type name.
		/// </summary>
		private void FillExpectedTypeComboBox()
		{
			ILanguageModelManager3 langModelMgr = SystemInstances.LanguageModelMgr as ILanguageModelManager3;
			ITypeInfo3 typeInfo = langModelMgr != null ? langModelMgr.TypeInfo as ITypeInfo3 : null;

			if (typeInfo == null)
				return;

			List<string> sortedTypes = new List<string>();

			foreach (TypeClass tc in Enum.GetValues(typeof(TypeClass)))
			{
				string stTypeName = typeInfo.GetIecName(tc);
				// Drops the "ERROR" entry and internal names beginning with "__". Duplicate names
				// are not removed.
				if (stTypeName != "ERROR" && !stTypeName.StartsWith("__"))
					sortedTypes.Add(stTypeName);

			}
			sortedTypes.Sort();
			// Items are sorted with the default string comparer before being added, so the
			// drop-down is alphabetical.
			_expectedTypeComboBox.Items.AddRange(sortedTypes.ToArray()); //sort list and fill combobox

		}

		#endregion

		#region Save and Validate

		public void Save()
		{
			// These three keys are always written, even as empty strings.
			_dataAccess.UpdateString("Expression", _expressionEditor.Text);
			_dataAccess.UpdateString("EffectiveValue", _expectedValueEditor.Text);
			_dataAccess.UpdateString("Type", _expectedTypeComboBox.Text);

			string stInstancePath = _instancePathEditor.Text;
			// An empty instance path removes "Pou" instead of storing "", so an absent key means
			// no instance path. Reload reads it back as the empty default.
			if (string.IsNullOrEmpty(stInstancePath))
			{
				_dataAccess.Remove("Pou");
			}
			else
			{
				_dataAccess.UpdateString("Pou", stInstancePath);
			}
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// First clears the three error icons, then gets messages from the action's own validation
		/// if it supports it, otherwise from the static check. Each configuration message named
		/// "Expression", "EffectiveValue" or "Type" sets the icon on its control, and the first
		/// such message fills stMessage and failedControl. For example, messages Type "a" then
		/// Expression "b" give failedControl = combo box, stMessage "a", two icons, result false.
		/// Messages with other names or types never cause failure.
		/// </summary>
		bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			//reset error provider
			_errorProvider.SetError(_expressionEditor.Control, "");
			_errorProvider.SetError(_expectedValueEditor.Control, "");
			_errorProvider.SetError(_expectedTypeComboBox, "");

			ICollection<IMessage> messages;
			IValidateableObject validatedObject = _action as IValidateableObject;
			if (validatedObject != null)
			{
				validatedObject.Validate();
				messages = validatedObject.ValidationMessages;
			}
			else
			{
				messages = TestActionEvaluateExpression.ValidateConfiguration(_action);
			}

			if (messages == null || messages.Count == 0) 
				return true;

			foreach (IMessage msg in messages)
			{
				IConfigurationMessage configmsg = msg as IConfigurationMessage;
				if (configmsg != null)
				{
					switch (configmsg.Name)
					{
						case "Expression":
							if (failedControl == null)
							{
								stMessage = configmsg.Text;
								failedControl = _expressionEditor.Control;
							}
							_errorProvider.SetError(_expressionEditor.Control, configmsg.Text);
							break;
						case "EffectiveValue":
							if (failedControl == null)
							{
								stMessage = configmsg.Text;
								failedControl = _expectedValueEditor.Control;
							}
							_errorProvider.SetError(_expectedValueEditor.Control, configmsg.Text);
							break;
						case "Type":
							if (failedControl == null)
							{
								stMessage = configmsg.Text;
								failedControl = _expectedTypeComboBox;
							}
							_errorProvider.SetError(_expectedTypeComboBox, configmsg.Text);
							break;

					}
				}
			}

			return (failedControl == null);
		}

		#endregion

		#region Events

		/// <summary>
		/// Never sets e.Cancel, so focus can always leave a field even while it is invalid.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}

		#endregion

		#region Intellisense Callbacks
		/// <summary>
		/// Builds completion items for the active application of the primary project with an
		/// IntelliSense builder. With no project or active application it returns empty arrays.
		/// Results become parallel icon, name and description arrays, and a null comment becomes an
		/// empty string.
		/// </summary>
		private static void InstancePathIntelliSenseCallback(IInputAssistantCategory[] categories, string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			IInputAssistantItem[] items;

			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject != null && primaryProject.ActiveApplication != Guid.Empty)
			{
				IIntelliSenseBuilder builder = ComponentManager.Singleton.CreateInstance<IIntelliSenseBuilder>(Guids.IntelliSenseBuilder);
				builder.Categories = categories;
				items = builder.GetItems(stAccessPath, primaryProject.Handle, primaryProject.ActiveApplication);
			}
			else
			{
				items = new IInputAssistantItem[0];
			}

			bIncludeKeywordsIfAppropriate = false;

			int nc = items.Length;
			icons = new Icon[nc];
			texts = new string[nc];
			descriptions = new string[nc];
			for (int i = 0; i != nc; i++)
			{
				IInputAssistantItem2 item = items[i] as IInputAssistantItem2;

				icons[i] = item.Icon;
				texts[i] = item.Name;
				if (item.Comment == null)
					descriptions[i] = string.Empty;
				else
					descriptions[i] = item.Comment;

			}
		}

		/// <summary>
		/// With an instance path, the access path is looked up inside the parsed namespace (local)
		/// and also on its own (global). For example, namespace "Main" and access path "x" search
		/// "Main.x" and "x". An empty access path searches the namespace alone, or "." when the
		/// namespace is empty too. Without an instance path, only the access path is searched in
		/// the active application. If parsing yields no application or namespace, no items are
		/// returned.
		/// </summary>
		private void ExpressionEditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			bIncludeKeywordsIfAppropriate = false;
			IIdentifierInfo[] local = null;
			IIdentifierInfo[] global = null;

			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject != null && primaryProject.ActiveApplication != Guid.Empty)
			{
				string stPou = _instancePathEditor.Text;
				if (!string.IsNullOrEmpty(stPou))
				{
					Guid appId;
					string stNamespace = Utilities.ParseInstancePath(stPou, out appId);

					if (appId != Guid.Empty && stNamespace != null)
					{
						string stAccessPathTemp;
						if (!string.IsNullOrWhiteSpace(stAccessPath))
						{
							stAccessPathTemp = stNamespace + "." + stAccessPath;
						}
						else if (stNamespace.Length > 0)
						{
							stAccessPathTemp = stNamespace;
						}
						else
						{
							stAccessPathTemp = ".";
						}
						IPreCompileContext preContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(appId);
						bool succeeded;
						local = preContext.FindSubelements(Guid.Empty, stAccessPathTemp, FindSubelementsFlags.ExactMatch, out succeeded);
						if (stAccessPath != stAccessPathTemp)
							global = preContext.FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.ExactMatch, out succeeded);
					}
				}
				else
				{
					bool succeeded;
					local = SystemInstances.LanguageModelMgr.GetPrecompileContext(primaryProject.ActiveApplication).FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.ExactMatch, out succeeded);
				}
			}

			//merge local and global
			if (global != null && global.Length != 0)
			{
				if (local != null && local.Length != 0)
				{
					Dictionary<string, IIdentifierInfo> all = new Dictionary<string, IIdentifierInfo>();
					foreach (IIdentifierInfo info in local)
						all.Add(info.Name, info);
					foreach (IIdentifierInfo info in global)
					{
						if (!all.ContainsKey(info.Name))
							all.Add(info.Name, info);
					}
					local = new IIdentifierInfo[all.Values.Count];
					all.Values.CopyTo(local, 0);
				}
				else
					local = global;
			}

			// A null result gives zero-length arrays. Comments are copied as they are, so a
			// description may be null.
			int nc = local != null ? local.Length : 0;
			icons = new Icon[nc];
			texts = new string[nc];
			descriptions = new string[nc];
			if (nc > 0)
			{
				int i = 0;
				foreach (IIdentifierInfo info in local)
				{
					texts[i] = info.Name;
					icons[i] = Utilities.GetIcon(info);
					descriptions[i] = info.Comment;
					i++;
				}
			}

		}

		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Disposes the designer container, which owns the tool tip and error provider.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and texts come from the resources. Column 0 holds the labels and column 1 the
		/// inputs, in rows 0 to 3: expression, expected value, type, instance path.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvaluateExpressionPage));
			this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._instancePathPanel = new System.Windows.Forms.Panel();
			this._expressionLabel = new System.Windows.Forms.Label();
			this._valueLabel = new System.Windows.Forms.Label();
			this._typeLabel = new System.Windows.Forms.Label();
			this._instancePathLabel = new System.Windows.Forms.Label();
			this._expressionPanel = new System.Windows.Forms.Panel();
			this._expectedValuePanel = new System.Windows.Forms.Panel();
			this._expectedTypeComboBox = new System.Windows.Forms.ComboBox();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.helpLabel = new System.Windows.Forms.Label();
			this._mainTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainTableLayoutPanel
			// 
			resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
			this._mainTableLayoutPanel.Controls.Add(this._instancePathPanel, 1, 3);
			this._mainTableLayoutPanel.Controls.Add(this._expressionLabel, 0, 0);
			this._mainTableLayoutPanel.Controls.Add(this._valueLabel, 0, 1);
			this._mainTableLayoutPanel.Controls.Add(this._typeLabel, 0, 2);
			this._mainTableLayoutPanel.Controls.Add(this._instancePathLabel, 0, 3);
			this._mainTableLayoutPanel.Controls.Add(this._expressionPanel, 1, 0);
			this._mainTableLayoutPanel.Controls.Add(this._expectedValuePanel, 1, 1);
			this._mainTableLayoutPanel.Controls.Add(this._expectedTypeComboBox, 1, 2);
			this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
			// 
			// _instancePathPanel
			// 
			resources.ApplyResources(this._instancePathPanel, "_instancePathPanel");
			this._instancePathPanel.Name = "_instancePathPanel";
			// 
			// _expressionLabel
			// 
			resources.ApplyResources(this._expressionLabel, "_expressionLabel");
			this._expressionLabel.Name = "_expressionLabel";
			// 
			// _valueLabel
			// 
			resources.ApplyResources(this._valueLabel, "_valueLabel");
			this._valueLabel.Name = "_valueLabel";
			// 
			// _typeLabel
			// 
			resources.ApplyResources(this._typeLabel, "_typeLabel");
			this._typeLabel.Name = "_typeLabel";
			// 
			// _instancePathLabel
			// 
			resources.ApplyResources(this._instancePathLabel, "_instancePathLabel");
			this._instancePathLabel.Name = "_instancePathLabel";
			// 
			// _expressionPanel
			// 
			resources.ApplyResources(this._expressionPanel, "_expressionPanel");
			this._expressionPanel.Name = "_expressionPanel";
			// 
			// _expectedValuePanel
			// 
			resources.ApplyResources(this._expectedValuePanel, "_expectedValuePanel");
			this._expectedValuePanel.Name = "_expectedValuePanel";
			// 
			// _expectedTypeComboBox
			// 
			resources.ApplyResources(this._expectedTypeComboBox, "_expectedTypeComboBox");
			this._expectedTypeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this._expectedTypeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this._expectedTypeComboBox.FormattingEnabled = true;
			this._expectedTypeComboBox.Name = "_expectedTypeComboBox";
			this._expectedTypeComboBox.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// helpLabel
			// 
			resources.ApplyResources(this.helpLabel, "helpLabel");
			this.helpLabel.Name = "helpLabel";
			// 
			// EvaluateExpressionPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.helpLabel);
			this.Controls.Add(this._mainTableLayoutPanel);
			this.Name = "EvaluateExpressionPage";
			this._mainTableLayoutPanel.ResumeLayout(false);
			this._mainTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// The action whose configuration this page edits, also used for validation and the
		/// empty-configuration check in Reload.
		/// </summary>
		private readonly ITestAction _action;
		/// <summary>
		/// Reads and writes the action's configuration keys.
		/// </summary>
		private readonly ITestDataAccess _dataAccess;
		/// <summary>
		/// Created through the component manager in the constructor and hosted in _expressionPanel.
		/// </summary>
		private readonly ISingleLineIECTextEditor _expressionEditor;
		private readonly ISingleLineIECTextEditor _expectedValueEditor;
		private readonly ISingleLineIECTextEditor _instancePathEditor;
		private IContainer components;
	}
}
