/*
 * Holds the column mask that picks which parameter list columns a diff compares; it is set once in
 * the constructor and read-only afterwards.
 */
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Editor;

namespace ALDARIO.Combivis.Base.ParameterList.Compare.Diff
{
    public class ParameterListDiffOptions
    {
        private ParameterListColumnMask _compareColumns;


        public ParameterListDiffOptions(ParameterListColumnMask columns)
        {
            this._compareColumns = columns;
        }
        public ParameterListColumnMask CompareColumns { get { return this._compareColumns; } }
    }
}
