/*
 * Receives progress reports from the backup or restore director and maps them onto the view
 * model's sub-progress items and overall bar. NextTask selects the ProgressItem whose title equals
 * the task name and stores that item's total item count. The TaskProgress overloads then raise the
 * selected item's value and add its weighted share to TotalProgressValue. Abortable and Aborting
 * carry the cancel state between the window and the running director.
 */
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.ControlLib;
using System.Linq;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ProgressCallback : ValidatableObservableObject, IProgressCallback2
    {
        private readonly ProcessingWindowViewModel _viewModel;

        public ProgressCallback(ProcessingWindowViewModel viewModel)
            :base()
        {
            _viewModel = viewModel;
        }

        private bool _abortable;
        /// <summary>
        /// true表示可中断
        /// false表示不可中断
        /// 相当于进度框上是否出现X按钮
        /// </summary>
        public bool Abortable
        {
            get
            {
                return _abortable;
            }
            set
            {
                base.Set(ref _abortable, value, nameof(Abortable));
            }
        }

        private bool _aborting;
        /// <summary>
        /// true表示中断
        /// false表示继续执行
        /// </summary>
        public bool Aborting
        {
            get
            {
                return _aborting;
            }
            set
            {
                base.Set(ref _aborting, value, nameof(Aborting));
            }
        }

        public ProgressItem CurrentItem { get; private set; }

        public void Finish()
        {
            // 无需实现
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            // The item is selected by exact match against the step names that Initialize turned
            // into progress titles.
            CurrentItem = _viewModel.ProgressItems.FirstOrDefault(
                    item => item.ProgressTitle == stTask);
            CurrentItem.ProgressTotalItems = nItemsTotal;

            _viewModel.SetProcessingLabel(string.Empty);
        }

        public void TaskProgress(string stItem)
        {
            // Reports that arrive before any NextTask has selected an item are ignored.
            if (CurrentItem == null)
            {
                return;
            }
            _viewModel.SetProcessingLabel(stItem);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            if (CurrentItem == null)
            {
                return;
            }
            CurrentItem.ProgressValue += nItemsCompletedIncrement;
            _viewModel.SetProcessingLabel(stItem);

            _viewModel.TotalProgressValue += CalculateTotalProgressValue(nItemsCompletedIncrement);
        }

        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
            if (CurrentItem == null)
            {
                return;
            }
            // An absolute count is turned into a delta so that the overall bar gains only the new
            // part; a count lower than before subtracts from the bar.
            int increment = nItemsCompleted - CurrentItem.ProgressValue;
            CurrentItem.ProgressValue = nItemsCompleted;
            _viewModel.SetProcessingLabel(stItem);
            _viewModel.TotalProgressValue += CalculateTotalProgressValue(increment);
        }

        private double CalculateTotalProgressValue(int itemsCompletedIncrement)
        {
            // The increment is taken as a fraction of the step's total and scaled by the step's
            // Percent share; the 1.0 factor forces floating division. For example, 5 items of 20
            // in a step worth 60 add 5/20*60 = 15.
            return itemsCompletedIncrement * 1.0 / CurrentItem.ProgressTotalItems
                    * CurrentItem.Percent;
        }
    }
}
