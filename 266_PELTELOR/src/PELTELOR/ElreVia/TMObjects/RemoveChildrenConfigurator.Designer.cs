using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

using TestManagerAPI = PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMObjects
{
	class RemoveChildrenConfigurator : ConfigurationPageBase
	{
		TestManagerAPI.Controls.ISelectObjectControl _selectObjectControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public RemoveChildrenConfigurator()
		{
			Initialize();
		}

		public RemoveChildrenConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
			: base(action)
		{
			Initialize();
			
			// create control
			_selectObjectControl = ComponentManager.Singleton.CreateInstance<TestManagerAPI.Controls.ISelectObjectControl>(Guids.SelectObjectControl);
			_selectObjectControl.Control.Dock = DockStyle.Top;
            Controls.Add(_selectObjectControl.Control);
   
        }
		void Initialize()
		{
			// initialize component
			InitializeComponent();
			
		}

		public override Control Control
		{ 
			get
			{
				return this;
			}
		}

		public override void Reload()
		{
			_selectObjectControl.ObjectPath=this.ParentObjectPath;
		}


		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// save new settings (errors are not possible)
			ParentObjectPath=_selectObjectControl.ObjectPath;

			stMessage=null;
			failedControl=null;
			return true;
		}

		#region "Configuration"

		internal string ParentObjectPath
		{
			get 
			{
				return ((TestManagerAPI.Storage.ITestActionConfigItem) this.GetConfigEntry("ObjectParent")).Value;
			}
			set
			{
				((TestManagerAPI.Storage.ITestActionConfigItem) this.GetConfigEntry("ObjectParent")).Value=value;
			}
		}

		#endregion


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // RemoveChildrenConfigurator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RemoveChildrenConfigurator";
            this.Size = new System.Drawing.Size(257, 60);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
