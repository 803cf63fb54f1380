/*
 * Builds and maintains the view-model state of one high-speed IO device. On the status side, each
 * physical channel becomes a channel view model and goes to the SSI pair, the encoder list, or the
 * low or high input or output list, chosen by group id, channel id and direction. On the config
 * side, timer and interrupt logical functions go to their own lists and other kinds are passed to
 * the base class. The Clear methods dispose and empty those lists. Parameter-change events go
 * first to the digital IO handler and then to the high-speed IO handler, which switch the Enabled
 * flag of the matching function view model.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PELTELOR.ElreVia.DeviceObject;
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class AX3HsioGeneralVM : HsioGenerViewModelBase
    {
        /// <summary>
        /// Channel id of both SSI pins in group 0. It also splits general inputs into ids below 8
        /// and ids of 8 or more, and its integer half (4) splits general outputs.
        /// </summary>
        private const int SSI_PIN_ID = 8;
        protected IPhysicalChannleVM _SSIInput;
        protected IPhysicalChannleVM _SSIOutput;

        #region PUBLIC OBSERVABLE COLLECTIONS

        public ObservableCollection<IPhysicalChannleVM> EncoderCollec { get; }
        public ObservableCollection<IPhysicalChannleVM> InputLowCollec { get; }
        public ObservableCollection<IPhysicalChannleVM> InputHighCollec { get; }
        public ObservableCollection<IPhysicalChannleVM> OutputLowCollec { get; }
        public ObservableCollection<IPhysicalChannleVM> OutputHighCollec { get; }
        public IPhysicalChannleVM SSIInput
        {
            get { return _SSIInput; }
            set { Set<IPhysicalChannleVM>(ref _SSIInput, value); }
        }
        public IPhysicalChannleVM SSIOutput
        {
            get { return _SSIOutput; }
            set { Set<IPhysicalChannleVM>(ref _SSIOutput, value); }
        }
        public ObservableCollection<ILogicalFunctionVM> TimerCollec { get; }
        public ObservableCollection<ILogicalFunctionVM> InterruptCollec { get; }
        #endregion

        #region CLASS CONSTRUCTOR
        /// <summary>
        /// All collections start empty and are filled by InitializeStatusData and
        /// InitializeConfigData.
        /// </summary>
        internal AX3HsioGeneralVM(IHighSpeedIOConfig highSpeedIoObject, IConnectorContext connectorContext, IEventMessenger eventMessenger)
            : base(highSpeedIoObject, connectorContext, eventMessenger)
        {
            EncoderCollec = new ObservableCollection<IPhysicalChannleVM>();
            InputLowCollec = new ObservableCollection<IPhysicalChannleVM>();
            InputHighCollec = new ObservableCollection<IPhysicalChannleVM>();
            OutputLowCollec = new ObservableCollection<IPhysicalChannleVM>();
            OutputHighCollec = new ObservableCollection<IPhysicalChannleVM>();
            TimerCollec = new ObservableCollection<ILogicalFunctionVM>();
            InterruptCollec = new ObservableCollection<ILogicalFunctionVM>();
        }
        #endregion

        #region PUBLIC FUNCTIONS

        public override bool SsiEncoderSupported
        {
            // Needs at least one encoder channel and both SSI pins. If no channel had group 0, id
            // 8 and the matching direction, the property is false.
            get { return EncoderCollec.Count > 0 && SSIInput != null && SSIOutput != null; }
        }

        public override bool PoAxisSupported
        {
            // Pulse-output axes are offered on exactly the same condition as the SSI encoder.
            get { return SsiEncoderSupported; }
        }
        #endregion

        #region PROTECTED FUNCTIONS
        protected void InitializeSsi(IPhysicalChannel physicalChannel)
        {
            if (physicalChannel == null)
                return;
            var chanelVM = new PhysicalChannelVM(physicalChannel, _eventMessenger);
            // If several channels pass the same SSI test, the last one processed replaces the
            // earlier one. Set raises PropertyChanged only when the reference changes.
            if (IsSsiInput(physicalChannel))
            {
                SSIInput = chanelVM;
            }
            else if (IsSsiOutput(physicalChannel))
            {
                SSIOutput = chanelVM;
            }
        }

        protected void InitializeInputs(IPhysicalChannel physicalChannel)
        {
            if (physicalChannel == null)
                return;
            var chanelVM = new PhysicalChannelVM(physicalChannel, _eventMessenger);
            // Example: input channel 3 goes to InputLowCollec, and channel 8 or 12 goes to
            // InputHighCollec.
            if (physicalChannel.ChannelId < SSI_PIN_ID)
            {
                InputLowCollec.Add(chanelVM);
            }
            else
            {
                InputHighCollec.Add(chanelVM);
            }
        }

        protected void InitializeOutputs(IPhysicalChannel physicalChannel)
        {
            if (physicalChannel == null)
                return;
            var chanelVM = new PhysicalChannelVM(physicalChannel, _eventMessenger);
            // SSI_PIN_ID / 2 is integer division and gives 4, so output channels below 4 go to the
            // low list and 4 and up go to the high list.
            if (physicalChannel.ChannelId < (SSI_PIN_ID / 2))
            {
                OutputLowCollec.Add(chanelVM);
            }
            else
            {
                OutputHighCollec.Add( chanelVM);
            }
        }

        protected override void InitializeStatusData()
        {
            // The base initialisation runs first, then every physical channel is classified once.
            base.InitializeStatusData();

            foreach (var physicalChannel in _highSpeedIoObject.PhysicalChannels)
            {
                // The order of tests matters because SSI (group 0, id 8) is checked before the
                // encoder test. A channel that matches no test, such as group 0 id 7, a group 0
                // output other than id 8, or any group other than 0 and 1, gets no view model.
                if (IsSsi(physicalChannel))
                {
                    InitializeSsi(physicalChannel);
                }
                else if (IsEncoder(physicalChannel))
                {
                    // Encoder channels are not split by id; every match goes into the one list.
                    var physicalChannelVM = new PhysicalChannelVM(physicalChannel, _eventMessenger);
                    EncoderCollec.Add(physicalChannelVM);
                }
                else if (IsGeneralInput(physicalChannel))
                {
                    InitializeInputs(physicalChannel);
                }
                else if (IsGeneralOutput(physicalChannel))
                {
                    InitializeOutputs(physicalChannel); 
                }

            }
        }

        #region Pin type identifiers
        private static bool IsGeneralOutput(IPhysicalChannel physicalChannel)
        {
            const int generalGroupID = 1;
            return (physicalChannel.GroupId == generalGroupID) && Equals(physicalChannel.ChannelType, IOType.Output);
        }

        private static bool IsGeneralInput(IPhysicalChannel physicalChannel)
        {
            const int generalGroupID = 1;
            return (physicalChannel.GroupId == generalGroupID) && physicalChannel.ChannelType == IOType.Input;
        }
        private static bool IsEncoder(IPhysicalChannel physicalChannel)
        {
            const int EncoderGroupID = 0;
            // Encoder inputs are group 0 ids below 7; id 8 is left to the SSI tests.
            return physicalChannel.GroupId == EncoderGroupID && physicalChannel.ChannelId < 7 && physicalChannel.ChannelType == IOType.Input;
        }
        private static bool IsSsi(IPhysicalChannel physicalChannel)
        {
            return (IsSsiInput(physicalChannel) || IsSsiOutput(physicalChannel));
        }

        private static bool IsSsiInput(IPhysicalChannel physicalChannel)
        {
            const int SsiGroupID = 0;
            // SSI input and output share group 0 and id 8 and differ only in direction.
            return physicalChannel.GroupId == SsiGroupID && physicalChannel.ChannelId == SSI_PIN_ID && physicalChannel.ChannelType == IOType.Input;
        }

        private static bool IsSsiOutput(IPhysicalChannel physicalChannel)
        {
            const int SsiGroupID = 0;
            return physicalChannel.GroupId == SsiGroupID && physicalChannel.ChannelId == SSI_PIN_ID && physicalChannel.ChannelType == IOType.Output;
        }
        #endregion

        protected override void InitializeConfigData(ILogicalFunction logicalFunction)
        {
            if (logicalFunction == null)
            {
                return;
            }
            LogicalFunctionVM func;
            // Only timers and interrupts are kept here, and interrupts get the
            // InterruptLogicalFunctionVM subtype. Every other function type is passed to the base
            // class.
            switch (logicalFunction.FunctionType)
            {
                case LogicalFunctionType.Tmr:
                    func = new LogicalFunctionVM(logicalFunction, _highSpeedIoObject, _builtInIOGuid);
                    TimerCollec.Add(func);
                    break;
                case LogicalFunctionType.Interrupt:
                    func = new InterruptLogicalFunctionVM(logicalFunction, _highSpeedIoObject, _builtInIOGuid);
                    InterruptCollec.Add(func);
                    break;
                default:
                    {
                        base.InitializeConfigData(logicalFunction);
                        break;
                    }
            }
        }

        protected override void ClearStatusData()
        {
            base.ClearStatusData();

            (SSIInput as IDisposable)?.Dispose();
            (SSIOutput as IDisposable)?.Dispose();
            // The SSI pins above and each list item are disposed before the lists are cleared.
            // After Clear they could no longer be reached for disposal.
            DisposeCollection(EncoderCollec);
            DisposeCollection(InputLowCollec);
            DisposeCollection(InputHighCollec);
            DisposeCollection(OutputLowCollec);
            DisposeCollection(OutputHighCollec);

            EncoderCollec.Clear();
            InputLowCollec.Clear();
            InputHighCollec.Clear();
            OutputLowCollec.Clear();
            OutputHighCollec.Clear();
        }

        protected override void ClearConfigData()
        {
            base.ClearConfigData();

            // Timer and interrupt view models are disposed first and the lists emptied after, in
            // the same order as ClearStatusData.
            DisposeCollection(TimerCollec);
            DisposeCollection(InterruptCollec);
            TimerCollec.Clear();
            InterruptCollec.Clear();
        }

        #region Logical function change handlers
        #region Dio Status Handlers

        /// <summary>
        /// Handlers connector changes for digital IO device
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dataElem">The data elem.</param>
        /// <param name="path">The path.</param>
        private bool HandleDioChanges(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, string[] path)
        {
            if (DigitalIoCfgBase.Match(deviceObj, connector))
            {
                // Only connector 0, parameter 10 of the digital IO device is handled, and path[0]
                // names the changed channel. Returning true tells the caller the change was
                // consumed, so the high-speed handler is then skipped.
                if (connector.ConnectorId != 0)
                    return false;
                if (parameter.Id != 10) return false;
                UpdateInterruptFunction(dataElem, path[0]);                
                return true;
            }
            return false;
        }

        #endregion

        #region HSIO Status Handlers

        /// <summary>
        /// Handlers connector changes for high speed IO device
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dataElem">The data elem.</param>
        /// <param name="path">The path.</param>
        private bool HandleHsioChanges(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, string[] path)
        {
            if (HighSpeedIoCfgBase.Match(deviceObj, connector))
            {
                // Only connector 1, parameter 1 of the high-speed IO device is handled. Here
                // path[0] holds a function identifier, and every collection plus the SSI encoder
                // function is searched for it.
                if (connector.ConnectorId != 1)
                    return false;
                if (parameter.Id != 1) return false;

                UpdateLogicalFunction(CounterCollec, dataElem, path);
                UpdateLogicalFunction(TimerCollec, dataElem, path);
                UpdateLogicalFunction(InterruptCollec, dataElem, path);
                UpdateLogicalFunction(PoCollec, dataElem, path);
                // SSIEncoderFunc may be null, in which case only the collections are updated.
                if (SSIEncoderFunc != null && SSIEncoderFunc.Model.FunctionIdentifier.Equals(path[0], StringComparison.Ordinal))
                {
                    // Enabled only for the text "true" in any letter case; any other value, such
                    // as "1", disables it.
                    SSIEncoderFunc.Enabled = dataElem.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                return true;
            }
            return false;
        }

        

        #endregion

        

        /// <summary>
        /// Updates the logical function status.
        /// Connector changes for HSIO device
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs"/> instance containing the event data.</param>
        protected override bool UpdateLogicalFunctionStatus(object owner, ParameterChangedEventArgs e)
        {
            if (e == null)
                return false;
            
            // Only IParameter21 exposes the associated device object and connector. Any other
            // parameter type yields false without reaching a handler.
            var parameter = e.Parameter as IParameter21;
            return (parameter != null) && UpdateLogicalFunctionStatus(parameter.GetAssociatedDeviceObject, parameter.GetAssociatedConnector, e.Parameter, e.DataElement, e.Path);
        }

        /// <summary>
        /// Updates the logical function status.
        /// Connector changes for digital and HSIO device
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dataElem">The data elem.</param>
        /// <param name="path">The path.</param>
        protected bool UpdateLogicalFunctionStatus(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, string[] path)
        {
            if (deviceObj == null)
                return false;
            // A missing argument ends the call before either handler runs, because the handlers
            // dereference all five arguments.
            if (connector == null || parameter == null || dataElem == null || path == null)
                return false;
            // The digital IO handler is tried first, and when it consumes the change the
            // high-speed handler does not run. Either way this method returns false.
            if (HandleDioChanges(deviceObj, connector, parameter, dataElem, path))
                return false;
            
            HandleHsioChanges(deviceObj, connector, parameter, dataElem, path);

            return false;
        }
        #region Update Logical Function
        private void UpdateLogicalFunction(ObservableCollection<ILogicalFunctionVM> funcCollection, IDataElement dataElem, string[] path)
        {
            foreach (var item in funcCollection)
            {
                if (item == null)
                    continue;
                // Ordinal, case-sensitive match on the identifier. The loop stops at the first
                // match, so at most one item per collection changes.
                if (item.Model.FunctionIdentifier.Equals(path[0], StringComparison.Ordinal))
                {
                    item.Enabled = dataElem.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    break;
                }
            }
        }

        private void UpdateInterruptFunction(IDataElement dataElem, string path)
        {
            // The path uses underscores where logical channel names use dots; for example a
            // segment A_B is compared as A.B. Every underscore is replaced.
            string innerPhysicalChanName = path.Replace("_", ".");

            foreach (var item in InterruptCollec)
            {
                if (item == null)
                    continue;
                // The first interrupt whose logical channels include that name is updated, and the
                // rest are left alone.
                if (item.Model.LogicalChannels.Any(chan => chan.Name.Equals(innerPhysicalChanName, StringComparison.Ordinal)))
                {
                    // Here the value is numeric text: exactly "0" disables the interrupt and any
                    // other string enables it.
                    item.Enabled = !dataElem.Value.Equals("0", StringComparison.Ordinal);
                    break;
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }

}
