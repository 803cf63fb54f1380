/*
 * Pairs one RegisterType value with its description text. Both are read-only and fixed at
 * construction, so showing another register type takes a new instance.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// This class is defined for configure when Modbus access type select Register
    /// </summary>
    public class ModbusChannelRegisterItem : IModbusChannelRegisterItem
    {
        readonly RegisterType _registerType;

        readonly string _description;

        public RegisterType RegisterType
        {
            get
            {
                return _registerType;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModbusChannelRegisterItem(RegisterType registerType)
        {
            _registerType = registerType;
            // The description is looked up once here from the enum value, so later reads of
            // Description repeat no lookup.
            _description = Common.Utility.GetEnumDescription(registerType, false);
        }
    }
}
