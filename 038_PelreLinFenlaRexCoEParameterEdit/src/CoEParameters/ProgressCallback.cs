/*
 * Keeps the processing window view model it reports into and exposes Abortable and Aborting as
 * change-notifying properties through Set. Only NextTask, the one-argument TaskProgress and
 * TaskProgressAbsolute touch the view model; Finish and the increment overload do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.CommonUtilities.Implement;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Routes ELREVIA progress callbacks into the processing window: item names go to its label and
    /// absolute counts to its progress bar.
    /// </summary>
    internal class ProgressCallback : ValidatableObservableObject, IProgressCallback2
    {
        private readonly ProcessingWindowViewModel _viewModel;
        private bool _aborting;
        /// <summary>
        /// A new instance starts as abortable and not aborting.
        /// </summary>
        private bool _abortable = true;

        public ProgressCallback(ProcessingWindowViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public bool Abortable
        {
            get { return _abortable; }
            set { Set(ref _abortable, value); }
        }

        public bool Aborting
        {
            get { return _aborting; }
            set { Set(ref _aborting, value); }
        }

        public void Finish()
        {

        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            // The task name, total and unit are ignored; starting a task just clears the label.
            _viewModel.SetProcessingLabel(String.Empty);
        }

        public void TaskProgress(string stItem)
        {
            _viewModel.SetProcessingLabel(stItem);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {

        }

        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
            _viewModel.SetProcessingLabel(stItem);
            // The value is assigned, not added: calls with 3 and then 5 leave the bar at 5.
            _viewModel.TotalProgressValue = nItemsCompleted;
        }
    }
}
