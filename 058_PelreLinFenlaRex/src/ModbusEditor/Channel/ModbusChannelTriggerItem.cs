/*
 * Pairs one TriggerType with its display text from Resources, both set once in the constructor and
 * read-only afterwards. The text comes from GetTriggerText, which is static and can be called
 * without an item.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Although it derives from ObservableObject, it raises no change events, because both fields
    /// are readonly and never change after construction.
    /// </summary>
    public class ModbusChannelTriggerItem : ObservableObject
    {
        readonly TriggerType _triggerType;

        readonly string _description;

        public TriggerType TriggerType
        {
            get
            {
                return _triggerType;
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
        public ModbusChannelTriggerItem(TriggerType triggerType)
        {
            _triggerType = triggerType;
            _description = GetTriggerText(triggerType);
        }

        /// <summary>
        /// This function is used to get trigger text
        /// </summary>
        /// <param name="triggerType"></param>
        /// <returns></returns>
        public static string GetTriggerText(TriggerType triggerType)
        {
            // A TriggerType other than CYCLIC, RISING_EDGE or APPLICATION matches no case, so the
            // method returns null and Description stays null.
            string text = null;
            switch (triggerType)
            {
                case TriggerType.CYCLIC:
                    text =  Resources.CHANNEL_TRIGGER_CYCLIC;
                    break;
                case TriggerType.RISING_EDGE:
                    text =  Resources.CHANNEL_TRIGGER_RISING_EDGE;
                    break;
                case TriggerType.APPLICATION:
                    text =  Resources.CHANNEL_TRIGGER_APPLICATION;
                    break;
            }
            return text;
        }

    }
}
