/*
 * Pairs an ErrorHandling value with its display text, resolved once at construction through the
 * static GetErrorHandlingText, which callers can also use on its own.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ModbusChannelErrorHandlingItem : ObservableObject
    {
        private readonly ErrorHandling _errorHandling;
        private readonly string _description;

        public ModbusChannelErrorHandlingItem(ErrorHandling errorHandling)
        {
            _errorHandling = errorHandling;
            _description = GetErrorHandlingText(errorHandling);
        }

        public ErrorHandling ErrorHandling
        {
            get => _errorHandling;
        }

        public string Description
        {
            get => _description;
        }
        /// <summary>
        /// Maps KeepLastValue and SetZero to their resource strings; any other value returns null,
        /// which then becomes the item's Description.
        /// </summary>
        public static string GetErrorHandlingText(ErrorHandling errorHandling)
        {
            string text = null;
            switch (errorHandling)
            {
                case ErrorHandling.KeepLastValue:
                    text = Resources.CHANNEL_ERROR_HANDING_KEEP_LAST_VALUE;
                    break;
                case ErrorHandling.SetZero:
                    text = Resources.CHANNEL_ERROR_HANDING_SET_ZERO;
                    break;
                default:
                    break;
            }
            return text;
        }
    }
}
