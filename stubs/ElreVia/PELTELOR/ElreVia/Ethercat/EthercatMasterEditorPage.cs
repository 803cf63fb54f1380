// Stand-in of the host (IDE core) type EthercatMasterEditorPage of the EtherCAT plug-in: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// The page of an EtherCAT master in its device editor. After an application was downloaded it shows that the
    /// master's configuration on the controller is that of the download (it listens to the online manager from the
    /// moment it is made).
    /// </summary>
    public class EthercatMasterEditorPage : UserControl
    {
        readonly Label _lblState = new Label { Dock = DockStyle.Top, AutoSize = true };

        public EthercatMasterEditorPage()
        {
            Controls.Add(_lblState);
            var onlineManager = SystemInstances.OnlineMgr as IOnlineManager8;
            if (onlineManager != null)
                onlineManager.AfterApplicationDownload2 += OnOperatingChange;
        }

        /// <summary>The state line of the page.</summary>
        public string StateText
        {
            get { return _lblState.Text; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }

        void OnOperatingChange(object sender, OnlineEventArgs e)
        {
            _lblState.Text = "The configuration of the application " + e.GuidObject.ToString("B") + " was downloaded.";
        }
    }
}
