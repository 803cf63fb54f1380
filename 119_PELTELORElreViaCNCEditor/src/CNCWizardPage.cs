/*
 * A wizard page for creating a CNC object, with a name box, a combo of program source types from
 * the factory, and a compile-mode combo. The compile-mode list is rebuilt from the selected source
 * type whenever the implementation or the POU-pool flag changes, and its first entry is then
 * selected. While the flag is set, FILE is filtered out of the offered modes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <sum>Page to create a new CNC object</sum>
	[AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_object.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/core_CNCeditor_editor_home.htm")]
	public class CNCWizardPage : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.ComboBox _cbImplementation;
		private System.Windows.Forms.Label _labelImplementation;
		private System.Windows.Forms.Label _labelCompileMode;
		private System.Windows.Forms.ComboBox _cbCompileMode;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <sum>ctor</sum>
		public CNCWizardPage()
		{
			InitializeComponent();
			ICNCProgramSourceType[] srcTypes = CNCObject.ProgramSourceFactory.ProgramSourceTypes;
			_cbImplementation.Items.AddRange(srcTypes);
			// The handler is attached before index 0 is selected so that the selection fills the
			// compile-mode list. The factory must return at least one type, or setting index 0
			// throws.
			_cbImplementation.SelectedIndexChanged += ImplementationChanged;
			_cbImplementation.SelectedIndex = 0;
			// With a single source type there is nothing to choose, so the combo is disabled.
			_cbImplementation.Enabled = srcTypes.Length > 1;
			m_bInPOUPool = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <sum>If program is in the POU pool, only POU mode is allowed.</sum> 
		public void SetInPOUPool(bool bInPOUPool)
		{
			m_bInPOUPool = bInPOUPool;
			// Re-runs the rebuild so the filter applies at once; any earlier compile-mode choice
			// is replaced by the first remaining mode.
			ImplementationChanged(this, EventArgs.Empty);
		}

		#region Accessors
		/// <sum>Control to accept object name.</sum> 
		public Control NameControl 
		{
			get { return _tbName; }
		}

		internal ICNCProgramSourceType SourceType
		{
			get 
			{
				ICNCProgramSourceType type = (ICNCProgramSourceType)_cbImplementation.SelectedItem;
				Trace.Assert(type != null);
				return type;
			}
		}
		internal CNCCompileMode CompileMode
		{
			get 
			{
				return ((CompileModeItem)_cbCompileMode.SelectedItem).Mode;
			}
		}

		private System.Collections.Generic.IEnumerable<CNCCompileMode> CompileModes
		{
			get
			{
				// All compile modes are allowed in non pool.
				// In pool, file must be excluded.
				return Fun.Filter<CNCCompileMode>(
					cm => { return !m_bInPOUPool || cm != CNCCompileMode.FILE;		// TSI-199 - CNC in POU pool
				}, SourceType.CompileModes);
			}
		}
		#endregion

		private void ImplementationChanged(object sender, System.EventArgs e)
		{
			System.Collections.Generic.IEnumerable<CNCCompileMode> enumerable = CompileModes;
			_cbCompileMode.BeginUpdate();
			_cbCompileMode.Items.Clear();
			foreach(CNCCompileMode  mode in enumerable) {
				_cbCompileMode.Items.Add(new CompileModeItem(mode));;
			}
			_cbCompileMode.EndUpdate();
			// At least one mode must survive the filter; on an empty list setting index 0 throws.
			_cbCompileMode.SelectedIndex = 0;
		}

		#region Windows Name generated code
		/// <summary>
		/// Required method for Designer support -
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCWizardPage));
			this.label1 = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
			this._cbImplementation = new System.Windows.Forms.ComboBox();
			this._labelImplementation = new System.Windows.Forms.Label();
			this._labelCompileMode = new System.Windows.Forms.Label();
			this._cbCompileMode = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			// 
			// _cbImplementation
			// 
			this._cbImplementation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbImplementation.FormattingEnabled = true;
			resources.ApplyResources(this._cbImplementation, "_cbImplementation");
			this._cbImplementation.Name = "_cbImplementation";
			// 
			// _labelImplementation
			// 
			resources.ApplyResources(this._labelImplementation, "_labelImplementation");
			this._labelImplementation.Name = "_labelImplementation";
			// 
			// _labelCompileMode
			// 
			resources.ApplyResources(this._labelCompileMode, "_labelCompileMode");
			this._labelCompileMode.Name = "_labelCompileMode";
			// 
			// _cbCompileMode
			// 
			this._cbCompileMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbCompileMode.FormattingEnabled = true;
			resources.ApplyResources(this._cbCompileMode, "_cbCompileMode");
			this._cbCompileMode.Name = "_cbCompileMode";
			// 
			// CNCWizardPage
			// 
			this.Controls.Add(this._labelCompileMode);
			this.Controls.Add(this._cbCompileMode);
			this.Controls.Add(this._labelImplementation);
			this.Controls.Add(this._cbImplementation);
			this.Controls.Add(this._tbName);
			this.Controls.Add(this.label1);
			this.Name = "CNCWizardPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Read by CompileModes each time the compile-mode list is rebuilt.
		/// </summary>
		bool m_bInPOUPool;
	}
}
