using System;
using System.Linq;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// One polling channel. A read-only or write-only function code leaves the other side's fields
    /// unused.
    /// </summary>
    public interface IModbusChannelItem
    {
        /// <summary>
        /// the parameter id
        /// </summary>
        UInt32 ParamID { get; set; }

        /// <summary>
        /// the line id (or the number of channel)
        /// </summary>
        Int32 LineId { get; set; }

        /// <summary>
        /// Enable or disable this channel.
        /// </summary>
        bool IsChannelEnabled { get; }

        /// <summary>
        /// the channel name
        /// </summary>
        String ChannelName { get; }

        /// <summary>
        /// the function code
        /// </summary>
        FCAccessType AccessType { get; }

        /// <summary>
        /// the trigger type, including cyclic task, R_TRIG and one time application
        /// </summary>
        TriggerType TriggerType { get; }

        /// <summary>
        /// the cycle time if the trigger type is cyclic task. The default value is 100(ms)
        /// </summary>
        Int32 CycleTime { get; }

        /// <summary>
        /// Description of channel
        /// </summary>
        String Comment { get; }

        /// <summary>
        /// The read offset. A field polling channel function can combine up to 100 logical PLC addresses. If it is read holding register, the ReadOffset is the holding register address.
        /// </summary>
        UInt32 ReadOffset { get; }

        /// <summary>
        /// The read length. If it is reading the coil function code, the length unit is bit, otherwise, the length unit is word (16 bits)
        /// </summary>
        Int32 ReadLength { get; }

        /// <summary>
        /// ErrorHandling from the enum
        /// </summary>
        ErrorHandling ErrorHandling { get; }

        /// <summary>
        /// The write offset. If it is WriteSingleCoil, the WriteOffset is the coil address. If it is WriteSingleRegister, the WriteOffset is the holding register address.
        /// </summary>
        UInt32 WriteOffset { get; }

        /// <summary>
        /// The write length. The unit is similar to the reading length, the unit of the coil function code is bit, and the other function code is word (16 bits), but usually the unit of device mapping is commonly used in word. 
        /// For example, (0x10)Write Multiple Registers are used to write data into continuous address space. The function code refers to the holding register (HR) of the slave, so the write length refers to the words of HR. 
        /// If HR 100 is a 32-bit DINT, and HR100 is mapped to MW0 of the master station, the value of the write length must be greater than or equal to 2.
        /// </summary>
        Int32 WriteLength { get; }
    }
}
