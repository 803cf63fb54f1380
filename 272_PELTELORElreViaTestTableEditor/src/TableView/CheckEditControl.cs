// Written for this build: the in-cell editor of a check cell (not shipped with part 272), from its caller CheckTTVEditor.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>Edits a check: its kind (the symbols of CheckTypeHelper.AllTypes), its value, and the upper bound
    /// (range) or the precision (other checks).</summary>
    internal class CheckEditControl : UserControl
    {
        private readonly Control _parent;
        private readonly CheckCellData _data;
        private readonly ComboBoxWithHelper _cbType = new ComboBoxWithHelper { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 60 };
        private readonly TextBox _tbValue = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _tbSecond = new TextBox { Dock = DockStyle.Right, Width = 60 };

        public CheckEditControl(Control parent, CheckCellData data)
        {
            _parent = parent;
            _data = data ?? new CheckCellData();
            Controls.Add(_tbValue);
            Controls.Add(_tbSecond);
            Controls.Add(_cbType);
            _cbType.UseHelper(CheckTypeHelper.AllTypes);
            if (_data.CheckType != CheckType.Expression)
                CheckTypeHelper.AllTypes.Load(_cbType, _data);
            _tbValue.Text = _data.Value ?? string.Empty;
            _tbSecond.Text = (_data.CheckType == CheckType.Range ? _data.UpperValue : _data.Precision) ?? string.Empty;
        }

        /// <summary>The cell data with what the control shows saved into it.</summary>
        public object Data
        {
            get
            {
                if (_cbType.SelectedItem != null)
                    CheckTypeHelper.AllTypes.Save(_cbType, _data);
                _data.Value = _tbValue.Text.Length > 0 ? _tbValue.Text : null;
                string second = _tbSecond.Text.Length > 0 ? _tbSecond.Text : null;
                if (_data.CheckType == CheckType.Range)
                    _data.UpperValue = second;
                else
                    _data.Precision = second;
                return _data;
            }
        }
    }
}
