using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// view to display device diagnosis
    /// </summary>
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/device_diagnosis.htm")]
    public class DiagnosisView : UserControl, IView, IDiaView, ICloseViewOnClose
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="objectGuid"></param>
        public DiagnosisView(Guid objectGuid)
        {
            ObjectGuid = objectGuid;
            // The page and its view model must exist before InitializeComponent, which assigns
            // _diagnosisPage as the element host's Child; reversing the order would host null.
            _diagnosisPage = new DiagnosisPage();
            _diagnosisPage.DataContext = new DiagnosisPageViewModel(objectGuid, null, null);
            InitializeComponent();
        }

        /// <summary>
        /// interface IView, caption string
        /// </summary>
        public string Caption
        {
            get
            {
                return Resources.DIAGNOSIS_CAPTION;
            }
        }

        /// <summary>
        /// interface IView, control to display
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// interface IView, default docking position
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// interface IView, description of view
        /// </summary>
        public string Description
        {
            get
            {
                return Caption;
            }
        }

        /// <summary>
        /// interface IView, large icon
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // Both icons resolve to null, since SmallIcon returns null.
                return SmallIcon;
            }
        }

        /// <summary>
        /// interface IView, no panes
        /// </summary>
        public Control[] Panes
        {
            get
            {
                // A new empty array on each call, since this view has no panes.
                return new Control[0];
            }
        }

        /// <summary>
        /// interface IView, possible docking positions
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                // Bit flags: the view may dock in the document area or at the bottom, and opens in
                // the document area by default.
                return
                          DockingPosition.Document
                        | DockingPosition.Bottom;
            }
        }

        /// <summary>
        /// interface IView, small icon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Set once in the constructor; identifies the device the view was opened for and is also
        /// passed to the view model.
        /// </summary>
        internal Guid ObjectGuid { get; }

        /// <summary>
        /// interface IPaneView, no standard command available
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Every standard command is reported unavailable, matching the empty
            // ExecuteStandardCommand below.
            return false;
        }

        /// <summary>
        /// interface IPaneView, no standard command available
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        /// <filterpriority>2</filterpriority>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_elementHost != null)
                {
                    // The host is disposed and detached before the page it hosts; nulling each
                    // field makes a repeated Dispose skip these blocks.
                    _elementHost.Dispose();
                    _elementHost.Parent = null;
                    _elementHost = null;
                }
                if (_diagnosisPage != null)
                {
                    _diagnosisPage.Dispose();
                    _diagnosisPage = null;
                }
                // components stays null unless something assigns it, hence the null-conditional
                // call.
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region private member
        private System.ComponentModel.IContainer components;
        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost _elementHost;
        private DiagnosisPage _diagnosisPage;

        private void InitializeComponent()
        {
            this._elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            _elementHost.Child = _diagnosisPage;
            this._elementHost.Location = new System.Drawing.Point(3, 3);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(645, 555);
            this._elementHost.TabIndex = 0;
            // 
            // DiagnosisView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._elementHost);
            this.Name = "DiagnosisView";
            this.Size = new System.Drawing.Size(648, 558);
            this.ResumeLayout(false);
            this.AccessibleName = "DiagnosisView";
        }
        #endregion
    }
}
