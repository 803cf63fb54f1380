// Written for this build: the Y axis appearance dialog of one or more trace variables.
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>Edits the Y axis settings of the selected variables together (the first is shown); OK is off while the values are invalid.</summary>
    public class VariableAppearanceDialog : Form
    {
        readonly AxisSettingsCtrl _axis = new AxisSettingsCtrl { IsTimeAxis = false, Dock = DockStyle.Fill };
        readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        public VariableAppearanceDialog(List<IAxisSettings2> axisSettings)
        {
            Text = Strings.EditAppearance;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(_ok);
            buttons.Controls.Add(_cancel);
            Controls.Add(_axis);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = _cancel;
            _axis.Init(axisSettings, false);
            _axis.ErrorSet += (s, e) => _ok.Enabled = false;
            _axis.ErrorCleared += (s, e) => _ok.Enabled = true;
        }

        public AxisSettingsCtrl AxisSettings
        {
            get { return _axis; }
        }
    }
}
