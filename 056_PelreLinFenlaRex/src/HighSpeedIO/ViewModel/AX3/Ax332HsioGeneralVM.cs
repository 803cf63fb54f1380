/*
 * Presents a high-speed IO board configuration whose physical channels are split into two display
 * lists and whose counter mode is picked from a fixed set. The constructor subscribes to the
 * reload message so IsCounterModeEnabled is raised again on each reload, and Dispose removes that
 * subscription. During status initialization the stored counter mode is read from the model, and
 * each physical channel is routed by group and direction into LeftCollec or RightCollec;
 * ClearStatusData disposes and empties both lists. Setting SelectedMode writes the mode to the
 * model, disables counters that are now hidden, reloads the configuration data and then calls
 * Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    using System.Collections.ObjectModel;

    using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;

    public class Ax332HsioGeneralVM : HsioGenerViewModelBase
    {
        /// <summary>
        /// Backing list for LeftCollec: InitializeStatusData adds every group 0 channel and the
        /// group 1 inputs to it.
        /// </summary>
        private ObservableCollection<IPhysicalChannleVM> _leftCollec;

        /// <summary>
        /// Backing list for RightCollec: InitializeStatusData adds the group 1 channels whose type
        /// is not Input.
        /// </summary>
        private ObservableCollection<IPhysicalChannleVM> _rightCollec;

        /// <summary>
        /// Stays null until CounterModeList is first read, which then fills and caches it; being
        /// protected, a derived class may also assign it.
        /// </summary>
        protected IList<CounterModeType2> _counterModeList;

        /// <summary>
        /// InitializeStatusData assigns this field directly, so loading the stored mode does not
        /// run the setter's model write and reload.
        /// </summary>
        protected CounterModeType2 _selectedMode;

        #region Properties
        public ObservableCollection<IPhysicalChannleVM> LeftCollec
        {
            get
            {
                return _leftCollec;
            }

            private set
            {
                Set(ref _leftCollec, value);
            }
        }

        public ObservableCollection<IPhysicalChannleVM> RightCollec
        {
            get
            {
                return _rightCollec;
            }

            private set
            {
                Set(ref _rightCollec, value);
            }
        }

		#endregion;


		public Ax332HsioGeneralVM(IHighSpeedIOConfig highSpeedIoObject, IConnectorContext connectorContext, IEventMessenger eventMessenger)
            :base(highSpeedIoObject, connectorContext, eventMessenger)
        {
            // Both lists are created once here, and later code only clears them, so views bound to
            // them keep the same instances.
            LeftCollec = new ObservableCollection<IPhysicalChannleVM>();
            RightCollec = new ObservableCollection<IPhysicalChannleVM>();
            // Without a config object there is no messenger to subscribe to, so the handler is
            // skipped; Dispose uses ?. for the same case.
            if (highSpeedIoObject != null)
            {
                // Each reload message reaches OnReloadEvent, which makes bindings read
                // IsCounterModeEnabled again.
                highSpeedIoObject.EventMessenger.Register<ReloadEventArgs>(this, highSpeedIoObject.EventMessenger.ReloadEventToken, this.OnReloadEvent);
            }
        }


        /// <summary>
        /// This board reports SSI encoder support.
        /// </summary>
        public override bool SsiEncoderSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Virtual so a derived board can offer another set; IsValidCounterMode checks against this
        /// list, so a mode left out here makes ValidateCounterMode return an error.
        /// </summary>
        public virtual IList<CounterModeType2> CounterModeList
        {
            get
            {
                // Built on the first read with five modes and cached, so later reads return the
                // same list instance.
                return _counterModeList ?? (_counterModeList = new List<CounterModeType2>
                {
                    CounterModeType2.MODE_UD,
                    CounterModeType2.MODE_UDR,
                    CounterModeType2.MODE_UDRE,
                    CounterModeType2.MODE_UDRE2,
                    CounterModeType2.MODE_PAB,
                });
            }
        }

        public CounterModeType2 SelectedMode
        {
            get
            {
                return _selectedMode;
            }
            set
            {
                // Assigning the current value again does nothing, so the model write and reload
                // below run only on a real change.
                if(_selectedMode != value)
                {
                    Set(ref _selectedMode, value);
                    // The counter mode lives on IHighSpeedIOConfig3; a config object without it
                    // makes this setter throw InvalidCastException.
                    var model = _highSpeedIoObject as IHighSpeedIOConfig3;
                    if (model == null)
                    {
                        throw new InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
                    }

                    // The model stores the enum's integer value; InitializeStatusData casts it
                    // back to CounterModeType2 the same way.
                    model.SetCounterMode((int)value);
                    // Counters that are no longer visible are switched off before the
                    // configuration is reloaded; the returned flag is not used here.
                    UpdateCounterInstances();
                    var cc = _highSpeedIoObject as IConfigurableComponent;
                    if (cc == null)
                    {
                        throw new InvalidCastException("Failed to cast IHighSpeedIOConfig instance to IConfigurableComponent");
                    }
                    // The component reloads its configuration data first, and Reload then
                    // refreshes this view model from it.
                    cc.LoadConfigData();
                    Reload();
                }
            }
        }

        /// <summary>
        /// False when any counter or pulse output function returns a non-blank message from
        /// ValidateEnabled for its current Enabled value; entries that are not LogicalFunctionVM
        /// never block the mode.
        /// </summary>
        public bool IsCounterModeEnabled
        {
            get
            {
                //HSIO counter mode becomes read-only, if any of counter input is enabled
                if (CounterCollec.Any(counter => ((counter as LogicalFunctionVM) != null && !string.IsNullOrWhiteSpace(((LogicalFunctionVM)counter).ValidateEnabled(counter.Model.Enabled)))))
                {
                    return false;
                }

                //HSIO counter mode becomes read-only, if any of Pulse Output axis is enabled
                if (PoCollec.Any(counter => ((counter as LogicalFunctionVM) != null &&  !string.IsNullOrWhiteSpace(((LogicalFunctionVM)counter).ValidateEnabled(counter.Model.Enabled)))))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Disables each enabled counter whose channel id is not 0 and that is not visible, so
        /// channel 0 is never touched; for enabled counters on channels 0, 1 and 2 with only
        /// channel 2 hidden, channel 2 is disabled and the result is true.
        /// </summary>
        protected bool UpdateCounterInstances()
        {
            var hasAnythingChanged = false;

            // ToArray takes a fixed snapshot first, so setting Enabled inside the loop cannot
            // change which counters the loop walks.
            var counterVmsToDisable = CounterCollec.Where(counterVm => counterVm.Enabled && counterVm.Model.ChannelId != 0).ToArray();

            foreach (var counterVm in counterVmsToDisable)
            {
                if (!counterVm.IsVisible)
                {
                    counterVm.Enabled = false;
                    hasAnythingChanged = true;
                }
            }

            return hasAnythingChanged;
        }


        protected override void InitializeStatusData()
        {
            base.InitializeStatusData();

            var model = _highSpeedIoObject as IHighSpeedIOConfig3;
            // The field is set rather than the property, so nothing is written back to the model;
            // ValidateProperty then flags a stored mode that is not in CounterModeList.
            _selectedMode = (CounterModeType2)model.GetCounterMode();
            ValidateProperty("SelectedMode", _selectedMode);

            foreach (IPhysicalChannel physicalChannel in this._highSpeedIoObject.PhysicalChannels)
            {
                PhysicalChannelVM newChannel = new PhysicalChannelVM(physicalChannel, this._eventMessenger);

                // Group 0 goes left, group 1 inputs go left and other group 1 channels go right;
                // channels in any other group are added to neither list.
                switch (physicalChannel.GroupId)
                {
                    case 0:
                        LeftCollec.Add(newChannel);
                        break;
                    case 1:
                        if (physicalChannel.ChannelType == IOType.Input)
                        {
                            LeftCollec.Add(newChannel);
                        }
                        else
                        {
                            RightCollec.Add(newChannel);
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Counter functions are wrapped in CounterLogicalFunctionVM2 and added to CounterCollec
        /// here, every other type goes to the base handling, and a null function is ignored.
        /// </summary>
        protected override void InitializeConfigData(ILogicalFunction logicalFunction)
        {
            if (logicalFunction == null)
            {
                return;
            }

            if (logicalFunction.FunctionType == LogicalFunctionType.Cnt)
            {
                var vm = new CounterLogicalFunctionVM2(logicalFunction, this._highSpeedIoObject, _builtInIOGuid);
                CounterCollec.Add(vm);
                return;
            }

            base.InitializeConfigData(logicalFunction);
        }


        /// <summary>
        /// Returns an empty string for a mode in CounterModeList, otherwise the resource message
        /// formatted with the enum name; an undefined numeric value gives a null name.
        /// </summary>
        [PropertyValidate("SelectedMode")]
        public string ValidateCounterMode(CounterModeType2 value)
        {
            if (!IsValidCounterMode(value))
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.ERROR_MSG_HSIO_INVALID_COUNTER_MODE, Enum.GetName((typeof(CounterModeType2)), value));
            }
            return string.Empty;
        }

        protected virtual bool IsValidCounterMode(CounterModeType2 value)
        {
            return this.CounterModeList.Contains(value);
        }

        /// <summary>
        /// The items in each list are disposed before the list is emptied, so no view model is
        /// dropped without being disposed.
        /// </summary>
        protected override void ClearStatusData()
        {
            base.ClearStatusData();
            this.DisposeCollection(LeftCollec);
            this.DisposeCollection(RightCollec);
            LeftCollec.Clear();
            RightCollec.Clear();
        }


        private void OnReloadEvent(ReloadEventArgs eventArgs)
        {
            RaisePropertyChanged("IsCounterModeEnabled");
        }


        protected override void Dispose(bool disposing)
        {
            // Unsubscribes with the same token the constructor used, before base disposal runs.
            _highSpeedIoObject?.EventMessenger.Unregister<ReloadEventArgs>(this, _highSpeedIoObject.EventMessenger.ReloadEventToken);
            base.Dispose(disposing);
        }
    }
}
