/*
 * Carries a verification message about a single device property, holding its full and short text.
 * Every such message reports Error severity and does not deny saving.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.DeviceBinding.Verifiers
{
    public class DevicePropertyMessage : IDevicePropertyMessage, IVerifyMessage
    {
        public DevicePropertyMessage(
            string propertyName,
            string fullMessage,
            string shortMessage)
        {
            PropertyName = propertyName;
            FullMessage = fullMessage;
            ShortMessage = shortMessage;
        }

        public string PropertyName { get; private set; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity
        {
            // The severity is fixed, whatever the message text is.
            get { return Severity.Error; }
        }

        public bool IsDeniedSave
        {
            // This is always false, so these errors do not block saving.
            get { return false; }
        }
    }
}
