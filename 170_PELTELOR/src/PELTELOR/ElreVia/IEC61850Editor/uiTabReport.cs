/*
 * Wraps the report control uiReport as a device editor page, with "Report" as both its name and
 * identifier, and no icon. Its IsHidden flag starts true. Each assignment of false raises
 * IsHiddenEvent, which lets subscribers act when the page becomes visible. No online-mode members
 * are defined here.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_editor_report.htm")]
    public class uiTabReport : UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
    {
        public delegate void IsHiddenEventHandler(object sender);
        /// <summary>
        /// Raised only from the IsHidden setter, once per assignment of false.
        /// </summary>
        public event IsHiddenEventHandler IsHiddenEvent;

        /// <summary>
        /// Default true: the page is hidden until the host sets IsHidden to false.
        /// </summary>
        Boolean _bIsHidden = true;

        /// <summary>
        /// Remains null because InitializeComponent never creates it, so Dispose goes straight to
        /// the base call.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public IEC60870_Stack.Forms.uiTabReport uiReport;

        public uiTabReport()
        {
            InitializeComponent();
        }

        #region IEditorPage implementation
        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return "Report"; }
        }

        public string PageIdentifier
        {
            get { return "Report"; }
        }
        #endregion

        #region IVisibleEditor implementation
        public bool IsHidden
        {
            get
            {

                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden)
                {
                    // Guards against raising the event with no subscribers attached.
                    if (IsHiddenEvent != null)
                    {
                        IsHiddenEvent(this);
                    }
                }
            }

        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiTabReport));
            this.uiReport = new IEC60870_Stack.Forms.uiTabReport();
            this.SuspendLayout();
            // 
            // uiReport
            // 
            resources.ApplyResources(this.uiReport, "uiReport");
            this.uiReport.Name = "uiReport";
            // 
            // uiTabReport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiReport);
            this.Name = "uiTabReport";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
