// Written for this build: the in-cell editor of an expression check cell (not shipped with part 272), from its caller CheckExpressionTTVEditor.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>Edits the expression of an expression check; an empty text makes the cell a Skip.</summary>
    internal class CheckExpressionEditControl : UserControl
    {
        private readonly CheckCellData _data;
        private readonly TextBox _tbExpression = new TextBox { Dock = DockStyle.Fill };

        public CheckExpressionEditControl(CheckCellData data)
        {
            _data = data != null ? (CheckCellData)data.Clone() : new CheckCellData();
            _tbExpression.Text = _data.CheckType == CheckType.Expression ? _data.Expression ?? string.Empty : string.Empty;
            Controls.Add(_tbExpression);
        }

        /// <summary>The cell data with the edited expression.</summary>
        public object Data
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_tbExpression.Text))
                {
                    _data.CheckType = CheckType.Skip;
                    _data.Expression = null;
                }
                else
                {
                    _data.CheckType = CheckType.Expression;
                    _data.Expression = _tbExpression.Text;
                }
                return _data;
            }
        }
    }
}
