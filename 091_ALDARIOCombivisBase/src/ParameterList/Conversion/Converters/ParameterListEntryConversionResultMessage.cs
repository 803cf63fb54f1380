/*
 * Holds one log record of a parameter-list conversion: the action taken, the old and new parameter
 * names, an optional note and a severity. ToString builds the user text from a localized template
 * chosen by the action.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListEntryConversionResultMessage
    {
        public ParameterListEntryConversionAction PerformedAction { get; set; }

        public string AdditionalMessage { get; set; }

        public string OldParameterName { get; set; }

        public string NewParameterName { get; set; }

        public Severity Severity { get; set; }

        public ParameterListEntryConversionResultMessage(ParameterListEntryConversionAction performedAction, string additionalMessage, string oldName, string newName, Severity severity)
        {
            PerformedAction = performedAction;
            AdditionalMessage = additionalMessage;
            OldParameterName = oldName;
            NewParameterName = newName;
            Severity = severity;
        }

        public override string ToString()
        {
            string messageText;
            // Each action selects its own resource template, and the names are passed as {0} and
            // {1}, so the template decides which of them appear. Any action outside the five
            // listed throws ArgumentException.
            switch (PerformedAction)
            {
                case ParameterListEntryConversionAction.Converted:
                    messageText = ParameterListConversionResources.rsMessageParameterConverted;
                    break;
                case ParameterListEntryConversionAction.Copied:
                    messageText = ParameterListConversionResources.rsMessageParameterCopied;
                    break;
                case ParameterListEntryConversionAction.Inserted:
                    messageText = ParameterListConversionResources.rsMessageParameterInserted;
                    break;
                case ParameterListEntryConversionAction.Skipped:
                    messageText = ParameterListConversionResources.rsMessageParameterSkipped;
                    break;
                case ParameterListEntryConversionAction.Unconvertable:
                    messageText = ParameterListConversionResources.rsMessageParameterUnconvertable;
                    break;
                default:
                    throw new ArgumentException("Invalid Action: " + PerformedAction.ToString(), PerformedAction.ToString());
            }
            // The note is added only when it is non-empty, as a trailing " ({2})" placeholder. For
            // example, a Copied record with note "x" reads as the Copied template followed by "
            // (x)".
            if (!string.IsNullOrEmpty(AdditionalMessage))
            {
                messageText += " ({2})";
            }
            return string.Format(messageText, OldParameterName, NewParameterName, AdditionalMessage);
        }
    }
}
