using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Flags so a pin's AcceptableType can allow several channel kinds, e.g. Counter_A | Counter_B
    /// = 24.
    /// </summary>
    [Flags]
    public enum LogicalChannelType : long // long since this build: 056 names more kinds than 32 bits hold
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
        Counter_Enable = 1 << 20,

        // Added for this build: the channel kinds that part 056 (the editors of another version of this enum) names
        // and that none above means; each is a bit of its own (after the 21 above, so their values stay). The
        // other names 056 uses for the kinds above were pointed at the names above.
        CoincidentOutput = 1L << 21,
        DigitalInput = 1L << 22,
        DigitalOutput = 1L << 23,
        LineA = 1L << 24,
        LineB = 1L << 25,
        SsiClkSlaver = 1L << 26,
        SSITRIGGER = 1L << 27,
        AXIS1_PULSE_OUTPUT = 1L << 28,
        AXIS2_PULSE_OUTPUT = 1L << 29,
        PO0 = 1L << 30,
        PO1 = 1L << 31,
        PO2 = 1L << 32,
        PO3 = 1L << 33,
        PO_ERROR = 1L << 34,
        CounterUpAndDown = 1L << 35,
        CC_UP2 = 1L << 36,
        CC_DOWN2 = 1L << 37,
        CC_CLEAR = 1L << 38,
        ExternalTrigger = 1L << 39,
        ExternalTriggerDisable = 1L << 40,
        ExternalTriggerRising = 1L << 41,
        COUNTER_ID = 1L << 42,
        COUNTER_CAP0 = 1L << 43,
        COUNTER_CMP0 = 1L << 44,
        AuxAIChannel = 1L << 45,
        TempAIChannel = 1L << 46
    }
}
