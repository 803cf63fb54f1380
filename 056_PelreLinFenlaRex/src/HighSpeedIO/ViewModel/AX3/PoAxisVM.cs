/*
 * Keeps a sorted collection of parameter view models, one for each enabled Po-type logical
 * function in the injected config, for a view to bind to. The constructor leaves the collection
 * empty, and only Reload fills it. Reload copies the current items, reloads or drops the ones that
 * already exist, and adds new ones for newly enabled functions. It then refills the bound
 * collection in header order and selects the first entry. Dispose releases every item and drops
 * the references to the config and the collection.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class PoAxisVM : ViewModelBase, IDisposable
    {
        private IHighSpeedIOConfig _highSpeedIOConfig = null;
        public ObservableCollection<PoAxisParameterVM> PoAxisParams { get; set; }
                                                            = new ObservableCollection<PoAxisParameterVM>();

        private int _selectIndex;
        private bool _disposed = false;
        public PoAxisVM(IHighSpeedIOConfig highSpeedIOConfig)
        {
            _highSpeedIOConfig = highSpeedIOConfig;
        }

        private void InitValue()
        {
            // The Where query is lazy, so it runs against the config's current function list when
            // the foreach below enumerates it.
            IEnumerable<ILogicalFunction> funcs = _highSpeedIOConfig.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.Po);
            // Oritinal PoAxisParams is ObservableCollection so can't use enumeration to change it in runtime 
            // Need to convert it to normal list collection and use enumeration
            ObservableCollection<PoAxisParameterVM> tempParams = new ObservableCollection<PoAxisParameterVM>();
            foreach(PoAxisParameterVM param in PoAxisParams)
            {
                tempParams.Add(param);
            }
            foreach (ILogicalFunction func in funcs)
            {
                PoAxisParameterVM existVM = null;
                // An existing item is matched by Equals on its LogicFunction, and the first match
                // found is the one reused.
                foreach (PoAxisParameterVM poAxisParameterVM in tempParams)
                {
                    if (poAxisParameterVM.LogicFunction.Equals(func))
                    {
                        existVM = poAxisParameterVM;
                        break;
                    }
                }

                // The configuration is loaded before an existing item reloads or a new item is
                // built, so both read its fresh values.
                if (func.Enabled)//reload variable to avoid get invalid value when User open device from project 
                {
                    func.LoadConfiguration();
                }
                
                if (null != existVM) //if exist instance, update it simply
                {
                    if (!func.Enabled)
                    {
                        // Removing from tempParams is allowed here because the inner loop over it
                        // has already exited through break.
                        tempParams.Remove(existVM);
                        existVM.Dispose();
                    }
                    else
                    {
                        existVM.Reload();
                    }
                }
                else if(func.Enabled) //Only if enable,then create a new one.
                {
                    tempParams.Add(CreatePoAxisParameter(_highSpeedIOConfig, func));
                }
            }

            // The bound collection is cleared and refilled item by item, so the view gets one
            // change notification per item instead of a reset while the list is still being
            // computed.
            PoAxisParams.Clear();
            if (tempParams.Count > 0)
            {
                // The sort compares the formatted header strings, not the parsed index numbers.
                IEnumerable<PoAxisParameterVM> sortParams = tempParams.OrderBy(item => item.AxisHeader);
                foreach (PoAxisParameterVM vm in sortParams)
                {
                    PoAxisParams.Add(vm);
                }
            }
            // The selection is set to 0 even when no enabled Po functions remain.
            SelectedIndex = 0;
        }
        internal void Reload()
        {
            InitValue();
        }
        private PoAxisParameterVM CreatePoAxisParameter(IHighSpeedIOConfig highSpeedIOConfig, ILogicalFunction logicalFunc)
        {
            LogicalFunctionType type;
            int index = -1;
            bool success;
            // Only the index from the parser is used, to fill the placeholder in the header
            // format; type and success are not read.
            highSpeedIOConfig.ConfigParser.TryParseLogicalFunctionIdentifier(logicalFunc.FunctionIdentifier,
                                                      out type,
                                                      out index,
                                                      out success);
            PoAxisParameterVM poAxisParameterVM = new PoAxisParameterVM(
                                           highSpeedIOConfig,
                                           logicalFunc)
            {
                AxisHeader = string.Format(Resources.POAXIS_TAB_ITEM, index)
            };
            return poAxisParameterVM;
        }

        public IHighSpeedIOConfig HighSpeedIOConfig
        {
            get
            {
                return _highSpeedIOConfig;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectIndex;
            }
            set
            {
                _selectIndex = value;
                // The change notification is raised on every set, even when the value is
                // unchanged.
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Because of this guard, calling Dispose again does nothing.
            if (_disposed) return;
            if (disposing)
            {
                _highSpeedIOConfig = null;
                // After this block PoAxisParams is null, so Reload must not be called once the
                // object is disposed.
                foreach (PoAxisParameterVM vm in PoAxisParams)
                {
                    vm?.Dispose();
                }
                PoAxisParams.Clear();
                PoAxisParams = null;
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
