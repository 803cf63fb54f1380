/*
 * Hosts the parameter table in a user control. Initialize decides whether values may be edited and
 * hands a new ParameterTreeTableModel to the tree-table view; it must run before the CSV methods,
 * which use that model. The control follows login and logout of the application above the edited
 * object and passes the online state to the model, which locks the value column while logged in.
 * SaveToCSV and LoadFromCSV move the value column to and from a file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject; // ILibManItem3 (this build: the stand-in host declares the library manager interfaces there)
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Modules;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	public class ParameterView : UserControl
	{
		private int _iProjectHandel;
		/// <summary>
		/// Parent object of the edited object, used as the application id for the online check and
		/// for login events. It is Guid.Empty when the owner's object cannot be found.
		/// </summary>
		private Guid _gdApplication;
		private ParameterTreeTableModel _tableModel;
		private IContainer components;
		private TreeTableView _signatureView;
		private Label _captionLabel;

		public ParameterView()
		{
		     InitializeComponent();
		}

		internal void Initialize(ISignature signature, ILibManItem3 libmanitem, ILibManEditor owner, bool bTopLevelItem)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			_captionLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterList");

			// Editing needs a top-level item, a primary project whose path does not end in
			// .library, and an edited object that has a parent. bApplyRight stays false when the
			// owner's object cannot be found, so that case alone does not block editing.
			bool bLibProject = APEnvironment.Engine.Projects.PrimaryProject != null && string.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);
            bool bApplyRight = false;

            this._gdApplication = Guid.Empty;

            if (owner != null && owner.Editor != null && APEnvironment.ObjectMgr.ExistsObject(owner.Editor.ProjectHandle, owner.Editor.ObjectGuid))
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(owner.Editor.ProjectHandle, owner.Editor.ObjectGuid);
                this._iProjectHandel = owner.Editor.ProjectHandle;
                this._gdApplication = metaObj.ParentObjectGuid;

                bApplyRight = metaObj.ParentObjectGuid == Guid.Empty;
            }

            this._tableModel = new ParameterTreeTableModel(signature, libmanitem, owner, bTopLevelItem && !bLibProject && !bApplyRight);
			_signatureView.Model = this._tableModel;
		}

        public bool IsOnline()
        {
            if (!APEnvironment.ObjectMgr.ExistsProject(this._iProjectHandel))
                return false;

            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(this._gdApplication);

            return onlineApp != null && onlineApp.IsLoggedIn;
        }

		public bool IsEditable()
		{
			return this._tableModel != null && this._tableModel.IsEditable();
		}

		/// <summary>
		/// An existing file is deleted first and a directory path is rejected. The IOException
		/// covers a file that is still present after the delete.
		/// </summary>
		public void SaveToCSV(string path)
		{
			string[] lines = this._tableModel.ToCSV();
			if (AuthFile.Exists(path))
			{
				if ((AuthFile.GetAttributes(path) & FileAttributes.Directory) != 0)
					throw new ArgumentException("file name expected");

				AuthFile.Delete(path);
			}

			if (AuthFile.Exists(path))
				throw new IOException("file still exists: " + path);

			AuthFile.WriteAllLines(path, lines);
		}

		/// <summary>
		/// Returns the model's FromCSV result, so false means a line was malformed or unmatched, or
		/// not every row received a value.
		/// </summary>
		public bool LoadFromCSV(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentException("file name expected");

			bool isDir = (AuthFile.GetAttributes(path) & FileAttributes.Directory) != 0;
			if (!AuthFile.Exists(path) || isDir)
				throw new ArgumentException("file name expected");

			string[] lines = AuthFile.ReadAllLines(path);
			return this._tableModel.FromCSV(lines);
		}

		/// <summary>
		/// The online state is read once on load and then kept current by the login and logout
		/// events, which are detached again when the handle is destroyed.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			bool bOnline = this.IsOnline();
			this.SetOnline(bOnline);
			APEnvironment.OnlineUIMgr.AfterLogin += this.OnAfterLogin;
			APEnvironment.OnlineUIMgr.AfterLogout += this.OnAfterLogout;
		}
		protected override void OnHandleDestroyed(EventArgs e)
		{
			APEnvironment.OnlineUIMgr.AfterLogin -= this.OnAfterLogin;
			APEnvironment.OnlineUIMgr.AfterLogout -= this.OnAfterLogout;
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Events for other applications, or with an empty application id, are ignored.
		/// </summary>
		private void OnAfterLogin(object sender, OnlineUIServicesEventArgs e)
		{
			if (e != null
				&& Guid.Empty != e.OnlineApplicationGuid
				&& _gdApplication == e.OnlineApplicationGuid)
				this.SetOnline(true);
		}
		private void OnAfterLogout(object sender, OnlineUIServicesEventArgs e)
		{
			if (e != null
				&& Guid.Empty != e.OnlineApplicationGuid
				&& _gdApplication == e.OnlineApplicationGuid)
				this.SetOnline(false);
		}

		private void SetOnline(bool bOnline)
		{
			if (this._tableModel != null)
			{
				this._tableModel.IsOnline = bOnline;
			}
		}
		#region Component Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterView));
            this._signatureView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._captionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _signatureView
            // 
            resources.ApplyResources(this._signatureView, "_signatureView");
            this._signatureView.BackColor = System.Drawing.SystemColors.Window;
            this._signatureView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._signatureView.DoNotShrinkColumnsAutomatically = false;
            this._signatureView.ForceFocusOnClick = false;
            this._signatureView.GridLines = true;
            this._signatureView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._signatureView.HideSelection = false;
            this._signatureView.ImmediateEdit = false;
            this._signatureView.Indent = 20;
            this._signatureView.KeepColumnWidthsAdjusted = true;
            this._signatureView.Model = null;
            this._signatureView.MultiSelect = true;
            this._signatureView.Name = "_signatureView";
            this._signatureView.NoSearchStrings = false;
            this._signatureView.OpenEditOnDblClk = true;
            this._signatureView.ReadOnly = false;
            this._signatureView.Scrollable = true;
            this._signatureView.ShowLines = false;
            this._signatureView.ShowPlusMinus = false;
            this._signatureView.ShowRootLines = false;
            this._signatureView.ToggleOnDblClk = false;
            // 
            // _captionLabel
            // 
            resources.ApplyResources(this._captionLabel, "_captionLabel");
            this._captionLabel.Name = "_captionLabel";
            // 
            // ParameterView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._signatureView);
            this.Controls.Add(this._captionLabel);
            this.Name = "ParameterView";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
