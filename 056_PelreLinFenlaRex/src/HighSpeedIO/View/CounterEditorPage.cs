/*
 * Wraps a WPF counter view in a Windows Forms editor page. The constructor asks ViewCreator for
 * the view keyed by PageIdentifier and puts it in a CustomizedElementHost. Reload and
 * SetOnlineStatus forward to the view when it implements IDiaView. OnLoad reapplies both, so a
 * status set before the page was shown still reaches the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    public class CounterEditorPage : AssociatedHelpEditorPage, ICustomizedEditorPage
    {
        private System.Windows.Controls.UserControl _counterView;
        /// <summary>
        /// Keeps the last SetOnlineStatus value so OnLoad can pass it to the view.
        /// </summary>
        private bool _isOnline = false;
        private System.ComponentModel.IContainer components;
        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;

        public CounterEditorPage(IHighSpeedIOConfig highSpeedIOConfig) : base(highSpeedIOConfig)
        {
            this.InitializeComponent();
            var viewCreator = new ViewCreator(highSpeedIOConfig);
            this._counterView = viewCreator.Create(this.PageIdentifier);
            this.elementHost.Child = this._counterView;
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
            get { return this._isOnline; }
            set { this._isOnline = value; }
        }

        /// <summary>
        /// Returns a new list that holds only this page on every get.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>() { this }; }
        }

        /// <summary>
        /// Passed to ViewCreator.Create to choose the view, so changing it changes which view is
        /// built.
        /// </summary>
        public override string PageIdentifier
        {
            get { return "CounterEditor"; }
        }

        public string PageName
        {
            get { return Resources.COUNTER_PARAMETER_PAGE_NAME; }
        }

        internal void Reload()
        {
            (this._counterView as IDiaView)?.Reload();
        }

        internal void SetOnlineStatus(bool online)
        {
            (this._counterView as IDiaView)?.SetOnlineStatus(online);
            this.IsOnline = online;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var diaView = this._counterView as IDiaView;
            diaView?.Reload();
            diaView?.SetOnlineStatus(this.IsOnline);
        }

        /// <summary>
        /// The IsDisposed guard makes a second call do nothing. The host is disposed and detached
        /// before the hosted view, which is disposed through IDisposable, so the created view must
        /// implement that interface.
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
                if (this.components != null)
                {
                    components.Dispose();
                }
                if (this._counterView != null)
                {
                    ((IDisposable)this._counterView).Dispose();
                    this._counterView = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and adds the host here, so the constructor can set its Child right after this
        /// call.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.SuspendLayout();
            //
            // CounterEditorPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = ImeMode.Disable;
        }
    }
}
