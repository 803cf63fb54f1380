/*
 * Wraps one function-code access type with its display text, looked up once in the constructor
 * from the FCAccess singleton; both values stay read-only afterwards.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ModbusChannelAccessTypeItem : ObservableObject, IModbusChannelAccessTypeItem
    {
        public ModbusChannelAccessTypeItem(FCAccessType accessType)
        {
            _accessType = accessType;
            _description = FCAccess.Instance.GetAccessTypeText(accessType, true);

        }

        public FCAccessType AccessType
        {
            get => _accessType;
        }

        public string Description
        {
            get => _description;
        }

        private readonly FCAccessType _accessType;
        private readonly string _description;
    }
}
