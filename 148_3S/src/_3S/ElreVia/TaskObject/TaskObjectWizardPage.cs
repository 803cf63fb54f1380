/*
 * Wizard page with a single name text box that reports problems through an ErrorProvider. Validate
 * asks the task configuration's checker, when it implements ITaskChecker6, whether the name is
 * acceptable. Every text change reruns Validate, and if the name passes, it shows the max-tasks
 * message whenever MaxTasksReached was set true. TaskConfigObject must be set before any
 * validation runs, because Validate dereferences it without a null check.
 */
namespace PELTELOR.ElreVia.TaskObject
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.OnlineHelp;

	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_obj_task_configuration.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.taskconfigeditor.editor.chm::/Task_Editor.htm")]
	public class TaskObjectWizardPage : System.Windows.Forms.UserControl, IValidateableControl
	{
		public TaskObjectWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}
		public Control NameControl
		{
			get
			{
				return _tbName;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}		

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskObjectWizardPage));
			this.label1 = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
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
			this._errorProvider.SetIconPadding(this._tbName, ((int)(resources.GetObject("_tbName.IconPadding"))));
			this._tbName.Name = "_tbName";
			this._tbName.TextChanged += new System.EventHandler(this.OnTextBoxNameTextChanged);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// TaskObjectWizardPage
			// 
			this.Controls.Add(this._tbName);
			this.Controls.Add(this.label1);
			resources.ApplyResources(this, "$this");
			this.Name = "TaskObjectWizardPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private IContainer components;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;

		private bool _bMaxTasksReached = false;
		private ITaskConfigObject _tco = null;
		#region public members
		public ITaskConfigObject TaskConfigObject
		{
			set
			{
				_tco = value;
			}
		}
		/// <summary>
		/// Shows or clears the max-tasks message at once. The flag is kept so that later text
		/// changes show the message again.
		/// </summary>
		public bool MaxTasksReached
		{
			set
			{
				_bMaxTasksReached = value;
				if(_bMaxTasksReached)
				{
					string msg = APEnvironment.Engine.ResourceManager.GetString(
						typeof(PELTELOR.ElreVia.TaskObject.Resources), "ErrMaxTasksReached");
					_errorProvider.SetError(_tbName, msg);
				}
				else
				{
					_errorProvider.SetError(_tbName, null);
				}
			}
		}
		#endregion

		#region IValidateableControl
		/// <summary>
		/// Passes when there is no ITaskChecker6 or the name is accepted. In that case it clears
		/// the error icon, including any max-tasks message, which only OnTextBoxNameTextChanged
		/// puts back.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			// check name 
			ITaskChecker6 checker = _tco.Checker as ITaskChecker6;
			if (null != checker)
			{
				if (!checker.CheckTaskName(NameControl.Text, ref stMessage))
				{
					failedControl = NameControl;
					_errorProvider.SetError(_tbName, stMessage);
					return false;
				}
			}
			_errorProvider.SetError(_tbName, null);
			return true;
		}
		#endregion

		private void OnTextBoxNameTextChanged(object sender, System.EventArgs e)
		{
			string stMessage = string.Empty;
			Control failedControl = null;
			// stMessage stays empty unless the checker fills it in.
			if (!Validate(ref stMessage, ref failedControl))
			{
				_errorProvider.SetError(_tbName, stMessage);
			}
			else
			{
				if(_bMaxTasksReached)
				{
					string msg = APEnvironment.Engine.ResourceManager.GetString(
						typeof(PELTELOR.ElreVia.TaskObject.Resources), "ErrMaxTasksReached");
					_errorProvider.SetError(_tbName, msg);
				}
				else
				{
					_errorProvider.SetError(_tbName, null);
				}
			}
		}
	}
}
