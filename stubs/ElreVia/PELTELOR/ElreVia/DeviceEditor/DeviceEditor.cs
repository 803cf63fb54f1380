// Stand-in of the host (IDE core) type DeviceEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// The generic editor of a device: its pages (controls) on a tab control. While the device is online its
    /// controls are disabled: a container with controls is gone through, any other control is disabled as a whole.
    /// While it is shown it follows the online state when the program is idle.
    /// </summary>
    public class DeviceEditor : UserControl
    {
        readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        bool _bOnline;
        bool _bShownOnline;

        public DeviceEditor()
        {
            Controls.Add(_tabs);
            Application.Idle += Application_Idle;
        }

        /// <summary>Adds a page of the device.</summary>
        public void AddPage(string stTitle, Control page)
        {
            var tab = new TabPage(stTitle);
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            _tabs.TabPages.Add(tab);
        }

        /// <summary>Whether the device is online (its controls are disabled at the next idle time).</summary>
        public bool Online
        {
            get { return _bOnline; }
            set { _bOnline = value; }
        }

        /// <summary>Brings the controls up to the online state now (the program does it when it is idle).</summary>
        public void UpdateOnlineState()
        {
            if (_bShownOnline == _bOnline)
                return;
            _bShownOnline = _bOnline;
            foreach (TabPage tab in _tabs.TabPages)
            {
                foreach (Control page in tab.Controls)
                    DoOnlineControls(page, _bOnline);
            }
        }

        void Application_Idle(object sender, EventArgs e)
        {
            if (!IsDisposed)
                UpdateOnlineState();
        }

        /// <summary>Disables (online) or enables the control; a container with controls is gone through instead.</summary>
        void DoOnlineControls(Control control, bool bOnline)
        {
            bool bGoThrough = control is ContainerControl && control.Controls.Count > 0;
            if (!bGoThrough)
                bGoThrough = control is Panel || control is GroupBox || control is TabControl || control is TabPage;
            if (!bGoThrough)
            {
                control.Enabled = !bOnline;
                return;
            }
            foreach (Control child in control.Controls)
                DoOnlineControls(child, bOnline);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.Idle -= Application_Idle;
            base.Dispose(disposing);
        }
    }
}
