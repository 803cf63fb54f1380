/*
 * Stands for a run of unchanged rows, collapsed into one line of the diff list. It offers the same
 * display properties as DiffParaEntryViewModel so both can share the view's columns, but only
 * RowIndex and Name carry text. ParameterDiffListView draws it in italics and skips per-cell
 * formatting for it.
 */
using ALDARIO.Utilities.Diff.Engine;

namespace ALDARIO.Combivis.Base.ParameterList.Compare.Diff
{
    public class DiffParaEntryViewModelNoChangeSpan
    {
        private int _startIdx;
        private int _endIdx;


        public DiffParaEntryViewModelNoChangeSpan(int startIdx, int endIdx, DiffResultSpan drs)
        {
            this._startIdx = startIdx;
            this._endIdx = endIdx;

            this.DiffResultSpan = drs;
        }

        public DiffResultSpan DiffResultSpan { get; private set; }

        public string RowIndex
        {
            // Shows the collapsed range, for example a start of 3 and an end of 10 gives "3...10".
            get { return string.Format("{0}...{1}", this._startIdx, this._endIdx); }
        }

        public string Device
        {
            get { return string.Empty; }
        }

        public string Address
        {
            get { return string.Empty; }
        }

        public string SubIndex
        {
            get { return string.Empty; }
        }

        public string SetCode
        {
            get { return string.Empty; }
        }

        public string ReadWriteFlags
        {
            get { return string.Empty; }
        }

        public string Name
        {
            get { return "<NO DIFFERENCES>"; }
        }

        public string Value
        {
            get { return string.Empty; }
        }

        public string Comment
        {
            get { return string.Empty; }
        }
    }
}
