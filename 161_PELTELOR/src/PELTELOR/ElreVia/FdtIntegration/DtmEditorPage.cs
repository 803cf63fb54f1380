/*
 * Editor page that shows an FDT DTM user-interface function inside a host control. When a custom
 * tool strip provider is available, it also shows a tool strip panel with the page. The
 * constructor initializes the host control and places it so it fills the DTM panel. It then tries
 * to obtain a tool strip for the edited object and function. The tool strip is released again when
 * the window handle is destroyed.
 */
using System;
using System.Windows.Forms;

using Fdt.Dtm;
using Fdt.Dtm.Functions;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Options;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.FdtIntegration
{
	#region DtmEditorPage

	[SuppressMessage("AP.Patterns", "Pat002", Justification = "Content is from OEM, we have no idea what is hosted on this page.")]
	public class DtmEditorPage : UserControl, IEditorPage, IEditorPageAppearance2
	{
		private string _stName;
		private DtmHostControl _hostControl = new DtmHostControl();
		private IFdtCustomToolStrip _provider;

		private System.ComponentModel.IContainer components = null;
		private Panel _toolPanel;
		private Panel _dtmPanel;

		internal DtmEditorPage(DtmEditor dtmEditor, UiFunction function, string stName, bool bDelayedInit)
		{
			OEMFDTContainer.Runtime.IDTMProxy proxy = null;

			_stName = stName;
			_hostControl.Initialize(dtmEditor, function, bDelayedInit);

			this.InitializeComponent();

			_dtmPanel.Controls.Add(_hostControl);
			_hostControl.Dock = DockStyle.Fill;

			// The tool panel stays hidden at zero height unless a tool strip is actually obtained,
			// so by default the page shows only the DTM content.
			_toolPanel.Visible = false;
			_toolPanel.Height = 0;
			try
			{
				_provider = APEnvironment.TryCreateFdtCustomToolStrip();
				if(_provider != null)
				{
					proxy = FdtIntegration.Singleton.GetDtmProxy(dtmEditor.ConnectorEditorFrame.Editor.ProjectHandle, dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid);
					ToolStrip toolStrip = _provider.GetToolStrip(dtmEditor.ConnectorEditorFrame.Editor.ObjectGuid, function.FunctionId, FdtHelper.GetNameForFdtApplicationID(function.ApplicationId), proxy);
					if(toolStrip != null)
					{
						toolStrip.Dock = DockStyle.Fill;
						_toolPanel.Height = toolStrip.Height;
						_toolPanel.Controls.Add(toolStrip);
						_toolPanel.Visible = true;
					}
					else if (proxy != null)
					{
						try
						{
							proxy.Dispose();
						}
						catch { }
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// Release happens before base handling, and errors from the provider are ignored so
		/// teardown continues.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (_provider != null)
			{
				try
				{
					_provider.ReleaseToolStrip();
				}
				catch { }
			}
			base.OnHandleDestroyed(e);
		}

		internal DtmHostControl DtmHostControl
		{
			get { return _hostControl; }
		}

		#region IEditorPage Members

		public Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public string PageName
		{
			get { return _stName; }
		}

		public string PageIdentifier
		{
			// A fixed identifier shared by every instance of this page.
			get { return "DtmEditorPage"; }
		}

		#endregion

		public bool HasOnlineMode
		{
			get { return true; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtmEditorPage));
			this._toolPanel = new Panel();
			this._dtmPanel = new Panel();
			this.SuspendLayout();
			// 
			// _toolPanel
			// 
			this._toolPanel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._toolPanel, "_toolPanel");
			this._toolPanel.Name = "_toolPanel";
			// 
			// _dtmPanel
			// 
			this._dtmPanel.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this._dtmPanel, "_dtmPanel");
			this._dtmPanel.Name = "_dtmPanel";
			// 
			// DtmEditorPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this._dtmPanel);
			this.Controls.Add(this._toolPanel);
			this.Name = "DtmEditorPage";
			this.ResumeLayout(false);
		}
	}
	#endregion
}
