// Stand-in of the host (IDE core) type IECTimeInput of the task editor: a plain replacement so the parts run; not the real host.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
    /// <summary>
    /// The input of a task's interval in the task configuration: a text box for an IEC time (e.g. "T#10ms"). When the
    /// text box is validated, its text is split into the value and the unit ("10", "ms"); a text that is no such time
    /// is refused (the validation is cancelled) and leaves the last value.
    /// </summary>
    public class IECTimeInput : UserControl
    {
        static readonly Regex s_time = new Regex(@"^\s*(?:T(?:IME)?#)?(\d+)\s*(ms|us|µs|s)\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        readonly TextBox _tbTime;
        IView _editor;
        string _stTime;
        string _stUnit;

        public IECTimeInput()
        {
            _tbTime = new TextBox { Dock = DockStyle.Fill };
            _tbTime.Validating += OnTimeValidating;
            Controls.Add(_tbTime);
        }

        /// <summary>The input of the task configuration that the view (the task's editor) shows.</summary>
        public IECTimeInput(IView editor) : this()
        {
            _editor = editor;
        }

        /// <summary>The interval as an IEC time ("T#" value unit); setting it shows it in the text box.</summary>
        public string Interval
        {
            get { return _stTime == null ? null : "T#" + _stTime + _stUnit; }
            set
            {
                _tbTime.Text = value ?? string.Empty;
                Match match = s_time.Match(_tbTime.Text);
                _stTime = match.Success ? match.Groups[1].Value : null;
                _stUnit = match.Success ? match.Groups[2].Value.ToLowerInvariant() : null;
            }
        }

        void OnTimeValidating(object sender, CancelEventArgs e)
        {
            Match match = s_time.Match(_tbTime.Text);
            if (!match.Success)
            {
                e.Cancel = true;
                return;
            }
            _stTime = long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            _stUnit = match.Groups[2].Value.ToLowerInvariant();
        }
    }
}
