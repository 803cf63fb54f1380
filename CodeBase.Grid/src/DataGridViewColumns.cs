// Missing vendor code (CodeBase.Grid: the grid columns of the CodeBase family), written for this build from their caller
// (014's device data grid); not the vendor's own file. Compiled into 014_CodeBaseUI.
using System.Windows.Forms;

namespace CodeBase.Grid
{
    /// <summary>A grid column whose cells edit the variable a mapping names (one line of text).</summary>
    public class DataGridViewSingleLineMappingVariableColumn : DataGridViewTextBoxColumn
    {
    }

    /// <summary>A grid column whose cells edit a list, one item a line, of at most <see cref="MaxLines"/> lines (0: any).</summary>
    public class DataGridViewMultilineTextBoxColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewMultilineTextBoxColumn()
        {
            DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        }

        public int MaxLines { get; set; }
    }
}
