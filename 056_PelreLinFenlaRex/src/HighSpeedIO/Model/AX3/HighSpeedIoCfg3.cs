/*
 * Adds a counter mode setting to the configuration and rebuilds the physical channel list, along
 * with every high-speed counter's channels, whenever the mode is loaded or set.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO.AX3.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class HighSpeedIoCfg3 : HighSpeedIoCfg2, IHighSpeedIOConfig3
    {
        #region Constants
        private const long COUNTER_MODE_PARAMETER_ID = 10;
        private const int COUNTER_MODE_CONN_ID = 0;
        #endregion

        #region Fields
        protected CounterMode _counterMode;
        #endregion
        #region Constructors
        public HighSpeedIoCfg3(IDeviceObject hsioDevObj)
            : base(hsioDevObj)
        {
            _counterMode = new CounterMode(this, COUNTER_MODE_CONN_ID, COUNTER_MODE_PARAMETER_ID);
        }
        #endregion
        #region Methods
        public override bool LoadConfigData()
        {
            // The order is mode, then channels, then the base load, so the base load runs with the
            // channel list built for the loaded mode.
            _counterMode.LoadConfigData();
            UpdateChannels();
            return base.LoadConfigData();
        }

        public int GetCounterMode()
        {
            return (int)_counterMode.Value;
        }

        public void SetCounterMode(int mode)
        {
            // The int is cast straight to CounterModeType2, so callers pass the enum's numeric
            // value; GetCounterMode returns it the same way.
            _counterMode.Value = (CounterModeType2)mode;
            UpdateChannels();
        }

        /// <summary>
        /// The channels may be different between 1-Edge and 2-Edge mode.
        /// </summary>
        private void UpdateChannels()
        {
            // Replaces PhysicalChannels as a whole, then lets each IHighSpeedCounter2 function
            // refresh against the new list; other function types are left alone.
            PhysicalChannels = _configParser.GetPhysicalChannels(this);
            foreach (var func in LogicalFunctionList)
            {
                if (func is IHighSpeedCounter2 hsCounter)
                {
                    hsCounter.UpdateChannels();
                }
            }
        }
        #endregion
    }
}
