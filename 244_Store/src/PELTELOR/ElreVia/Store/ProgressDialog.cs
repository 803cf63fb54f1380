/*
 * Shows a borderless progress window and records whether the user clicked its cancel link; callers
 * push progress values in and poll Canceled themselves.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Store
{
    [AssociatedOnlineHelpTopic("core_Store.chm::/_sto_overview.htm")]
    public partial class ProgressDialog : Form
	{		
		#region construction/destruction.
		
		public ProgressDialog()
		{
			InitializeComponent();
			// Pumping messages and refreshing here paints the dialog at once, before the caller
			// starts blocking work.
			Application.DoEvents();
			Refresh();
        }
        #endregion construction/destruction.
        public void UpdateProgress(int value, int maxValue)
        {
            // Maximum is set before Value so a ProgressBar range check does not reject the new
            // value.
            _progressBar.Maximum = maxValue;
            _progressBar.Minimum = 0;
            _progressBar.Value = value;
            Application.DoEvents();
        }

        private bool _canceled;
        public bool Canceled { get { return _canceled; } }

        private void _cacelLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _canceled = true;
        }
    }
}
