/*
 * Wraps the dataset editor control uiDataset and a status line as one page of the device editor,
 * with "DataSet" as both its name and identifier, no icon and no online mode. The host drives
 * visibility through IsHidden. Each time false is assigned, IsHiddenEvent notifies subscribers.
 * For online mode, the page reports only the dataset tree view tvDSKonigTreeView as excluded.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_editor_dataset.htm")]
    public class uiTabDataset : UserControl, IEditorPage, IEditorPageAppearance3, IVisibleEditor
    {
        public delegate void IsHiddenEventHandler(object sender);
        /// <summary>
        /// Raised by the IsHidden setter on every assignment of false, including repeated ones;
        /// assigning true raises nothing.
        /// </summary>
        public event IsHiddenEventHandler IsHiddenEvent;

        /// <summary>
        /// Starts true, so the page counts as hidden until the host assigns false.
        /// </summary>
        Boolean _bIsHidden = true;

        /// <summary>
        /// Never assigned in this class, so it stays null and Dispose skips disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public IEC60870_Stack.Forms.uiTabDataset uiDataset;
        public uiStatusLine uiStatus;

        public uiTabDataset()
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
            get { return "DataSet"; }
        }

        public string PageIdentifier
        {
            get { return "DataSet"; }
        }
        #endregion

        #region Edit page appearance
        private bool _xOnline = false;
        public bool IsOnline
        {
            // Write-only: the value is only stored in _xOnline, and nothing else on the page
            // changes here.
            set { _xOnline = value; }
        }

        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                // A new list is built on every read, so changing the returned list does not affect
                // later reads; it holds just the dataset tree view.
                List<Control> _xOnlineExcludeList = new List<Control>();
                _xOnlineExcludeList.Add(this.uiDataset.tvDSKonigTreeView);
                return _xOnlineExcludeList;
            }
        }


        public bool HasOnlineMode
        {
            // Always false, whatever value IsOnline last received.
            get { return false; }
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
                    // The event field is null when no handler is attached, and this check avoids
                    // invoking null.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiTabDataset));
            this.uiDataset = new IEC60870_Stack.Forms.uiTabDataset();
            this.uiStatus = new uiStatusLine();
            this.SuspendLayout();
            // 
            // uiDataset
            // 
            resources.ApplyResources(this.uiDataset, "uiDataset");
            this.uiDataset.Name = "uiDataset";
            // 
            // uiStatus
            // 
            resources.ApplyResources(this.uiStatus, "uiStatus");
            this.uiStatus.Name = "uiStatus";
            // 
            // uiTabDataset
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiDataset);
            this.Controls.Add(this.uiStatus);
            this.Name = "uiTabDataset";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
