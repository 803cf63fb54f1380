/*
 * Keeps a list of counter view models, one for each enabled logical function of type Cnt in the
 * high-speed IO configuration, sorted by header text. The list starts empty, and each Reload
 * reconciles it with the configuration. A counter whose function is still enabled is reloaded, a
 * new enabled function gets a new entry, and a counter whose function has become disabled is
 * removed and disposed. SelectedIndex is reset to 0 after every reconciliation.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class CounterVM : ViewModelBase, IDisposable
    {
        IHighSpeedIOConfig _highSpeedIOConfig;
        int _selectIndex;
        private bool _disposed;

        public ObservableCollection<CounterParameterVM> CounterParams { get; } = new ObservableCollection<CounterParameterVM>();

        /// <summary>
        /// Nothing is built here, so CounterParams stays empty until Reload is called.
        /// </summary>
        public CounterVM(IHighSpeedIOConfig highSpeedIOConfig)
        {
            _highSpeedIOConfig = highSpeedIOConfig; 
        }

        private void InitValue()
        {

            // The working copy lets InitLogicalFuncs add and remove entries without touching the
            // bound collection. The bound collection is then refilled once, in sorted order.
            var counterCollec = new ObservableCollection<CounterParameterVM>();
            foreach (var item in CounterParams)
            {
                counterCollec.Add(item);
            }

            InitLogicalFuncs(ref counterCollec);
            CounterParams.Clear();

            if (counterCollec.Count > 0)
            {
                // The sort compares header text, not numbers. If two headers differ only in the
                // channel number, channel 10 sorts before channel 2.
                foreach (var item in counterCollec.OrderBy(item => item.CounterHeader))
                {
                    CounterParams.Add(item);
                }
            }
            // The index is reset even when the list is empty.
            SelectedIndex = 0;
        }

        private void InitLogicalFuncs(ref ObservableCollection<CounterParameterVM> counterCollec)
        {     
            // Only Cnt functions from the configuration are visited. An existing entry whose
            // function no longer appears in that list is kept as it is.
            foreach (ILogicalFunction logic in _highSpeedIOConfig.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.Cnt))
            {
                CounterParameterVM counterParam = null;
                foreach (var item in counterCollec)
                {
                    // An existing view model is matched to its logical function with Equals.
                    if (item.LogicFunction.Equals(logic))
                    {
                        counterParam = item;
                        break;
                    }
                }

                if (logic.Enabled)
                {
                    // The configuration is loaded before any view model is reloaded or created, so
                    // those view models read current values.
                    logic.LoadConfiguration();
                }

                if (counterParam != null)
                {
                    if (!logic.Enabled)
                    {
                        // A function that is now disabled loses its view model, which is removed
                        // from the list and then disposed.
                        counterCollec.Remove(counterParam);
                        counterParam.Dispose();
                    }
                    else
                    {
                        counterParam.Reload();
                    }
                }
                else if (logic.Enabled)
                {
                    counterCollec.Add(CreateCounterParameter(HighSpeedIOConfig, logic));
                }
            }
        }

        internal void Reload()
        {
            InitValue();
        }

        private CounterParameterVM CreateCounterParameter(IHighSpeedIOConfig highSpeedIOConfig, ILogicalFunction logicalFunc)
        {
            LogicalFunctionType type;
            int channelId;
            bool isGroup;
            // The parse result is not checked; only the channel number is used, to fill in the
            // header template.
            highSpeedIOConfig.ConfigParser.TryParseLogicalFunctionIdentifier(logicalFunc.FunctionIdentifier, out type, out channelId, out isGroup);

            return new CounterParameterVM(highSpeedIOConfig, logicalFunc)
            {
                CounterHeader = string.Format(Resources.LOGIC_FUNCTION_COUNTER, channelId)
            };
        }

        #region PropertyBinding
        public IHighSpeedIOConfig HighSpeedIOConfig { get { return _highSpeedIOConfig; } }
        public int SelectedIndex
        {
            get => _selectIndex;
            set
            {
                _selectIndex = value;
                // PropertyChanged is raised on every assignment, even when the value is the same.
                base.RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Each counter view model is disposed here, but the CounterParams collection
                // itself is not cleared.
                foreach (var counter in CounterParams)
                {
                    counter.Dispose();
                }

                _highSpeedIOConfig = null;
            }

            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
