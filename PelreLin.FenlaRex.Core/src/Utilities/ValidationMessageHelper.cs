// Written for this build: the family's validation helper (not shipped): adds the messages of a validation run to its result.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Message;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// Builds the message through the family's message factory (a general message, a compile message with its
    /// display level, or a message at a place in the source text) and adds it to the validation result.
    /// </summary>
    internal class ValidationMessageHelper : IValidationHelper2, IUtility
    {
        public void AddMessage(IValidationResult result, Severity severity, string text)
        {
            AddMessage(result, severity, text, Guid.Empty);
        }

        public void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            result.AddMessage(APEnvironment.MessageFactory.Create(severity, text, objectGuid));
        }

        public void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid, long displayLevel)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            result.AddMessage(APEnvironment.MessageFactory.Create(severity, text, objectGuid, checked((int)displayLevel)));
        }

        public void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid, long position, short positionOffset, short length)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            result.AddMessage(new Messages.PosGenernalMessage(severity, text, objectGuid, position, positionOffset, length));
        }

        /// <summary>Adds the modules' power budget as a power message (it carries only the power data).</summary>
        public void AddHWPowerMessage(IValidationResult result, Dictionary<Guid, IModulePowerInfo> powerInfos)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            result.AddMessage(new Messages.HWPowerMessage(powerInfos));
        }
    }
}
