// Written for this build: 170's "GOOSE Subscriber" page of the connector editor (the part ships the control on it,
// IEC60870_Stack.Forms.uiTabGooseSubscriber, and its other pages, not this page), made like its GOOSE publisher page.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_editor_goose_subscriber.htm")]
    public class uiTabGooseSubscriber : UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
    {
        public delegate void IsHiddenEventHandler(object sender);

        /// <summary>Raised when the page becomes visible (as the editor's other pages do).</summary>
        public event IsHiddenEventHandler IsHiddenEvent;

        bool _bIsHidden = true;

        public IEC60870_Stack.Forms.uiTabGooseSubscriber uiGooseSubscriber;

        public uiTabGooseSubscriber()
        {
            SuspendLayout();
            uiGooseSubscriber = new IEC60870_Stack.Forms.uiTabGooseSubscriber();
            uiGooseSubscriber.Name = "uiGooseSubscriber";
            uiGooseSubscriber.Dock = DockStyle.Fill;
            Controls.Add(uiGooseSubscriber);
            Name = "uiTabGooseSubscriber";
            ResumeLayout(false);
        }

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
            get { return "GOOSE Subscriber"; }
        }

        public string PageIdentifier
        {
            get { return "GOOSE Subscriber"; }
        }

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && IsHiddenEvent != null)
                    IsHiddenEvent(this);
            }
        }
    }
}
