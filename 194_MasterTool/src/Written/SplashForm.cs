// Missing file of this part (not shipped), written for this build from its caller (CommonSplashFactory): the splash
// window laid out by SplashOptions.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MasterTool
{
    public class SplashForm : Form, ISplash
    {
        readonly Label _currentJob = new Label { AutoSize = true, BackColor = Color.Transparent };
        readonly Label _model = new Label { AutoSize = true, BackColor = Color.Transparent };
        readonly Label _version = new Label { AutoSize = true, BackColor = Color.Transparent };
        readonly Label _licenseInfo = new Label { AutoSize = true, BackColor = Color.Transparent };
        readonly ProgressBar _progress = new ProgressBar { Width = 500, Height = 8 };

        public SplashForm(SplashOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Text = options.FormTextName;
            Icon = options.FormIcon;
            if (options.BackgroundImage != null)
            {
                BackgroundImage = options.BackgroundImage;
                BackgroundImageLayout = options.StretchBackgroundImage ? ImageLayout.Stretch : ImageLayout.None;
                ClientSize = options.BackgroundImage.Size;
            }
            Place(_currentJob, options.CurrentJobLocation, options.CurrentJobForeColor);
            Place(_model, options.ModelLocation, options.ModelForeColor);
            Place(_version, options.VersionLocation, options.VersionForeColor);
            Place(_licenseInfo, options.LicenseInfoLocation, options.LicenseInfoForeColor);
            _progress.Location = options.ProgressBarLocation;
            _progress.ForeColor = options.ProgressBarColor;
            Controls.Add(_progress);
            _model.Text = options.FormTextName;
            _version.Text = Application.ProductVersion;
        }

        /// <summary>The job shown on the splash.</summary>
        public string CurrentJob => _currentJob.Text;

        void Place(Label label, Point location, Color color)
        {
            label.Location = location;
            label.ForeColor = color;
            Controls.Add(label);
        }

        public void ShowSplash()
        {
            Show();
            Update();
        }

        public void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetStatusInfo(currentJob, completedJobs, totalJobs)));
                return;
            }
            _currentJob.Text = currentJob;
            _progress.Maximum = Math.Max(1, totalJobs);
            _progress.Value = Math.Max(0, Math.Min(_progress.Maximum, completedJobs));
        }

        public void CloseSplash()
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                Invoke(new MethodInvoker(Close));
            else
                Close();
        }
    }
}
