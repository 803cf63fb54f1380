/*
 * Maps each Modbus access type to the categories the channel editor tests, such as read, write,
 * coil (bit) or register access, and builds the display name for that access type. Every check is
 * a pure comparison on the enum value and keeps no state, so one instance serves all callers.
 * Read-write types count as both read and write, and the Customize variants are grouped with their
 * standard counterparts. GetAccessTypeText can append the numeric code, written in decimal or
 * hexadecimal depending on its size.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class FCAccess : IFCAccess
    {
        private const string FUNCTION_CODE = "Function Code";
        private static FCAccess _instance;
        /// <summary>
        /// Created on first access and then reused; the constructor stays public, so separate
        /// instances can still be made.
        /// </summary>
        public static FCAccess Instance => _instance ?? (_instance = new FCAccess());

        /// <summary>
        /// Both read-write types are in this list and in CheckWriteAccess, so one channel can pass
        /// both checks.
        /// </summary>
        public bool CheckReadAccess(FCAccessType accessType)
        {
            return accessType == FCAccessType.ReadCoils ||
                accessType == FCAccessType.ReadDiscreteInputs ||
                accessType == FCAccessType.ReadHoldingRegisters ||
                accessType == FCAccessType.ReadInputRegisters ||
                accessType == FCAccessType.ReadWriteMultipleRegisters ||
                accessType == FCAccessType.CustomizeReadCoils ||
                accessType == FCAccessType.CustomizeReadRegisters ||
                accessType == FCAccessType.CustomizeReadWriteRegisters;
        }

        public bool CheckWriteAccess(FCAccessType accessType)
        {
            return accessType == FCAccessType.WriteSingleCoil ||
                accessType == FCAccessType.WriteSingleRegister ||
                accessType == FCAccessType.WriteMultipleCoils ||
                accessType == FCAccessType.WriteMultipleRegisters ||
                accessType == FCAccessType.ReadWriteMultipleRegisters ||
                accessType == FCAccessType.CustomizeWriteCoils ||
                accessType == FCAccessType.CustomizeWriteRegisters ||
                accessType == FCAccessType.CustomizeReadWriteRegisters;
        }

        /// <summary>
        /// Only the CYCLIC trigger returns true; every other trigger value, including unknown ones,
        /// returns false.
        /// </summary>
        public bool CheckTimeAccess(TriggerType triggerType)
        {
            switch (triggerType)
            {
                case TriggerType.CYCLIC:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Works by exclusion: only the two single-item write types return false, so read types and
        /// unrecognised values return true.
        /// </summary>
        public bool CheckWriteLengthAccess(FCAccessType accessType)
        {
            if (accessType == FCAccessType.WriteSingleCoil ||
                accessType == FCAccessType.WriteSingleRegister)
                return false;

            return true;
        }

        /// <summary>
        /// Bit access covers coils and discrete inputs, for both reading and writing, whether
        /// standard or customised.
        /// </summary>
        public bool CheckReadOrWriteBitAccess(FCAccessType accessType)
        {
            return accessType == FCAccessType.ReadCoils ||
                accessType == FCAccessType.ReadDiscreteInputs ||
                accessType == FCAccessType.WriteSingleCoil ||
                accessType == FCAccessType.WriteMultipleCoils ||
                accessType == FCAccessType.CustomizeReadCoils ||
                accessType == FCAccessType.CustomizeWriteCoils;
        }

        public bool CheckWriteCoil(FCAccessType accessType)
        {
            switch (accessType)
            {
                case FCAccessType.WriteSingleCoil:
                case FCAccessType.WriteMultipleCoils:
                case FCAccessType.CustomizeWriteCoils:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The read-write register types are not listed here, so they return false even though
        /// CheckWriteAccess accepts them.
        /// </summary>
        public bool CheckWriteRegister(FCAccessType accessType)
        {
            switch (accessType)
            {
                case FCAccessType.WriteSingleRegister:
                case FCAccessType.WriteMultipleRegisters:
                case FCAccessType.CustomizeWriteRegisters:
                    return true;
                default:
                    return false;
            }
        }

        public string GetAccessTypeText(FCAccessType accessType, bool includeFuncCode)
        {
            string fcText;
            switch (accessType)
            {
                case FCAccessType.ReadCoils:
                // The customised coil read shares its label with the standard one, so the two can
                // only be told apart by the function-code suffix.
                case FCAccessType.CustomizeReadCoils:
                    fcText = "Read Coils";
                    break;
                case FCAccessType.ReadDiscreteInputs:
                    fcText = "Read Discrete Inputs";
                    break;
                case FCAccessType.ReadHoldingRegisters:
                    fcText = "Read Holding Registers";
                    break;
                case FCAccessType.ReadInputRegisters:
                    fcText = "Read Input Registers";
                    break;
                case FCAccessType.WriteSingleCoil:
                    fcText = "Write Single Coil";
                    break;
                case FCAccessType.WriteSingleRegister:
                    fcText = "Write Single Register";
                    break;
                case FCAccessType.WriteMultipleCoils:
                    fcText = "Write Multiple Coils";
                    break;
                case FCAccessType.WriteMultipleRegisters:
                    fcText = "Write Multiple Registers";
                    break;
                case FCAccessType.ReadWriteMultipleRegisters:
                    fcText = "Read/Write Multiple Registers";
                    break;
                case FCAccessType.CustomizeReadRegisters:
                    fcText = "Read Registers";
                    break;
                case FCAccessType.CustomizeWriteCoils:
                    fcText = "Write Coils";
                    break;
                case FCAccessType.CustomizeWriteRegisters:
                    fcText = "Write Registers";
                    break;
                case FCAccessType.CustomizeReadWriteRegisters:
                    fcText = "Read/Write Registers";
                    break;
                // Unrecognised values still get the numeric suffix when includeFuncCode is set,
                // for example "Unknown FC (Function Code 99)".
                default:
                    fcText = @"Unknown FC";
                    break;
            }
            if (includeFuncCode)
            {
                // Values up to 23 print in decimal and larger ones in hexadecimal, so 16 gives
                // "16" while 100 gives "0x64".
                var fu = (int)accessType > 23 ? string.Format(CultureInfo.CurrentUICulture, "0x{0:X}", (int)accessType) : ((int)accessType).ToString();
                return string.Format(CultureInfo.CurrentUICulture, "{0} ({1} {2})", fcText, FUNCTION_CODE, fu);
            }
            else
            {
                return $"{fcText}";
            }
        }
    }
}
