/*
 * Declares a pin-selection contract that raises property-change notifications, plus enums giving a
 * pin's I/O direction and signal kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    public interface IPinSelectionDataVM : INotifyPropertyChanged
    {
        int FunctionValue { get; }
        IList<string> AvailablePins { get; }
        String CurrentSelectedPin { get; set; }
    }

    public enum PinIOType
    {
        Unknown = 0,
        Input = 1,
        Output = 2,
        /// <summary>
        /// The value 3 equals Input (1) combined bitwise with Output (2).
        /// </summary>
        InOut = 3,
    }

    public enum PinSignalType
    {
        Digital = 0,
        Analogy = 1
    }
}
