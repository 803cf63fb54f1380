/*
 * Presents a high-speed IO board configuration that sorts general group 1 channels into input and
 * output lists split by even or odd channel id, and puts timer and interrupt functions in lists of
 * their own beside the base counter and pulse output lists. It also keeps the Enabled flags of
 * functions in step with parameter edits. UpdateLogicalFunctionStatus first tries the digital IO
 * path, which maps a parameter path to an interrupt function through that function's channel
 * names. If that path does not match, it tries the high-speed IO path, which matches a function
 * identifier across four function lists and the SSI encoder. ClearStatusData and ClearConfigData
 * dispose and empty the lists that the matching initialize methods fill.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using PelreLin.FenlaRex.ControlLib;

using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    /// <summary>
    /// Porting from HsioManAx5ViewModel
    /// </summary>
    public class Ax5HsioGeneralVM : HsioGenerViewModelBase
    {
        public ObservableCollection<IPhysicalChannleVM> EncoderCollec
        {
            get;
        }

        public ObservableCollection<IPhysicalChannleVM> InputLowCollec
        {
            get;
        }

        public ObservableCollection<IPhysicalChannleVM> InputHighCollec
        {
            get;
        }

        public ObservableCollection<IPhysicalChannleVM> OutputLowCollec
        {
            get;
        }

        public ObservableCollection<IPhysicalChannleVM> OutputHighCollec
        {
            get;
        }

        /// <summary>
        /// Filled with timer functions by InitializeConfigData and emptied by ClearConfigData.
        /// </summary>
        public ObservableCollection<ILogicalFunctionVM> TimerCollec
        {
            get;
        }

        /// <summary>
        /// Holds interrupt functions; UpdateInterruptFunction finds them by the names of their
        /// logical channels.
        /// </summary>
        public ObservableCollection<ILogicalFunctionVM> InterruptCollec
        {
            get;
        }

        /// <summary>
        /// Internal, so only code in this assembly creates it; all seven lists are created here
        /// once and are only cleared afterwards.
        /// </summary>
        internal Ax5HsioGeneralVM(IHighSpeedIOConfig highSpeedIoObject, IConnectorContext connectorContext, IEventMessenger eventMessenger)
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

        /// <summary>
        /// This board does not support the SSI encoder but does support pulse output axes.
        /// </summary>
        public override bool SsiEncoderSupported
        {
            get
            {
                return false;
            }
        }


        public override bool PoAxisSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Even channel ids go to InputLowCollec and odd ids to InputHighCollec, so ids 0, 1, 2 and
        /// 3 give low 0 and 2 and high 1 and 3; a null channel is ignored.
        /// </summary>
        protected void InitializeInputs(IPhysicalChannel physicalChannel)
        {
            if (physicalChannel == null)
            {
                return;
            }

            var physicalChannelVM = new PhysicalChannelVM(physicalChannel, this._eventMessenger);
            if (physicalChannel.ChannelId % 2 == 0)
            {
                InputLowCollec.Add(physicalChannelVM);
            }
            else
            {
                InputHighCollec.Add(physicalChannelVM);
            }
        }

        /// <summary>
        /// Uses the same even and odd split as InitializeInputs, but fills the output lists.
        /// </summary>
        protected void InitializeOutputs(IPhysicalChannel physicalChannel)
        {
            if (physicalChannel == null)
            {
                return;
            }

            PhysicalChannelVM physicalChannelVM = new PhysicalChannelVM(physicalChannel, this._eventMessenger);
            if (physicalChannel.ChannelId % 2 == 0)
            {
                OutputLowCollec.Add(physicalChannelVM);
            }
            else
            {
                OutputHighCollec.Add(physicalChannelVM);
            }
        }

        protected override void InitializeStatusData()
        {
            base.InitializeStatusData();

            // Only group 1 channels of type Input or Output get view models; all other channels
            // are skipped.
            foreach (IPhysicalChannel physicalChannel in this._highSpeedIoObject.PhysicalChannels)
            {
                if (IsGeneralInput(physicalChannel))
                {
                    InitializeInputs(physicalChannel);
                }
                else if (IsGeneralOutput(physicalChannel))
                {
                    InitializeOutputs(physicalChannel);
                }
            }
        }

        private static bool IsGeneralOutput(IPhysicalChannel physicalChannel)
        {
            // object.Equals boxes both enum values and compares them, which gives the same result
            // as == here.
            return physicalChannel.GroupId == 1
                    && object.Equals(physicalChannel.ChannelType, IOType.Output); /* General Output */
        }

        private static bool IsGeneralInput(IPhysicalChannel physicalChannel)
        {
            return physicalChannel.GroupId == 1
                    && physicalChannel.ChannelType == IOType.Input; /* General Input */
        }


        /// <summary>
        /// Timers become plain LogicalFunctionVM, interrupts become InterruptLogicalFunctionVM, and
        /// any other type goes to the base; a null function is ignored.
        /// </summary>
        protected override void InitializeConfigData(ILogicalFunction logicalFunction)
        {
            if (logicalFunction == null)
            {
                return;
            }

            switch (logicalFunction.FunctionType)
            {
                case LogicalFunctionType.Tmr:
                    var timerLogicalFunctionVm = new LogicalFunctionVM(logicalFunction, _highSpeedIoObject, _builtInIOGuid);
                    TimerCollec.Add(timerLogicalFunctionVm);
                    break;
                case LogicalFunctionType.Interrupt:
                    var interruptLogicalFunction = new InterruptLogicalFunctionVM(logicalFunction, _highSpeedIoObject, _builtInIOGuid);
                    InterruptCollec.Add(interruptLogicalFunction);
                    break;
                default:
                    base.InitializeConfigData(logicalFunction);
                    break;
            }
        }

        /// <summary>
        /// Disposes and empties only the four input and output lists built by InitializeStatusData.
        /// </summary>
        protected override void ClearStatusData()
        {
            base.ClearStatusData();

            this.DisposeCollection(InputLowCollec);
            this.DisposeCollection(InputHighCollec);
            this.DisposeCollection(OutputLowCollec);
            this.DisposeCollection(OutputHighCollec);

            InputLowCollec.Clear();
            InputHighCollec.Clear();
            OutputLowCollec.Clear();
            OutputHighCollec.Clear();
        }

        /// <summary>
        /// Disposes and empties the timer and interrupt lists after the base clears its own config
        /// lists.
        /// </summary>
        protected override void ClearConfigData()
        {
            base.ClearConfigData();

            this.DisposeCollection(TimerCollec);
            this.DisposeCollection(InterruptCollec);

            TimerCollec.Clear();
            InterruptCollec.Clear();
        }

        /// <summary>
        /// Handles the change only for a matched digital IO object on connector 0 with parameter id
        /// 10; path[0] then names the physical channel whose interrupt function is updated, and
        /// true stops further handling.
        /// </summary>
        private bool HandleDioChanges(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, String[] path)
        {
            //Handle DIO on AX-5 board
            if (!DigitalIoCfgBase.Match(deviceObj, connector)) return false;
            if (connector.ConnectorId != 0) return false;
            if (parameter.Id != 10) return false;

            UpdateInterruptFunction(dataElem, path[0]);
            return true;
        }

        /// <summary>
        /// Handles the change only for a matched high-speed IO object on connector 1 with parameter
        /// id 1, where path[0] is a function identifier; the first match in each of the four lists
        /// is updated.
        /// </summary>
        private bool HandleHsioChanges(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, String[] path)
        {
            //Handle logical function status changes
            if (!HighSpeedIoCfgBase.Match(deviceObj, connector)) return false;
            if (connector.ConnectorId != 1) return false;
            if (parameter.Id != 1) return false;

            this.UpdateLogicalFunction(this.CounterCollec, dataElem, path);
            this.UpdateLogicalFunction(this.TimerCollec, dataElem, path);
            this.UpdateLogicalFunction(this.InterruptCollec, dataElem, path);
            this.UpdateLogicalFunction(this.PoCollec, dataElem, path);

            //Update SSI encoder status here because this parameter is declared on connector 1
            if (SSIEncoderFunc != null && SSIEncoderFunc.Model.FunctionIdentifier.Equals(path[0], StringComparison.Ordinal))
            {
                SSIEncoderFunc.Enabled = dataElem.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
            }

            return true;
        }


        /// <summary>
        /// An IParameter21 is needed to reach the owning device object and connector; a null event
        /// or any other parameter type returns false.
        /// </summary>
        protected override bool UpdateLogicalFunctionStatus(object owner, ParameterChangedEventArgs e)
        {
            if (e == null)
            {
                return false;
            }

            var source = e.Parameter as IParameter21;
            return source != null && UpdateLogicalFunctionStatus(source.GetAssociatedDeviceObject, source.GetAssociatedConnector, e.Parameter, e.DataElement, e.Path);
        }

        /// <summary>
        /// Returns false in every case, so the only effect of a call is the Enabled flags that the
        /// handlers set.
        /// </summary>
        protected bool UpdateLogicalFunctionStatus(IDeviceObject deviceObj, IConnector connector, IParameter parameter, IDataElement dataElem, string[] path)
        {
            if (deviceObj == null)
            {
                return false;
            }

            if (connector == null || parameter == null || dataElem == null || path == null)
            {
                return false;
            }

            // The digital IO handler is tried first, and when it handles the change the high-speed
            // IO handler is not called.
            if (HandleDioChanges(deviceObj, connector, parameter, dataElem, path))
            {
                return false;
            }

            HandleHsioChanges(deviceObj, connector, parameter, dataElem, path);
            return false;
        }

        /// <summary>
        /// Finds the first function whose identifier equals path[0] by ordinal comparison, sets
        /// Enabled from a case-insensitive match with "true", and stops; "TRUE" enables it, while
        /// "false" or "1" disables it. Null entries are skipped.
        /// </summary>
        private void UpdateLogicalFunction(ObservableCollection<ILogicalFunctionVM> funcCollection, IDataElement dataElem, String[] path)
        {
            foreach (var func in funcCollection)
            {
                if (func == null) continue;
                if (!func.Model.FunctionIdentifier.Equals(path[0], StringComparison.Ordinal)) continue;

                func.Enabled = dataElem.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                return;
            }
        }

        private void UpdateInterruptFunction(IDataElement dataElem, String path)
        {
            // Underscores become dots before the comparison with logical channel names, so a path
            // "a_b" is matched as "a.b".
            var innerPhysicalChanName = path.Replace('_', '.');

            foreach (var func in InterruptCollec)
            {
                if (func == null) continue;
                if (!func.Model.LogicalChannels.Any(chan => chan.Name.Equals(innerPhysicalChanName, StringComparison.Ordinal))) continue;

                // Any value other than exactly "0" enables the interrupt: "0" disables it, while
                // "1" or "2" enable it.
                func.Enabled = !dataElem.Value.Equals("0", StringComparison.Ordinal);
                return;
            }
        }
    }
}
