/*
 * Builds an object's column layout from the fixed columns, appends one input column per input
 * variable and then one condition column per output variable, and saves the result to the options
 * under the object's guid.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.TestTableEditor
{
    [TypeGuid("{210199D8-FC73-4EB9-B795-53012291635F}")]
    public class TableColumnService : ITableColumnService
    {
        #region ITableColumnService Members

        public void SaveToOptions(Guid guidObject, IList<IVariableType> inputs, IList<IVariableType> outputs)
        {
            TableColumns colums = TableColumns.CreateWithFixedColumns();
            foreach (var input in inputs)
            {
                colums.Add(new VariableTableColumn(ColumnType.Input, input.Variable, false));
            }

            foreach (var output in outputs)
            {
                // Outputs become condition columns, not output columns.
                colums.Add(new VariableTableColumn(ColumnType.Condition, output.Variable, false));
            }

            colums.SaveToOptions(guidObject);
        }

        #endregion
    }
}
