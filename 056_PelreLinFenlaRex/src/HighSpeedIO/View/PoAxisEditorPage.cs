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
    public class PoAxisEditorPage : AssociatedHelpEditorPage, ICustomizedEditorPage, IEditorPageAppearance3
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
        private System.Windows.Controls.UserControl _poAxisView;

        /// <summary>
        /// Keeps the last online state so a later load can reapply it to the view.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Creates new instance of the class <see cref="PoAxisEditorPage" />.
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        public PoAxisEditorPage(IHighSpeedIOConfig highSpeedIOConfig) : base(highSpeedIOConfig)
        {
            InitializeComponent();

            var viewCreator = new ViewCreator(highSpeedIOConfig);
            // The page identifier selects the pulse-output axis view from the creator.
            _poAxisView = viewCreator.Create(this.PageIdentifier);
            elementHost.Child = _poAxisView;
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
        public bool IsOnline
        { 
            get { return _isOnline; } 
            set { _isOnline = value; } 
        }

        ///<inheritdoc cref="IEditorPageAppearance3.OnlineModeExcludeList"/>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // The page itself is excluded from the framework's online mode; SetOnlineStatus
                // drives the view instead.
                return new List<Control>(){this};
            }           
        }

        ///<inheritdoc cref="IEditorPage.PageIdentifier"/>
        public override string PageIdentifier
        {
            get { return "PoAxisEditor"; }
        }

        ///<inheritdoc cref="IEditorPage.PageName"/>
        public string PageName
        {
            get { return Resources.POAXIS_PARAMETER_PAGE_NAME; }
        }

        /// <summary>
        /// Reload all parameters.
        /// </summary>
        internal void Reload()
        {
            (_poAxisView as IDiaView)?.Reload();
        }

        /// <summary>
        /// Sets the parameters online modified.
        /// </summary>
        /// <param name="online">true if modified online, otherwise false.</param>
        internal void SetOnlineStatus(bool online)
        {
            (_poAxisView as IDiaView)?.SetOnlineStatus(online);
            // Stored so OnLoad can reapply the state after the view reloads.
            IsOnline = online;

        }
        /// <summary>
        /// Refresh all parameters.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var diaView = _poAxisView as IDiaView;
            diaView?.Reload();
            if (diaView == null)
            {
                return;
            }
            // Reapplied after Reload, so a status set before the page loaded is not lost.
            diaView.SetOnlineStatus(this.IsOnline);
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

                if(_poAxisView!=null)
                { 
                    (_poAxisView as IDisposable).Dispose();
                    _poAxisView = null;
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
            // PoAxisEditorPage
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
