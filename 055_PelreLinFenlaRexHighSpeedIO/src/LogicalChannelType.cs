using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Flags so a pin's AcceptableType can allow several channel kinds, e.g. Counter_A | Counter_B
    /// = 24.
    /// </summary>
    [Flags]
    public enum LogicalChannelType
    {
        /// <summary>
        /// invalid type
        /// </summary>
        None = 0,

        /// <summary>
        /// SSI Data
        /// </summary>
        SSI_Data = 1 << 0,    //1

        /// <summary>
        /// SSI_Clock
        /// </summary>
        SSI_Clock = 1 << 1, //2

        /// <summary>
        /// External Interrupt 
        /// </summary>
        Interrupt = 1 << 2, //4

        /// <summary>
        /// Phase A of a counter input.
        /// </summary>
        Counter_A = 1 << 3, //8

        /// <summary>
        /// Phase B of a counter input.
        /// </summary>
        Counter_B = 1 << 4, //16

        /// <summary>
        /// Zero or index pulse of a counter, value 32.
        /// </summary>
        Counter_Z = 1 << 5,

        /// <summary>
        /// Timer
        /// </summary>
        Timer = 1 << 6,

        /// <summary>
        /// capture
        /// </summary>
        Capture = 1 << 7,

        /// <summary>
        /// Compare
        /// </summary>
        Compare = 1 << 8,

        /// <summary>
        /// PO Axis LSP Limit signal, pulse output
        /// </summary>
        PO_Axis_LSP = 1 << 9,

        /// <summary>
        /// PO Axis LSN Limit signal, pulse output
        /// </summary>
        PO_Axis_LSN = 1 << 10,

        /// <summary>
        /// PO Axis Z phase, pulse output
        /// </summary>
        PO_Axis_Z = 1 << 11,

        /// <summary>
        /// PO Axis Dog Limit signal
        /// </summary>
        PO_Axis_DOG = 1 << 12,

        /// <summary>
        /// PO Axis feedback signal: Phase A
        /// </summary>
        PO_Axis_A = 1 << 13,

        /// <summary>
        /// PO Axis feedback signal: Phase B
        /// </summary>
        PO_Axis_B = 1 << 14,

        /// <summary>
        /// SSI Data in Digital IO device
        /// </summary>
        SSI_Data_DIO = 1 << 15,

        /// <summary>
        /// v0.2.0.0
        /// </summary>
        Counter_UpDown = 1 << 16,

        /// <summary>
        /// v0.3.0.0
        /// </summary>
        Counter_Up = 1 << 17,

        /// <summary>
        /// v0.3.0.0
        /// </summary>
        Counter_Down = 1 << 18,

        /// <summary>
        /// v0.3.0.0
        /// </summary>
        Counter_Reset = 1 << 19,
        
        /// <summary>
        /// v0.3.0.0
        /// </summary>
        Counter_Enable = 1 << 20
    }
}
