/*
 * A base view model that turns the logical functions of a high-speed IO configuration into
 * bindable collections grouped by function type: counters, capture and coincident-output channel
 * selections, pulse output axes, and a single SSI encoder. Reload runs Initialize, which creates a
 * parameter monitor the first time and then rebuilds status data and configuration data in that
 * order. The configuration rebuild disposes and empties every collection, then walks the function
 * list again. Messenger handlers registered in the constructor keep port selections in step with
 * enable changes and refresh status data when a binding changes. Dispose releases the monitor, the
 * collections and the messenger registrations.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.AX3.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Windows.Controls;
namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    /// <summary>
    /// Derived classes extend it through the virtual hooks for status data, per-function
    /// configuration, parameter changes and messenger events.
    /// </summary>
    public class HsioGenerViewModelBase : ValidatableViewModelBase,IDisposable
    {
        protected ObservableCollection<ILogicalFunctionVM> _counterCollec;
        protected ObservableCollection<ILogicalFunctionVM> _poCollec;
        protected ILogicalFunctionVM _ssiEncoderFunc;
        protected ObservableCollection<PhysicalChannelSelectionVM> _capCollec;
        protected ObservableCollection<PhysicalChannelSelectionVM> _cmpCollec;

        protected IHighSpeedIOConfig _highSpeedIoObject = null;
        protected IEventMessenger _eventMessenger;
        /// <summary>
        /// Read once in the constructor and handed to every function view model this class creates.
        /// </summary>
        protected readonly Guid _builtInIOGuid;
        protected IConnectorContext _connectorContext;
        /// <summary>
        /// Created on the first Initialize with UpdateLogicalFunctionStatus as its callback;
        /// released and set to null in Dispose(bool).
        /// </summary>
        private DioParameterMonitorHelper _dioParamSetMonitorer;
        private bool _disposed;
      

        public HsioGenerViewModelBase(IHighSpeedIOConfig highSpeedIoObject, IConnectorContext connectorContext,
            IEventMessenger eventMessenger)
        {
            this._highSpeedIoObject = highSpeedIoObject;

            _eventMessenger = eventMessenger;
            this._connectorContext = connectorContext;

            // The device returned by GetDevice(false) must be an IObject, otherwise the cast
            // throws an InvalidCastException.
            this._builtInIOGuid = ((IObject)this._connectorContext.GetDevice(false)).MetaObject.ObjectGuid;

            // Both registrations made here are undone by the matching Unregister calls in
            // Dispose(bool).
            RegisterEvents();
            
            // The collections are created only here and are later only cleared, so views bound to
            // these instances keep them across reloads; the private setters stop outside code from
            // replacing them.
            CounterCollec = new ObservableCollection<ILogicalFunctionVM>();
            CapCollec = new ObservableCollection<PhysicalChannelSelectionVM>();
            CmpCollec = new ObservableCollection<PhysicalChannelSelectionVM>();
            PoCollec = new ObservableCollection<ILogicalFunctionVM>();
        }

        private void RegisterEvents()
        {
            _eventMessenger.Register<FunctionEnabledEventArgs>(this, _eventMessenger.LogicalFunctionEnabledChanged,
                OnEnabledChanged);
            _eventMessenger.Register<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged,
                BindingChangedHandler);
        }

        /// <summary>
        /// Defaults to true; derived classes may override it.
        /// </summary>
        public virtual bool SsiEncoderSupported { get { return true; } }

        /// <summary>
        /// Whether the Pulse Output Axis function is supported.
        /// </summary>
        public virtual bool PoAxisSupported { get { return true; } }

        /// <summary>
        /// Counter
        /// </summary>
        public ObservableCollection<ILogicalFunctionVM> CounterCollec
        {
            get { return _counterCollec; }
            private set { Set(ref _counterCollec, value); }
        }

        /// <summary>
        /// Pulse Output Axis
        /// </summary>
        public ObservableCollection<ILogicalFunctionVM> PoCollec
        {
            get { return _poCollec; }
            private set { Set(ref _poCollec, value); }
        }

        /// <summary>
        /// SSI Encoder
        /// </summary>
        public ILogicalFunctionVM SSIEncoderFunc
        {
            get { return _ssiEncoderFunc; }
            set { Set(ref _ssiEncoderFunc, value); }
        }

        public ObservableCollection<PhysicalChannelSelectionVM> CapCollec
        {
            get { return _capCollec; }
            private set { Set(ref _capCollec, value); }
        }

        public ObservableCollection<PhysicalChannelSelectionVM> CmpCollec
        {
            get { return _cmpCollec; }
            private set { Set(ref _cmpCollec, value); }
        }

        /// <summary>
        /// Does indicate whether PoAxis Pin selection is supported.
        /// </summary>
        public bool IsPoAxisPinSelectionSupported { get { return _highSpeedIoObject is IHighSpeedIOConfig2; } }

        public void Reload()
        {
            Initialize();
        }

        protected void Initialize()
        {
            // Later reloads reuse the existing monitor instead of creating another one.
            if (_dioParamSetMonitorer == null)
            {
                _dioParamSetMonitorer = new DioParameterMonitorHelper(_highSpeedIoObject, this.UpdateLogicalFunctionStatus);
            }
            this.InitializeStatusData();
            this.InitializeConfigData();
        }

        /// <summary>
        /// OnEnabledChanged handler
        /// </summary>
        /// <param name="eventArgs"></param>
        protected virtual void OnEnabledChanged(FunctionEnabledEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }

            // Only capture and coincident-output functions have port selections; enable changes
            // for other function types are ignored.
            if (eventArgs.LogicalFunction.FunctionType == LogicalFunctionType.Cap)
            {
                this.DefaultPortSelection(eventArgs.LogicalFunction, CapCollec, eventArgs.Enabled);
            }
            else if (eventArgs.LogicalFunction.FunctionType == LogicalFunctionType.Cmp) //CoincidentOutput
            {
                this.DefaultPortSelection(eventArgs.LogicalFunction, CmpCollec, eventArgs.Enabled);
            }
        }

        /// <summary>
        /// OnBindingChanged Handler
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnBindingChanged(ILogicalFunction obj)
        {
            // Dispatcher.CurrentDispatcher belongs to the thread that raised the event, and the
            // rebuild is queued on it rather than run inline. Only status data is rebuilt; the
            // configuration collections are left as they are.
            Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                InitializeStatusData();
            });
        }

        /// <summary>
        /// In this class the call reaches only the empty ClearStatusData; derived classes override
        /// both methods to fill in status data.
        /// </summary>
        protected virtual void InitializeStatusData()
        {
            this.ClearStatusData();
        }

        protected void InitializeConfigData()
        {
            this.ClearConfigData();

            // Each function is built by the single-function overload, which subclasses can
            // override to handle further types.
            foreach (var logicalFunc in _highSpeedIoObject.LogicalFunctionList)
            {
                this.InitializeConfigData(logicalFunc);
            }
        }

        protected virtual void InitializeConfigData(ILogicalFunction logicalFunction)
        {
            if (logicalFunction == null)
            {
                return;
            }
            // The cast result is read only in the Cap and Cmp branches, where it is used to look
            // up the channel-selection sub-component by name.
            IConfigurableComponent compNode = logicalFunction as IConfigurableComponent;
            LogicalFunctionVM targetLogicalFunctionVm = null;
            switch (logicalFunction.FunctionType)
            {
                case LogicalFunctionType.Cnt:
                    targetLogicalFunctionVm = new CounterLogicalFunctionVM(logicalFunction,
                         _highSpeedIoObject, this._builtInIOGuid);
                    this.CounterCollec.Add(targetLogicalFunctionVm);
                    break;
                case LogicalFunctionType.Cap:
                    {
                        targetLogicalFunctionVm = new LogicalFunctionVM(logicalFunction,
                         _highSpeedIoObject, this._builtInIOGuid);

                        // The "as" cast yields null when the sub-component is missing or is not an
                        // int component, and that null is passed on to PhysicalChannelSelectionVM.
                        IConfigurableComponent<int> channelSelectionComp =
                            compNode.GetSubComponent("ExternalTrigger") as IConfigurableComponent<int>;
                        PhysicalChannelSelectionVM capPortVm = new PhysicalChannelSelectionVM(targetLogicalFunctionVm, channelSelectionComp, _eventMessenger);
                        this.CapCollec.Add(capPortVm);
                    }
                    break;
                case LogicalFunctionType.Cmp: //CoincidentOutput
                    {
                        targetLogicalFunctionVm = new LogicalFunctionVM(logicalFunction,
                         _highSpeedIoObject, this._builtInIOGuid);

                        IConfigurableComponent<int> channelSelectionComp =
                            compNode.GetSubComponent("CoincidentOutput") as IConfigurableComponent<int>;
                        PhysicalChannelSelectionVM capPortVm = new PhysicalChannelSelectionVM(targetLogicalFunctionVm, channelSelectionComp, _eventMessenger);
                        this.CmpCollec.Add(capPortVm);
                    }
                    break;
                // The factory picks PoAxisFunctionVM or the plain LogicalFunctionVM depending on
                // the configuration type.
                case LogicalFunctionType.Po:
                    {
                        targetLogicalFunctionVm = this.CreatePoAxisLogicalFunctionVM(logicalFunction, _highSpeedIoObject, _builtInIOGuid);
                        this.PoCollec.Add(targetLogicalFunctionVm);
                    }
                    break;
                // Unknown and timer functions get no view model.
                case LogicalFunctionType.Unknown:
                    break;
                case LogicalFunctionType.SSI:
                    targetLogicalFunctionVm = new LogicalFunctionVM(logicalFunction,
                         _highSpeedIoObject, this._builtInIOGuid);
                    // A single property rather than a collection, so if the list held more than
                    // one SSI function, the last one would end up stored.
                    this.SSIEncoderFunc = targetLogicalFunctionVm;
                    break;
                case LogicalFunctionType.Tmr:
                    break;
                default:
                    break;
            }
        }

        protected virtual void ClearStatusData()
        {

        }

        protected virtual void ClearConfigData()
        {
            // Items are disposed before Clear, because Clear drops the references that would be
            // needed to release them.
            this.DisposeCollection(this.CounterCollec);
            this.DisposeCollection(this.CapCollec);
            this.DisposeCollection(this.CmpCollec);
            this.DisposeCollection(this.PoCollec);
            (this.SSIEncoderFunc as IDisposable)?.Dispose();
            this.SSIEncoderFunc = null;

            this.CounterCollec.Clear();
            this.CapCollec.Clear();
            this.CmpCollec.Clear();
            this.PoCollec.Clear();
        }

        /// <summary>
        /// Called by the parameter monitor; this base version ignores the change and returns false,
        /// and derived classes override it.
        /// </summary>
        protected virtual bool UpdateLogicalFunctionStatus(object owner, ParameterChangedEventArgs e)
        {
            return false;
        }

        protected void DefaultPortSelection(ILogicalFunction logicalFunc, ObservableCollection<PhysicalChannelSelectionVM> chanSelectionVMCollection, bool enabled)
        {
            // Finds the selection view model whose function model equals the changed function; if
            // several match, only the first is updated.
            IEnumerable<PhysicalChannelSelectionVM> channelVms = chanSelectionVMCollection.Where(chanSelectVm =>
            {
                return chanSelectVm.LogicalFunction.Model.Equals(logicalFunc);
            });
            if (channelVms.Any() == false) return;
            PhysicalChannelSelectionVM channelVm = channelVms.First();
            if (enabled)
            {
                // Enabling selects the first entry of the port dictionary; for example, a capture
                // function enabled with ports A and B listed in that order gets port A.
                channelVm.SelectedPort = channelVm.PortSelectionDic.First();
            }
            else
            {
                // The default KeyValuePair has a null channel and a null name, which leaves the
                // function with no port selected.
                channelVm.SelectedPort = new KeyValuePair<IPhysicalChannelBase, string>();
            }
        }

        internal LogicalFunctionVM CreatePoAxisLogicalFunctionVM(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid builtInIOGuid)
        {
            // The type test is made on the field, not on the hsioConfig argument; both refer to
            // the same object when called from InitializeConfigData.
            return this._highSpeedIoObject is IHighSpeedIOConfig2 ?
                new PoAxisFunctionVM(model, hsioConfig, builtInIOGuid) :
                new LogicalFunctionVM(model, hsioConfig, builtInIOGuid);
        }

        /// <summary>
        /// Disposes only items that implement IDisposable and leaves the collection's contents
        /// unchanged; ClearConfigData empties it afterwards.
        /// </summary>
        protected void DisposeCollection<T>(ObservableCollection<T> collection) where T : class
        {
            if (collection == null)
            {
                return;
            }

            foreach (T item in collection)
            {
                (item as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// The messenger calls this private method, which forwards to the virtual OnBindingChanged
        /// so that subclasses can change the behaviour.
        /// </summary>
        private void BindingChangedHandler(ILogicalFunction obj)
        {
            this.OnBindingChanged(obj);
        }
        /// <summary>
        /// GC.SuppressFinalize follows the usual dispose pattern so that a finalizer in a derived
        /// class does not run again after explicit disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless, and only the disposing path releases
            // anything.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The monitor is released first, then status and configuration data are
                    // cleared while the configuration reference is still set.
                    _dioParamSetMonitorer?.Dispose();
                    this._dioParamSetMonitorer = null;
                    this.ClearStatusData();
                    this.ClearConfigData();
                    // The messenger itself is kept; only this object's two registrations are
                    // removed from it.
                    this._eventMessenger.Unregister<FunctionEnabledEventArgs>(this, this._eventMessenger.LogicalFunctionEnabledChanged);
                    this._eventMessenger.Unregister<ILogicalFunction>(this, this._eventMessenger.LogicalFunctionBindingChanged);
                    this._connectorContext = null;
                    this._highSpeedIoObject = null;
                }
                _disposed = true;
            }
        }
    }
}
