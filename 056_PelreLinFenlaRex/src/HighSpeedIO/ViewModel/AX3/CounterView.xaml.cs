/*
 * Groups everything displayed for one counter logical function: the mode settings, the encoder
 * axis and the live online values. All three are built in the constructor from the same logical
 * function, which must implement IHighSpeedCounter. The online monitor reads the device object
 * found at the function identifier with "/Axis" appended. Reload refreshes the mode and encoder
 * parts, and Dispose releases the mode and monitor view models.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class CounterParameterVM : IDisposable
    {
        private bool _disposed;
        public string CounterHeader { get; set; } = "Counter";

        public CounterParameterVM(IHighSpeedIOConfig highSpeedIOConfig, ILogicalFunction logicalFunc)
        {
            LogicFunction = logicalFunc;
            var counterConfig = logicalFunc as IHighSpeedCounter;
            // The creator decides from the channel which counter modes are offered.
            CounterMode = CounterModeViewModeCreator.Create(counterConfig);
            EncoderAxisUserControlVM = new EncoderAxisVM(counterConfig.FreeEncoderAxis, counterConfig);
            var deviceObject = highSpeedIOConfig.GetDeviceObjectToRead(logicalFunc.FunctionIdentifier + "/Axis", true);
            OnlineMonitorVM = new OnlineMonitorVM(deviceObject);
        }

        internal void Reload()
        {
            // The online monitor is not reloaded here. It updates itself from login events and
            // monitoring cycles.
            CounterMode.Reload();
            EncoderAxisUserControlVM.Reload();
        }

        public CounterModeVM CounterMode { get; set; }
        public EncoderAxisVM EncoderAxisUserControlVM { get; set; }
        public OnlineMonitorVM OnlineMonitorVM { get; set; }
        public ILogicalFunction LogicFunction { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                CounterMode.Dispose();
                if (OnlineMonitorVM != null)
                {
                    OnlineMonitorVM.Dispose();
                }

                // The logical function reference is cleared, so counters that have been disposed
                // cannot be matched against it again.
                LogicFunction = null;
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
