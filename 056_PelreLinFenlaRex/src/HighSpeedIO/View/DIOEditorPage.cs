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
    public class DIOEditorPage : AssociatedHelpEditorPage, IEditorPageAppearance3, ICustomizedEditorPage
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
        private System.Windows.Controls.UserControl _dioConfigView;

        /// <summary>
        /// Creates new instance of the class <see cref="DIOEditorPage" />.
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        public DIOEditorPage(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO) : base(highSpeedIOConfig)
        {
            // The element host must exist before the WPF view is placed in it.
            InitializeComponent();

            DioViewCreator viewCreator = new DioViewCreator(highSpeedIOConfig, digitalIO);
            // The page identifier selects which view the creator builds.
            _dioConfigView = viewCreator.Create(this.PageIdentifier);
            elementHost.Child = _dioConfigView;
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
        public bool IsOnline { get; set; }

        ///<inheritdoc cref="IEditorPageAppearance3.OnlineModeExcludeList"/>
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                // A new empty list is returned each time, so no control is excluded from online
                // mode.
                List<System.Windows.Forms.Control> outExcludeList = new List<System.Windows.Forms.Control>();
                return outExcludeList;

            }
        }

        ///<inheritdoc cref="IEditorPage.PageIdentifier"/>
        public override string PageIdentifier
        {
            get { return "DIO_Editor"; }
        }

        ///<inheritdoc cref="IEditorPage.PageName"/>
        public string PageName
        {
            get { return Resources.DIO_PARAMETER_PAGE_NAME; }
        }

        /// <summary>
        /// Reload all parameters.
        /// </summary>
        internal void Reload()
        {
            (_dioConfigView as IDiaView)?.Reload();
        }

        /// <summary>
        /// Sets the parameters online modified.
        /// </summary>
        /// <param name="online">true if modified online, otherwise false.</param>
        internal void SetOnlineStatus(bool online)
        {
            (_dioConfigView as IDiaView)?.SetOnlineStatus(online);
        }
        /// <summary>
        /// Refresh all parameters.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            // The view is reloaded every time the page is loaded, so it reflects changes made
            // while hidden.
            base.OnLoad(e);

            (_dioConfigView as IDiaView)?.Reload();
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

                if(_dioConfigView!=null)
                { 
                    (_dioConfigView as IDisposable).Dispose();
                    _dioConfigView = null;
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
            // DIOEditorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.PerformLayout();
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }
    }
}
