/*
 * Specialises the Ax332 general settings view model for a device without SSI encoder support: it
 * narrows the counter mode list and splits physical channels into five observable collections for
 * display. The five collections are created once in the constructor and are afterwards only
 * emptied and refilled, so bindings to them keep the same instances. InitializeStatusData drives
 * the work. It clears everything and reads the counter mode from the configuration. It then wraps
 * each physical channel in a PhysicalChannelVM and hands it to TryGetTargetCollection, which picks
 * the collection from the group, the channel number's parity and the direction.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using GalaSoft.MvvmLight.Messaging;
    using Model;

    /// <summary>
    /// A view model for the AX2 high speed IO general settings
    /// </summary>
    public class Ax2HsioGeneralVm : Ax332HsioGeneralVM
    {
        /// <summary>
        /// Backing fields for the five channel lists. They are assigned only through the private
        /// setters in the constructor, after which only their contents change.
        /// </summary>
        private ObservableCollection<IPhysicalChannleVM> _encoderCollec;
        private ObservableCollection<IPhysicalChannleVM> _inputLowCollec;
        private ObservableCollection<IPhysicalChannleVM> _inputHighCollec;
        private ObservableCollection<IPhysicalChannleVM> _outputLowCollec;
        private ObservableCollection<IPhysicalChannleVM> _outputHighCollec;

        /// <summary>
        /// The collection of encoder counter (group 0) physical channels
        /// </summary>
        public ObservableCollection<IPhysicalChannleVM> EncoderCollec
        {
            get
            {
                return this._encoderCollec;
            }
            private set
            {
                this.Set(ref this._encoderCollec, value);
            }
        }

        /// <summary>
        /// The collection of input low group (group 1) physical channels
        /// </summary>
        public ObservableCollection<IPhysicalChannleVM> InputLowCollec
        {
            get
            {
                return _inputLowCollec;
            }
            private set
            {
                this.Set(ref this._inputLowCollec, value);
            }
        }

        /// <summary>
        /// The collection of input high group (group 2) physical channels
        /// </summary>
        public ObservableCollection<IPhysicalChannleVM> InputHighCollec
        {
            get
            {
                return _inputHighCollec;
            }
            private set
            {
                this.Set(ref this._inputHighCollec, value);
            }
        }

        /// <summary>
        /// The collection of output low group (group 3) physical channels
        /// </summary>
        public ObservableCollection<IPhysicalChannleVM> OutputLowCollec
        {
            get
            {
                return _outputLowCollec;
            }
            private set
            {
                this.Set(ref this._outputLowCollec, value);
            }
        }

        /// <summary>
        /// The collection of output high group (group 4) physical channels
        /// </summary>
        public ObservableCollection<IPhysicalChannleVM> OutputHighCollec
        {
            get
            {
                return _outputHighCollec;
            }
            private set
            {
                this.Set(ref this._outputHighCollec, value);
            }
        }

        /// <summary>
        /// All five collections start empty; InitializeStatusData fills them.
        /// </summary>
        internal Ax2HsioGeneralVm(IHighSpeedIOConfig highSpeedIoObject,  IConnectorContext connectorContext, IEventMessenger eventMessenger)
            : base(highSpeedIoObject, connectorContext, eventMessenger)
        {
            this.EncoderCollec = new ObservableCollection<IPhysicalChannleVM>();
            this.InputLowCollec = new ObservableCollection<IPhysicalChannleVM>();
            this.InputHighCollec = new ObservableCollection<IPhysicalChannleVM>();
            this.OutputLowCollec = new ObservableCollection<IPhysicalChannleVM>();
            this.OutputHighCollec = new ObservableCollection<IPhysicalChannleVM>();
        }

        /// <summary>
        /// Overrides the base flag with a constant false for this view model.
        /// </summary>
        public override bool SsiEncoderSupported
        {
            get
            {
                return false;
            }
        }

        public override IList<CounterModeType2> CounterModeList
        {
            get
            {
                // The list is built on first access and cached in the base field _counterModeList,
                // so later reads return the same instance. This type offers five counter modes,
                // from MODE_UD to MODE_PAB.
                return this._counterModeList ?? (this._counterModeList = new List<CounterModeType2>()
                {
                    CounterModeType2.MODE_UD,
                    CounterModeType2.MODE_UDR,
                    CounterModeType2.MODE_UDRE2,
                    CounterModeType2.MODE_UDRE3,
                    CounterModeType2.MODE_PAB
                });
            }
        }

        /// <summary>
        /// Clear displayed data collection
        /// </summary>
        protected override void ClearStatusData()
        {
            // Base data is cleared first, then the five local collections, so a reinitialization
            // starts from empty lists instead of appending duplicates.
            base.ClearStatusData();

            this.EncoderCollec.Clear();
            this.InputLowCollec.Clear();
            this.InputHighCollec.Clear();
            this.OutputLowCollec.Clear();
            this.OutputHighCollec.Clear();
        }

        /// <summary>
        /// Initialize all status data
        /// </summary>
        protected override void InitializeStatusData()
        {
            // Clearing first means calling this again rebuilds the channel lists rather than
            // adding to them.
            ClearStatusData();
            IHighSpeedIOConfig3 config = this._highSpeedIoObject as IHighSpeedIOConfig3;

            if (config == null)
            {
                // The counter mode is only read through IHighSpeedIOConfig3, so a configuration
                // lacking it stops initialization before any channel is added.
                throw new System.InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");
            }

            // Assigning the field bypasses the SelectedMode property setter, which is why
            // validation is invoked by hand on the next line.
            this._selectedMode = (CounterModeType2)config.GetCounterMode();
            ValidateProperty("SelectedMode", this._selectedMode); // proper client error validation
            
            ObservableCollection<IPhysicalChannleVM> targetCollection;
            foreach (IPhysicalChannel physicalChannel in this._highSpeedIoObject.PhysicalChannels)
            {
                // A view model is created for every channel, but only channels that
                // TryGetTargetCollection routes are added; the others are dropped.
                PhysicalChannelVM currentVM = new PhysicalChannelVM(physicalChannel, this._eventMessenger);
                if (this.TryGetTargetCollection(physicalChannel, out targetCollection))
                {
                    targetCollection?.Add(currentVM);
                }
            }
        }

        /// <summary>
        /// Group 0 always goes to EncoderCollec, whatever the channel number or direction. For any
        /// other group, an even ChannelId selects the low collections and an odd one the high ones,
        /// and ChannelType then picks input or output. For example, group 1, channel 4, Output goes
        /// to OutputLowCollec, and group 2, channel 3, Input goes to InputHighCollec. A channel
        /// whose type is neither Input nor Output returns false with a null collection.
        /// </summary>
        private bool TryGetTargetCollection(IPhysicalChannel physicalChannel, out ObservableCollection<IPhysicalChannleVM> targetCollection)
        {
            targetCollection = null;

            if (physicalChannel.GroupId == 0)
            {
                targetCollection = this.EncoderCollec;
                return true;
            }
            
            if (physicalChannel.ChannelId % 2 == 0)
            {
                if (physicalChannel.ChannelType == IOType.Input)
                {
                    targetCollection = this.InputLowCollec;
                    return true;
                }

                if (physicalChannel.ChannelType == IOType.Output)
                {
                    targetCollection = this.OutputLowCollec;
                    return true;
                }

                return false;
            }

            if (physicalChannel.ChannelType == IOType.Input)
            {
                targetCollection = this.InputHighCollec;
                return true;
            }

            if (physicalChannel.ChannelType == IOType.Output)
            {
                targetCollection = this.OutputHighCollec;
                return true;
            }

            return false;
        }
    }
}
