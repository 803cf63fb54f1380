namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Composer;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.ObjectsWin;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// This UserControl can edit AlarmGeneratorSettings objects.
	/// </summary>
	public class AlarmGeneratorSettingsEditor : UserControl, IGeneratorSettingsEditor
	{
		/// <summary>
		/// The settings connected to this editor
		/// </summary>
		AlarmGeneratorSettings m_settings = null;

		#region Designer related code

		#region Field declaration

		/// <summary/>
		private System.ComponentModel.IContainer components;
		/// <summary/>
		private System.Windows.Forms.CheckBox m_cbToplevelTab;
		/// <summary/>
		private System.Windows.Forms.TextBox m_tbToplevelTabName;
		/// <summary/>
		private System.Windows.Forms.ComboBox m_cbTemplate;
		/// <summary/>
		private System.Windows.Forms.GroupBox m_gbToplevelTab;
		/// <summary/>
		private System.Windows.Forms.GroupBox m_gbTemplate;
		/// <summary/>
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		/// <summary/>
		private System.Windows.Forms.GroupBox m_gpAlarmStorage;
		/// <summary/>
		private System.Windows.Forms.ComboBox m_cbAlarmStorage;
		/// <summary/>
		private System.Windows.Forms.GroupBox gb_Visu;
		/// <summary/>
		private System.Windows.Forms.CheckBox m_cbCreatePageVisu;
		/// <summary/>
		private System.Windows.Forms.GroupBox gb_SortedModuleAlarms;
		/// <summary/>
		private System.Windows.Forms.CheckBox m_cbCreateSortedModuleAlarms;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmGeneratorSettingsEditor));
            this.m_cbToplevelTab = new System.Windows.Forms.CheckBox();
            this.m_tbToplevelTabName = new System.Windows.Forms.TextBox();
            this.m_cbTemplate = new System.Windows.Forms.ComboBox();
            this.m_gbToplevelTab = new System.Windows.Forms.GroupBox();
            this.m_gbTemplate = new System.Windows.Forms.GroupBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_gpAlarmStorage = new System.Windows.Forms.GroupBox();
            this.m_cbAlarmStorage = new System.Windows.Forms.ComboBox();
            this.gb_Visu = new System.Windows.Forms.GroupBox();
            this.m_cbCreatePageVisu = new System.Windows.Forms.CheckBox();
            this.gb_SortedModuleAlarms = new System.Windows.Forms.GroupBox();
            this.m_cbCreateSortedModuleAlarms = new System.Windows.Forms.CheckBox();
            this.m_gbToplevelTab.SuspendLayout();
            this.m_gbTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_gpAlarmStorage.SuspendLayout();
            this.gb_Visu.SuspendLayout();
            this.gb_SortedModuleAlarms.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cbToplevelTab
            // 
            resources.ApplyResources(this.m_cbToplevelTab, "m_cbToplevelTab");
            this.m_cbToplevelTab.Checked = true;
            this.m_cbToplevelTab.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbToplevelTab.Name = "m_cbToplevelTab";
            this.m_cbToplevelTab.UseVisualStyleBackColor = true;
            this.m_cbToplevelTab.CheckedChanged += new System.EventHandler(this.m_cbToplevelTab_CheckedChanged);
            // 
            // m_tbToplevelTabName
            // 
            resources.ApplyResources(this.m_tbToplevelTabName, "m_tbToplevelTabName");
            this.m_tbToplevelTabName.Name = "m_tbToplevelTabName";
            this.m_tbToplevelTabName.TextChanged += new System.EventHandler(this.m_tbToplevelTabName_TextChanged);
            // 
            // m_cbTemplate
            // 
            this.m_cbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cbTemplate, "m_cbTemplate");
            this.m_cbTemplate.Name = "m_cbTemplate";
            // 
            // m_gbToplevelTab
            // 
            this.m_gbToplevelTab.Controls.Add(this.m_cbToplevelTab);
            this.m_gbToplevelTab.Controls.Add(this.m_tbToplevelTabName);
            resources.ApplyResources(this.m_gbToplevelTab, "m_gbToplevelTab");
            this.m_gbToplevelTab.Name = "m_gbToplevelTab";
            this.m_gbToplevelTab.TabStop = false;
            // 
            // m_gbTemplate
            // 
            this.m_gbTemplate.Controls.Add(this.m_cbTemplate);
            resources.ApplyResources(this.m_gbTemplate, "m_gbTemplate");
            this.m_gbTemplate.Name = "m_gbTemplate";
            this.m_gbTemplate.TabStop = false;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_gpAlarmStorage
            // 
            this.m_gpAlarmStorage.Controls.Add(this.m_cbAlarmStorage);
            resources.ApplyResources(this.m_gpAlarmStorage, "m_gpAlarmStorage");
            this.m_gpAlarmStorage.Name = "m_gpAlarmStorage";
            this.m_gpAlarmStorage.TabStop = false;
            // 
            // m_cbAlarmStorage
            // 
            this.m_cbAlarmStorage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cbAlarmStorage, "m_cbAlarmStorage");
            this.m_cbAlarmStorage.Name = "m_cbAlarmStorage";
            // 
            // gb_Visu
            // 
            this.gb_Visu.Controls.Add(this.m_cbCreatePageVisu);
            this.gb_Visu.Controls.Add(this.m_gbTemplate);
            this.gb_Visu.Controls.Add(this.m_gbToplevelTab);
            resources.ApplyResources(this.gb_Visu, "gb_Visu");
            this.gb_Visu.Name = "gb_Visu";
            this.gb_Visu.TabStop = false;
            // 
            // m_cbCreatePageVisu
            // 
            resources.ApplyResources(this.m_cbCreatePageVisu, "m_cbCreatePageVisu");
            this.m_cbCreatePageVisu.Name = "m_cbCreatePageVisu";
            this.m_cbCreatePageVisu.UseVisualStyleBackColor = true;
            this.m_cbCreatePageVisu.CheckedChanged += new System.EventHandler(this.m_cbCreatePageVisu_CheckedChanged);
            // 
            // gb_SortedModuleAlarms
            // 
            this.gb_SortedModuleAlarms.Controls.Add(this.m_cbCreateSortedModuleAlarms);
            resources.ApplyResources(this.gb_SortedModuleAlarms, "gb_SortedModuleAlarms");
            this.gb_SortedModuleAlarms.Name = "gb_SortedModuleAlarms";
            this.gb_SortedModuleAlarms.TabStop = false;
            // 
            // m_cbCreateSortedModuleAlarms
            // 
            resources.ApplyResources(this.m_cbCreateSortedModuleAlarms, "m_cbCreateSortedModuleAlarms");
            this.m_cbCreateSortedModuleAlarms.Name = "m_cbCreateSortedModuleAlarms";
            this.m_cbCreateSortedModuleAlarms.UseVisualStyleBackColor = true;
            // 
            // AlarmGeneratorSettingsEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.gb_SortedModuleAlarms);
            this.Controls.Add(this.gb_Visu);
            this.Controls.Add(this.m_gpAlarmStorage);
            this.Name = "AlarmGeneratorSettingsEditor";
            resources.ApplyResources(this, "$this");
            this.m_gbToplevelTab.ResumeLayout(false);
            this.m_gbToplevelTab.PerformLayout();
            this.m_gbTemplate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_gpAlarmStorage.ResumeLayout(false);
            this.gb_Visu.ResumeLayout(false);
            this.gb_Visu.PerformLayout();
            this.gb_SortedModuleAlarms.ResumeLayout(false);
            this.gb_SortedModuleAlarms.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
		#endregion

		#region Standard Class constructors and destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmGeneratorSettingsEditor"/> class.
		/// </summary>
		/// 
		public AlarmGeneratorSettingsEditor()
		{
			InitializeComponent();
			// Both lists must be filled before Initialize runs, because FillControls can only
			// select entries that are already in the lists and falls back to the default entries
			// otherwise.
			FindAvailableVisuTemplates();
			FindAvailableAlarmSotrageTemplates();
		}

		/// <summary>
		/// Finds all available vissu templates
		/// </summary>
		private void FindAvailableVisuTemplates()
		{
			int primaryProject = GH.PrimaryProject;

			m_cbTemplate.Items.Clear();
			// The default path is always the first entry, so FillControls has a fallback even when
			// no templates are found.
			m_cbTemplate.Items.Add(VisuCreator.STR_VISUTABLEPATH_DEFAULT);

			foreach (IMetaObjectStub templateMetaObject in VH.FindAlarmVisuTemplates(primaryProject, Guid.Empty))
			{
				string qualifiedVisuName = VH.GetQualifiedVisuName(primaryProject, Guid.Empty, templateMetaObject);

				// A template reachable more than once is listed only once.
				if (!m_cbTemplate.Items.Contains(qualifiedVisuName))
				{
					m_cbTemplate.Items.Add(qualifiedVisuName);
				}
			}
		}

		/// <summary>
		/// Finds all available alarm storage templates
		/// </summary>
		private void FindAvailableAlarmSotrageTemplates()
		{
			ILibManObject libMan = Generator.GetLibMan(GH.PrimaryProject, Guid.Empty);

			// The primary project is searched first, followed by every library that resolves to a
			// project.
			List<IProject> listProject = new List<IProject>(Fun.Tuple(APEnvironment.Engine.Projects.PrimaryProject));

			foreach (ILibManItem libraryItem in libMan.GetAllLibraries(true))
			{
				IProject project = ((IPreCompileUtilities3)ACH.PCU).GetProjectFromLibManItem(libraryItem);

				// Libraries without a resolvable project are skipped.
				if (project != null)
				{
					listProject.Add(project);
				}
			}

			m_cbAlarmStorage.BeginUpdate();
			m_cbAlarmStorage.Items.Clear();

			foreach (IProject project in listProject)
			{
				foreach (IDatabaseFileAlarmStorageTemplateObject databaseFileAlarmStorageTemplate in GH.FindAllRootsOfType<IDatabaseFileAlarmStorageTemplateObject>(project.Handle))
				{
					//Path without namespace:
					DPath dataBaseAlarmStorageTemplateQualifiedName = new DPath(databaseFileAlarmStorageTemplate.MetaObject.Name);

					//Add namespace to Path:
					Stack<ILibManItem> libManItemPath = new Stack<ILibManItem>();

					// The namespaces of the library path are put in front of the name one by one,
					// so the library enumerated last ends up outermost.
					if (ACH.PCU.GetItemPathFromProjectRec(libManItemPath, APEnvironment.Engine.Projects.PrimaryProject, Guid.Empty, project))
					{
						foreach (ILibManItem libraryItem in libManItemPath)
						{
                            dataBaseAlarmStorageTemplateQualifiedName = libraryItem.Namespace + dataBaseAlarmStorageTemplateQualifiedName;
                        }
					}

					// The same qualified name from several projects is listed once.
					if (!m_cbAlarmStorage.Items.Contains(dataBaseAlarmStorageTemplateQualifiedName.ToString()))
					{
						m_cbAlarmStorage.Items.Add(dataBaseAlarmStorageTemplateQualifiedName.ToString());
					}
				}
			}

			// The no-storage entry always comes after all templates; SaveControls turns it back
			// into null.
			m_cbAlarmStorage.Items.Add(Strings.CB_Item_NoStorage);

			m_cbAlarmStorage.EndUpdate();
		}
		#endregion

		#region IGeneratorSettingsEditor Members

		/// <summary>
		/// Control to display, usually <code>this</code>
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Raised when the validity of the user input changes
		/// </summary>
		public event EventHandler<EventArgsT<bool>> OnValidityChanged;

		/// <summary>
		/// Checks if the user input is valid.
		/// </summary>
		/// <returns>true if the input is valid, false otherwise</returns>
		public bool CheckIfValid()
		{
			// Only an empty tab name is rejected, and only while the top-level tab box is checked;
			// whitespace passes, and the check applies even while page visu creation is off.
			if (m_cbToplevelTab.Checked && String.Equals(String.Empty, m_tbToplevelTabName.Text))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Initialises the editor with the given settings
		/// </summary>
		/// <param name="settings">the settings to use</param>
		public void Initialize(IGeneratorSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("AlarmGeneratorSettingsEditor: settings are null");

			m_settings = settings as AlarmGeneratorSettings;
			if (m_settings == null)
				throw new ArgumentException("AlarmGeneratorSettingsEditor: invalid settings");

			FillControls(m_settings);
			// The change handlers update the error icon and raise OnValidityChanged; here it is
			// raised for the initial state.
			ValidityChanged(CheckIfValid());
		}

		/// <summary>
		/// Fills the controls with the values the settings have.
		/// </summary>
		/// <param name="algSettings"></param>
		private void FillControls(AlarmGeneratorSettings algSettings)
		{
			m_cbToplevelTab.Checked = algSettings.CreateToplevelTab;
			m_tbToplevelTabName.Text = algSettings.ToplevelTabName;

			if (m_cbTemplate.Items.Contains(m_settings.TemplatePath))
			{
				m_cbTemplate.SelectedItem = m_settings.TemplatePath;
			}
			else
			{
				m_cbTemplate.SelectedItem = VisuCreator.STR_VISUTABLEPATH_DEFAULT;
			}

			// A null path and a template that is no longer listed both select the no-storage
			// entry.
			if (m_settings.AlarmStorageTempPath != null && m_cbAlarmStorage.Items.Contains(m_settings.AlarmStorageTempPath))
			{
				m_cbAlarmStorage.SelectedItem = m_settings.AlarmStorageTempPath;
			}
			else
			{
				m_cbAlarmStorage.SelectedItem = Strings.CB_Item_NoStorage;
			}

			m_cbCreatePageVisu.Checked = algSettings.CreatePageVisu;

			// Enable state is set here as well as in the handler, because assigning Checked its
			// current value raises no CheckedChanged event, so the handler would not run.
			m_tbToplevelTabName.Enabled = algSettings.CreatePageVisu;
			m_cbTemplate.Enabled = algSettings.CreatePageVisu;
			m_cbToplevelTab.Enabled = algSettings.CreatePageVisu;

			m_cbCreateSortedModuleAlarms.Checked = algSettings.CreateSortedModuleAlarms;
		}


		/// <summary>
		/// Helper function to improve readability of the code.
		/// </summary>
		/// <param name="bValid">the new validity state</param>
		private void ValidityChanged(bool bValid)
		{
			// The event is null when nobody has subscribed.
			if (OnValidityChanged != null)
			{
				OnValidityChanged(this, new EventArgsT<bool>(bValid));
			}
		}

		/// <summary>
		/// Saves the settings from the editor, if valid. This method always returns a clone
		/// of the settings given to Initialize, even if the settings are still invalid!
		/// Make sure the input is valid using IsValid() first if this is not the desired behaviour!
		/// </summary>
		/// <returns>The edited settings</returns>
		public IGeneratorSettings Save()
		{
			// Before Initialize m_settings is null and this throws. Invalid input yields an
			// unchanged copy of the initial settings.
			AlarmGeneratorSettings settings = m_settings.Clone() as AlarmGeneratorSettings;

			if (CheckIfValid())
			{
				SaveControls(settings);
			}

			return settings;
		}

		/// <summary>
		/// Saves the values from the controls into the settings.
		/// </summary>
		/// <param name="algSettings">the settings to write to</param>
		private void SaveControls(AlarmGeneratorSettings algSettings)
		{
			algSettings.CreateToplevelTab = m_cbToplevelTab.Checked;
			algSettings.ToplevelTabName = m_tbToplevelTabName.Text;
			// With DropDownList style the text is always the selected entry.
			algSettings.TemplatePath = m_cbTemplate.Text;

			// The no-storage entry is stored as null, matching how FillControls reads it back.
			algSettings.AlarmStorageTempPath = m_cbAlarmStorage.Text != Strings.CB_Item_NoStorage ? m_cbAlarmStorage.Text
				: null;

			algSettings.CreatePageVisu = m_cbCreatePageVisu.Checked;

			algSettings.CreateSortedModuleAlarms = m_cbCreateSortedModuleAlarms.Checked;
		}
		#endregion

		#region Event handler

		/// <summary>
		/// Handles clicks on the checkbox which shows if the user wants
		/// to create a toplevel tab or not.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_cbToplevelTab_CheckedChanged(object sender, EventArgs e)
		{
			SetErrors();
		}

		/// <summary>
		/// Handles changing text in the textbox which defines the qualified name of
		/// the toplevel page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_tbToplevelTabName_TextChanged(object sender, EventArgs e)
		{
			SetErrors();
		}

		/// <summary>
		/// Sets the correct warnings to the controls.
		/// </summary>
		private void SetErrors()
		{
			bool bValid = CheckIfValid();
			if (!bValid)
			{
				// Negative padding equal to the icon width draws the icon over the right edge of
				// the text box instead of beside it.
				m_errorProvider.SetIconPadding(m_tbToplevelTabName, -m_errorProvider.Icon.Width);
				m_errorProvider.SetError(m_tbToplevelTabName, Strings.Err_ToplevelTabEmpty);
			}
			else
			{
				// An empty message clears the icon.
				m_errorProvider.SetError(m_tbToplevelTabName, String.Empty);
			}

			ValidityChanged(bValid);
		}

		/// <summary>
		/// Handles changing Checkstate of cb_Create visu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_cbCreatePageVisu_CheckedChanged(object sender, EventArgs e)
		{
			//checkbox
			CheckBox cb = sender as CheckBox;

			// This handler is only attached to m_cbCreatePageVisu; the cast guards against other
			// senders.
			if (cb != null)
			{
				m_cbToplevelTab.Enabled = cb.Checked;
				m_tbToplevelTabName.Enabled = cb.Checked;
				m_cbTemplate.Enabled = cb.Checked;
			}
		}

		/// <summary>
		/// We need the disposing bool.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
