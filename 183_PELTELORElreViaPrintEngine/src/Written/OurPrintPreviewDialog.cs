// Written for this build: the print engine's preview dialog (not shipped with the part): the print preview, with the progress of making the pages in its title and a cancel.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    internal class OurPrintPreviewDialog : PrintPreviewDialog
    {
        string _stTask = string.Empty;
        string _stUnit = string.Empty;
        int _nItemsTotal;
        int _nItemsCompleted;

        public OurPrintPreviewDialog()
        {
            FormClosing += (s, e) => Canceled = true;
        }

        /// <summary>True once the user closed the dialog: making the pages stops.</summary>
        public bool Canceled { get; private set; }

        /// <summary>The progress of making the pages of the preview; it shows in the dialog's title.</summary>
        public IProgressCallback StartLengthyOperation()
        {
            Canceled = false;
            return new PreviewProgressCallback(this);
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            _stTask = stTask ?? string.Empty;
            _nItemsTotal = nItemsTotal;
            _stUnit = stItemsUnit ?? string.Empty;
            _nItemsCompleted = 0;
            ShowProgress(string.Empty);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            _nItemsCompleted += nItemsCompletedIncrement;
            ShowProgress(stItem);
        }

        /// <summary>The text the title shows for the task: "task: n/total unit (item)".</summary>
        internal string ProgressText(string stItem)
        {
            string st = _stTask;
            if (_nItemsTotal > 0)
                st += string.Format(": {0}/{1} {2}", _nItemsCompleted, _nItemsTotal, _stUnit);
            if (!string.IsNullOrEmpty(stItem))
                st += " (" + stItem + ")";
            return st;
        }

        void ShowProgress(string stItem)
        {
            Text = ProgressText(stItem);
        }
    }
}
