/*
 * Edits the settings of an add-new-object test action, which are kept as named config entries read
 * and written through GetConfigEntry. Reload copies those entries into the controls and selects
 * the factory node whose type full name matches the stored factory name. The SelectionChanged
 * handler then hosts that factory's wizard page in the right splitter panel and, while reloading,
 * pushes the stored creation parameters into it. SaveAndValidate runs the other way: it checks the
 * inputs, has the factory turn the page into argument strings and writes every value back. Two
 * TextChanged handlers keep the page's name control and the name text box in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;


namespace PELTELOR.ElreVia.TMObjects
{
	class AddNewObjectConfigurator : ConfigurationPageBase
	{
		public AddNewObjectConfigurator()
		{
			Initialize();
		}

		public AddNewObjectConfigurator(ITestAction action)
			: base(action)
		{
			Initialize();
		}

		/// <summary>
		/// Shared by both constructors. Label widths are synced across label1 and the first column
		/// of both embedded tables so the input fields line up.
		/// </summary>
		private void Initialize()
		{
			this.InitializeComponent();

			this.SuspendLayout();

			//try to calculate the maximum label width.
			ISyncControlWidth mySyncControlWidthService = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth); 			
			mySyncControlWidthService.AddControl(label1);
			mySyncControlWidthService.AddTable(_selectObject.MainTable, 0);
			mySyncControlWidthService.AddTable(_errorConditions.MainTable, 0);
			mySyncControlWidthService.Update();

			this.ResumeLayout();
			
			_ttvFactories.Model = new ObjectFactoriesModel();
			_errorConditions.PossibleErrorConditionKeys = AddNewObjectTestcase.Error_Reasons;

			//more distance between node image and error icon
			_errorProvider.SetIconAlignment(_ttvFactories, ErrorIconAlignment.TopRight);
			_errorProvider.SetIconPadding(_ttvFactories, -18);

		}

		public override void Reload()
		{
			try
			{
				// The flag tells the SelectionChanged handler to restore stored creation
				// parameters. The finally block clears it even if a step throws.
				_bDuringReload = true;
				
				_tbObjectName.Text = ObjectName;
				_selectObject.ObjectPath = ParentObjectPath;
				_errorConditions.SelectedErrorCondition = ErrorReason;
				_cbInsertWithObjectMan.Checked = InsertUsingObjectManager;

				bool found = false;
				foreach (TreeTableViewNode node in _ttvFactories.Nodes)
				{
					// Only the top-level Nodes collection is searched, and each model node is cast
					// to ObjectFactoryNode. Setting Selected raises SelectionChanged, which builds
					// the wizard page while _bDuringReload is still true.
					if (((ObjectFactoryNode)_ttvFactories.GetModelNode(node)).Factory.GetType().FullName == FactoryName)
					{
						node.Selected = true;
						found = true;
						break;
					}
				}
				//the panel2 controls get created in the SelectionChanged handler
				if (!found)
				{
					//enable some indications for problems...
					_errorProvider.SetError(_ttvFactories, ErrorMessages.ObjectFactoryNotAvailable(FactoryName));					
				}
			}
			finally
			{
				_bDuringReload = false;
			}

		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			string objectname = _tbObjectName.Text.Trim();
			// Trimming makes a whitespace-only name count as empty, and the trimmed form is what
			// gets stored.
			if (objectname == string.Empty)
			{
				stMessage = Strings.NameNecessaryError;
				failedControl = _tbObjectName;
				return false;
			}

			if (_ttvFactories.SelectedNodes.Count == 0)
			{
				stMessage = Strings.ObjectFactorySelectionNecessary;
				failedControl = _ttvFactories;
				return false;
			}

			ObjectFactoryNode selectedNode = SelectedNodeIf;
			Debug.Assert(selectedNode != null);
			// A name-only factory stores zero parameters, so NumParameters becomes "0".
			if (selectedNode.NameControlOnly)
			{
				//default settings but name
				CreationParameters = new string[0];
			}
			else
			{
				IValidateableControl validateableControl = (selectedNode.WizardPage as IValidateableControl);
				if (validateableControl != null)
				{
					//do not validate if we use a placeholder so the port or id is not numeric!
					if (objectname.IndexOf('{') < 0 || objectname.IndexOf('}') < 0)
					{
						if (!validateableControl.Validate(ref stMessage, ref failedControl))
						{
							return false;
						}
					}
				}
				// The cast requires the factory to implement IObjectFactory2, otherwise it throws
				// InvalidCastException.
				CreationParameters = ((IObjectFactory2)selectedNode.Factory).CreateBatchArgumentsFromWizardPage(selectedNode.WizardPage);
			}

			// Every early return comes before any config entry is written, so a failed check
			// leaves the stored settings untouched.
			ObjectName = objectname;
			ParentObjectPath = _selectObject.ObjectPath;
			ErrorReason = _errorConditions.SelectedErrorCondition;
			FactoryName = selectedNode.Factory.GetType().FullName;
			InsertUsingObjectManager = _cbInsertWithObjectMan.Checked;
				

			return true;
		}

		public override Control Control
		{
			get
			{
				return this;
			}
		}

		private void _ttvFactories_SelectionChanged(object sender, EventArgs e)
		{
			// Detaching the previous page's name control stops an old page from still pushing text
			// into the name box.
			if (_nameControl != null)
			{
				_nameControl.TextChanged -= new EventHandler(NameControl_TextChanged);
				_nameControl = null;
			}
			// Clears a factory-not-available error left by Reload once a node is actually
			// selected.
			_errorProvider.SetError(_ttvFactories, null);
			_splitter.Panel2.Controls.Clear();
			if (_ttvFactories.SelectedNodes.Count > 0)
			{				
				ObjectFactoryNode selectedNode = SelectedNodeIf;
				Debug.Assert(selectedNode != null);
				if (!selectedNode.NameControlOnly)
				{
					selectedNode.WizardPage.Dock = DockStyle.Fill;
					UserControl userControl = selectedNode.WizardPage as UserControl;
					if (userControl != null)
					{
						//if the wiz page does not fit, autosize. the scrolling goes to the parent panel
						userControl.AutoSize = true;
						userControl.AutoSizeMode = AutoSizeMode.GrowOnly;
					}
					IDpiAdapter dpiAdapter = ComponentManager.Singleton.TryGetSystemInstance<IDpiAdapter>();
					if (dpiAdapter != null)
					{
						dpiAdapter.AdaptControl(selectedNode.WizardPage);
					}
					SplitterPanel panel2 = _splitter.Panel2;
					// The scroll minimum is the page size plus the panel padding. For example, a
					// 300x200 page with 5 px padding on each side gives 310x210, so scroll bars
					// appear when the panel is smaller.
					panel2.AutoScrollMinSize = new Size(selectedNode.WizardPage.Size.Width + panel2.Padding.Left + panel2.Padding.Right, selectedNode.WizardPage.Size.Height + panel2.Padding.Top + panel2.Padding.Bottom);
					panel2.AutoScroll = true;
					panel2.Controls.Add(selectedNode.WizardPage);
					_nameControl = selectedNode.NameControl;
					// The name is copied before the handler is attached, so this initial copy does
					// not echo back into the text box.
					_nameControl.Text = _tbObjectName.Text;
					_nameControl.TextChanged += new EventHandler(NameControl_TextChanged);
					// Stored arguments are applied only while reloading. An interactive selection
					// keeps whatever state the page already has.
					if(_bDuringReload)
					{
						//reassign stored values!
						//the factory might throw for incompatible assignments (old tests with renamed parameters), better catch and give warning than fall on the nose!
						try
						{
							((IObjectFactory2)selectedNode.Factory).AssignBatchArgumentsToWizardPage(selectedNode.WizardPage, CreationParameters);
						}
						catch (Exception ex)
						{
							//If there was an exception display a message that the test will probably fail.
							string message = string.Format(Strings.AssignFactoryBatchArgumentsError_Pattern, ex.Message);
							APEnvironment.Engine.MessageService.Error(message);
						}
					}
				}
				// A blank name gets the factory's base name. Since the name control is already
				// linked, _tbObjectName_TextChanged passes it on to the page.
				if (_tbObjectName.Text.Trim() == string.Empty)
				{
					_tbObjectName.Text = selectedNode.Factory.ObjectBaseName;
				}
			}
		}

		private ObjectFactoriesModel Model
		{
			get
			{
				return (ObjectFactoriesModel)_ttvFactories.Model;
			}
		}
		
		string ObjectName
		{
			get
			{
				return GetConfigEntry("ObjectName").Value;
			}
			set
			{
				GetConfigEntry("ObjectName").Value = value;
			}
		}
		string ParentObjectPath
		{
			get
			{
				return GetConfigEntry("ObjectParent").Value;
			}
			set
			{
				GetConfigEntry("ObjectParent").Value = value;
			}
		}
		string FactoryName
		{
			get
			{
				return GetConfigEntry("FactoryName").Value;
			}
			set
			{
				GetConfigEntry("FactoryName").Value = value;
			}
		}
		/// <summary>
		/// Stored as a NumParameters count plus one entry per index, named by
		/// AddNewObjectTestcase.NthObjectCreationParam. If the count does not parse, TryParse
		/// leaves iNum at 0 and an empty array is returned.
		/// </summary>
		private string[] CreationParameters
		{
			get
			{
				int iNum;
				int.TryParse(GetConfigEntry("NumParameters").Value, out iNum);
				string[] result = new string[iNum];
				for (int i = 0; i < iNum; i++)
				{
					result[i] = GetConfigEntry(AddNewObjectTestcase.NthObjectCreationParam(i)).Value;
				}
				return result;
			}
			set
			{
				Debug.Assert(value != null);
				GetConfigEntry("NumParameters").Value = value.Length.ToString();
				for (int i = 0; i < value.Length; i++)
				{
					GetConfigEntry(AddNewObjectTestcase.NthObjectCreationParam(i)).Value = value[i];
				}
			}
		}
		
		string ErrorReason
		{
			get
			{
				return GetConfigEntry("ErrorReason").Value;
			}
			set
			{
				GetConfigEntry("ErrorReason").Value = value;
			}
		}
		/// <summary>
		/// A missing or unparseable entry reads as false. The setter writes "True" or "False",
		/// which bool.TryParse reads back.
		/// </summary>
		bool InsertUsingObjectManager
		{
			get
			{
				bool result;
				bool.TryParse(GetConfigEntry("UseObjectManagerForInsertion").Value, out result);
				return result;
			}
			set
			{
				GetConfigEntry("UseObjectManagerForInsertion").Value = value.ToString();
			}
		}

		bool _bDuringReload;
		Control _nameControl;

		private void _tbObjectName_TextChanged(object sender, EventArgs e)
		{
			// Copying only when the texts differ stops this handler and NameControl_TextChanged
			// from triggering each other endlessly.
			if (_nameControl != null && _nameControl.Text != _tbObjectName.Text)
			{
				_nameControl.Text = _tbObjectName.Text;
			}
		}
		void NameControl_TextChanged(object sender, EventArgs e)
		{
			if (_nameControl != null && _nameControl.Text != _tbObjectName.Text)
			{
				_tbObjectName.Text = _nameControl.Text;
			}
		}

		/// <summary>
		/// Returns the model node of the first selected view node, or null when nothing is
		/// selected. MultiSelect is off, so at most one node is selected.
		/// </summary>
		ObjectFactoryNode SelectedNodeIf
		{
			get
			{
				if (_ttvFactories.SelectedNodes.Count > 0)
				{
					return (ObjectFactoryNode)_ttvFactories.GetModelNode(_ttvFactories.SelectedNodes[0]);
				}
				else
				{
					return null;
				}
			}
		}
		
		private void _cbInsertWithObjectMan_CheckedChanged(object sender, EventArgs e)
		{
			// Keeps the parent-path selector's mode matching the checkbox. This also runs when
			// Reload sets Checked.
			_selectObject.UseObjectManagerPath = _cbInsertWithObjectMan.Checked;
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewObjectConfigurator));
            this._ttvFactories = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._cbInsertWithObjectMan = new System.Windows.Forms.CheckBox();
            this._tbObjectName = new System.Windows.Forms.TextBox();
            this._errorConditions = new PELTELOR.ElreVia.TMObjects.Utility_Controls.ErrorConditionsSelectionControl();
            this._selectObject = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._splitter = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitter)).BeginInit();
            this._splitter.Panel1.SuspendLayout();
            this._splitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvFactories
            // 
            this._ttvFactories.AllowColumnReorder = false;
            this._ttvFactories.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvFactories, "_ttvFactories");
            this._ttvFactories.BackColor = System.Drawing.SystemColors.Window;
            this._ttvFactories.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvFactories.DoNotShrinkColumnsAutomatically = false;
            this._ttvFactories.ForceFocusOnClick = false;
            this._ttvFactories.GridLines = false;
            this._ttvFactories.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvFactories.ImmediateEdit = false;
            this._ttvFactories.Indent = 20;
            this._ttvFactories.KeepColumnWidthsAdjusted = true;
            this._ttvFactories.Model = null;
            this._ttvFactories.MultiSelect = false;
            this._ttvFactories.Name = "_ttvFactories";
            this._ttvFactories.NoSearchStrings = false;
            this._ttvFactories.OpenEditOnDblClk = false;
            this._ttvFactories.ReadOnly = false;
            this._ttvFactories.Scrollable = true;
            this._ttvFactories.ShowLines = false;
            this._ttvFactories.ShowPlusMinus = false;
            this._ttvFactories.ShowRootLines = false;
            this._ttvFactories.ToggleOnDblClk = false;
            this._ttvFactories.SelectionChanged += new System.EventHandler(this._ttvFactories_SelectionChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._splitter);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._cbInsertWithObjectMan, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this._tbObjectName, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._errorConditions, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this._selectObject, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cbInsertWithObjectMan
            // 
            resources.ApplyResources(this._cbInsertWithObjectMan, "_cbInsertWithObjectMan");
            this._cbInsertWithObjectMan.Name = "_cbInsertWithObjectMan";
            this._cbInsertWithObjectMan.UseVisualStyleBackColor = true;
            this._cbInsertWithObjectMan.CheckedChanged += new System.EventHandler(this._cbInsertWithObjectMan_CheckedChanged);
            // 
            // _tbObjectName
            // 
            resources.ApplyResources(this._tbObjectName, "_tbObjectName");
            this._tbObjectName.Name = "_tbObjectName";
            this._tbObjectName.TextChanged += new System.EventHandler(this._tbObjectName_TextChanged);
            // 
            // _errorConditions
            // 
            resources.ApplyResources(this._errorConditions, "_errorConditions");
            this.tableLayoutPanel2.SetColumnSpan(this._errorConditions, 2);
            this._errorConditions.Name = "_errorConditions";
            this._errorConditions.PossibleErrorConditionKeys = new string[0];
            this._errorConditions.SelectedErrorCondition = "";
            // 
            // _selectObject
            // 
            resources.ApplyResources(this._selectObject, "_selectObject");
            this.tableLayoutPanel2.SetColumnSpan(this._selectObject, 2);
            this._selectObject.Name = "_selectObject";
            this._selectObject.ObjectPath = "";
            this._selectObject.Title = "Parent object:";
            this._selectObject.UseObjectManagerPath = false;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _splitter
            // 
            resources.ApplyResources(this._splitter, "_splitter");
            this._splitter.Name = "_splitter";
            // 
            // _splitter.Panel1
            // 
            this._splitter.Panel1.Controls.Add(this._ttvFactories);
            this._splitter.RestoredSplitterRatio = 0.5664739884393064D;
            // 
            // AddNewObjectConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AddNewObjectConfigurator";
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._splitter.Panel1.ResumeLayout(false);
            this._splitter.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitter)).EndInit();
            this._splitter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private System.ComponentModel.IContainer components;

		Utility_Controls.SelectObjectControl _selectObject;
		private Label label1;
		private GroupBox groupBox1;
		private TextBox _tbObjectName;
		private GroupBox groupBox2;
		private TreeTableView _ttvFactories;
		private Utility_Controls.ErrorConditionsSelectionControl _errorConditions;
		private ErrorProvider _errorProvider;
		private CheckBox _cbInsertWithObjectMan;
		private List<Control> _lstDisabledControls = new List<Control>();
		private TableLayoutPanel tableLayoutPanel2;
		private TableLayoutPanel tableLayoutPanel1;
        private SplitContainerEx _splitter;

	}
}
