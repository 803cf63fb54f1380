using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    /// <summary>
    /// The parameter page of HighSpeedIO function.
    /// </summary>
    public class SSIEncoderEditorPage : AssociatedHelpEditorPage, ICustomizedEditorPage, IEditorPageAppearance3
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Control of the parameter page wrapping in the ElementHost.
        /// </summary>
        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;
        /// <summary>
        /// The control of the HighSpeedIO function.
        /// </summary>
        private System.Windows.Controls.UserControl _ssiEncoderView;

        /// <summary>
        /// Only written by IsOnline; nothing in this page reads it.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Creates new instance of the class <see cref="SSIEncoderEditorPage" />.
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        public SSIEncoderEditorPage(IHighSpeedIOConfig highSpeedIOConfig) : base(highSpeedIOConfig)
        {
            InitializeComponent();

            // The page identifier selects the SSI encoder view from the creator.
            var viewCreator = new ViewCreator(highSpeedIOConfig);
            _ssiEncoderView = viewCreator.Create(this.PageIdentifier);
            elementHost.Child = _ssiEncoderView;
        }

        ///<inheritdoc cref="IEditorPageAppearance.Control"/>
        public Control Control
        {
            get { return this; }
        }

        ///<inheritdoc cref="IEditorPageAppearance3.HasOnlineMode"/>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        ///<inheritdoc cref="IEditorPageAppearance.Icon"/>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        ///<inheritdoc cref="IEditorPageAppearance2.IsOnline"/>
        public bool IsOnline { set { _isOnline = value; } }

        ///<inheritdoc cref="IEditorPageAppearance3.OnlineModeExcludeList"/>
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                // The page itself is excluded from the framework's online mode, so the view
                // handles online state through SetOnlineStatus.
                return new List<System.Windows.Forms.Control>(){this};
            }
        }

        ///<inheritdoc cref="IEditorPage.PageIdentifier"/>
        public override string PageIdentifier
        {
            get { return "SSIEncoderEditor"; }
        }

        ///<inheritdoc cref="IEditorPage.PageName"/>
        public string PageName
        {
            get { return Resources.SSI_ENCODER_PAGE_NAME; }
        }

        /// <summary>
        /// Reload all parameters.
        /// </summary>
        internal void Reload()
        {
            (_ssiEncoderView as IDiaView)?.Reload();
        }

        /// <summary>
        /// Sets the parameters online modified.
        /// </summary>
        /// <param name="online">true if modified online, otherwise false.</param>
        internal void SetOnlineStatus(bool online)
        {
            (_ssiEncoderView as IDiaView)?.SetOnlineStatus(online);
        }
        /// <summary>
        /// Refresh all parameters.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            // The view is reloaded each time the page loads.
            base.OnLoad(e);

            (_ssiEncoderView as IDiaView)?.Reload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                if (this.elementHost != null)
                {
                    // The host is disposed before its WPF child; the child is disposed separately
                    // below.
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }

                if(_ssiEncoderView!=null)
                { 
                    (_ssiEncoderView as IDisposable).Dispose();
                    _ssiEncoderView = null;
                }
    
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.SuspendLayout();
            // 
            // SSIEncoderEditorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.PerformLayout();
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;

        }
    }
}
