// Written for this build: the cell indexes of a row of the columns dialog and the column-type values its type cell shows
// (from their callers ColumnNode and ColumnsModel; the order is that of ColumnsModel's AddColumn calls and COLUMNTYPES_EDITOR).
namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal enum ColumnNodeColumn
    {
        Column_Type = 0,
        VariableName = 1,
        DataType = 2,
        Icon = 3
    }

    internal enum TypeRendererFlag
    {
        Assignment = 0,
        Condition = 1,
        Expression = 2,
        Fixed = 3
    }
}
