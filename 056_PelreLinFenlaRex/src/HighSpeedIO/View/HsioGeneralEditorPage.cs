/*
 * Wraps the general high-speed I/O WPF view in a Windows Forms editor page. HsioViewCreator builds
 * that view from the configuration, the connector context and the configuration's event messenger.
 * Reload and SetOnlineStatus forward to the view when it implements IDiaView. OnLoad only reloads,
 * so the online status reaches the view only through SetOnlineStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    public class HsioGeneralEditorPage : AssociatedHelpEditorPage, ICustomizedEditorPage
    {
        private System.Windows.Controls.UserControl _hsioGeneralView;
        private bool _isOnline;
        private System.ComponentModel.IContainer components;
        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;
        /// <summary>
        /// Internal, so only this assembly can build it; BuiltInIOEditor does so once, on its first
        /// Reload.
        /// </summary>
        internal HsioGeneralEditorPage(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext) : base(highSpeedIOConfig)
        {
            this.InitializeComponent();
            var viewCreator = new HsioViewCreator(highSpeedIOConfig, connectorContext, highSpeedIOConfig.EventMessenger);
            this._hsioGeneralView = viewCreator.Create(this.PageIdentifier);
            this.elementHost.Child = this._hsioGeneralView;
        }
        public Control Control
        {
            get { return this; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public bool IsOnline
        {
            set { this._isOnline = value; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>() { this }; }
        }

        /// <summary>
        /// Key passed to HsioViewCreator.Create to choose the general view, so it must match what
        /// that creator expects.
        /// </summary>
        public override string PageIdentifier
        {
            get { return "BuiltInIOGeneralEditor"; }
        }

        public string PageName
        {
            get { return Resources.HWIO_CONFIG_PAGE_NAME; }
        }

        internal void Reload()
        {
            (this._hsioGeneralView as IDiaView)?.Reload();
        }

        /// <summary>
        /// Unlike the counter page, this sends the status straight to the view without storing it,
        /// so OnLoad has nothing to replay.
        /// </summary>
        internal void SetOnlineStatus(bool online)
        {
            (this._hsioGeneralView as IDiaView)?.SetOnlineStatus(online);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            (this._hsioGeneralView as IDiaView)?.Reload();
        }

        /// <summary>
        /// The IsDisposed guard makes a second call do nothing. It releases the host, then the
        /// hosted view through IDisposable, then the components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed) return;
            if (disposing)
            {
                if (this.elementHost != null)
                {
                    this.elementHost.Dispose();
                    this.elementHost.Parent = null;
                    this.elementHost = null;
                }
                if (this._hsioGeneralView != null)
                {
                    ((IDisposable)this._hsioGeneralView).Dispose();
                    this._hsioGeneralView = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.SuspendLayout();
            //
            // HsioGeneralEditorPage
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
