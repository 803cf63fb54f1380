// Written for this build: the dialog of a condition duration (not shipped with part 272), from its caller DurationEditControl.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>Edits the time and cycle bounds of a condition duration; OK writes them into the cell data.</summary>
    internal class DurationConditionEditDialog : Form
    {
        private readonly DurationCellData _data;
        private readonly TextBox _tbMinTime = new TextBox();
        private readonly TextBox _tbMaxTime = new TextBox();
        private readonly NumericUpDown _nMinCount = new NumericUpDown { Maximum = long.MaxValue };
        private readonly NumericUpDown _nMaxCount = new NumericUpDown { Maximum = long.MaxValue };

        public DurationConditionEditDialog(TestTableEditor editor, DurationCellData data)
        {
            _data = data;
            Text = Strings.Duration;
            StartPosition = FormStartPosition.CenterParent;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = "Min time" }); table.Controls.Add(_tbMinTime);
            table.Controls.Add(new Label { Text = "Max time" }); table.Controls.Add(_tbMaxTime);
            table.Controls.Add(new Label { Text = "Min cycles" }); table.Controls.Add(_nMinCount);
            table.Controls.Add(new Label { Text = "Max cycles" }); table.Controls.Add(_nMaxCount);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok); table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            _tbMinTime.Text = data.MinTime ?? string.Empty;
            _tbMaxTime.Text = data.MaxTime ?? string.Empty;
            _nMinCount.Value = data.MinCount;
            _nMaxCount.Value = data.MaxCount;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (DialogResult == DialogResult.OK)
            {
                _data.MinTime = _tbMinTime.Text.Length > 0 ? _tbMinTime.Text : null;
                _data.MaxTime = _tbMaxTime.Text.Length > 0 ? _tbMaxTime.Text : null;
                _data.MinCount = (long)_nMinCount.Value;
                _data.MaxCount = (long)_nMaxCount.Value;
            }
        }
    }
}
