/*
 * Option page that lists the configured download servers in an editable tree table bound to a
 * DownloadUrlsModel. It shows the standard server line only when one is configured, lets the
 * Delete key remove the selected rows, and keeps the column width matched to the view on load and
 * on resize.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
    public partial class DeviceDownloadOptionControl : UserControl
    {
        private DownloadUrlsModel _model;

        public DeviceDownloadOptionControl()
        {
            InitializeComponent();

            _model = new DownloadUrlsModel();
            _urlsView.Model = _model;

            string stDownloadServer = OptionsHelper.DeviceDownloadDefaultServer;
            if (!String.IsNullOrWhiteSpace(stDownloadServer))
            {
                _standardDownloadServerTextBox.Text = String.Format(Strings.DeviceDownloadStandardDownloadServerInfo, stDownloadServer);
                _standardDownloadServerTextBox.Show();
            }
            else
            {
                // With no standard server, the view grows by the hidden text box's height so that
                // the freed space is used.
                _urlsView.Height += _standardDownloadServerTextBox.Height;
                _standardDownloadServerTextBox.Hide();
            }
        }

        /// <summary>
        /// Writes the model's URLs back to the options. The ref parameters are left unchanged, and
        /// the result is always true.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            _model.SaveUrls();
          
            return true;
        }

        private void OnServersTreeTableViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DownloadUrlNode[] nodes = new DownloadUrlNode[_urlsView.SelectedNodes.Count];
                for (int i = 0; i < nodes.Length; i++)
                {
                    nodes[i] = (DownloadUrlNode)_urlsView.GetModelNode(_urlsView.SelectedNodes[i]);
                }
                ((DownloadUrlsModel)_urlsView.Model).RemoveUrls(nodes);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AdjustColumnWidth();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            AdjustColumnWidth();
        }

        private void AdjustColumnWidth()
        {
            for (int i = 0; i < _urlsView.Columns.Count; i++)
            {
                // Splits the view width, minus 5 pixels, evenly across the columns. For example, a
                // 305-pixel view with one column gets a 300-pixel column.
                _urlsView.Columns[i].Width = (_urlsView.Width - 5) / _urlsView.Columns.Count;
            }
        }
    }
}
