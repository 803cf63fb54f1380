/*
 * Holds one language's diagnosis text: a brief message plus optional cause, condition, corrective
 * action and how-to-clear details. These are set from JSON through the key constants below or
 * through the six-argument constructor. ToString lays the details out as headed, tab-indented
 * sections and falls back to the brief message only when every detail is empty.
 */
using System.Text;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// A class for diagnostic message
    /// </summary>
    internal class DiagnosisMessage : IDiagnosisMessage
    {
        /// <summary>
        /// These strings are the JSON keys the properties below map to; changing one stops existing
        /// JSON data from filling that property.
        /// </summary>
        public const string LANGUAGE = "language";
        public const string BRIEF_MSG = "brief_msg";
        public const string CORRECTIVE_ACTION = "corrective_action";
        public const string CONDITION = "condition";
        public const string CAUSE = "cause";
        public const string HOW_TO_CLEAR = "how_to_clear";

        /// <summary>
        /// Needed for deserialization; every property stays null until the JSON or the other
        /// constructor sets it.
        /// </summary>
        public DiagnosisMessage()
        {

        }

        public DiagnosisMessage(string cause, string condition, string correctiveAction, string how2Clear,
                                string langId, string message)
            : this()
        {
            Cause = cause;
            Condition = condition;
            CorrectiveAction = correctiveAction;
            HowToClear = how2Clear;
            LanguageId = langId;
            Message = message;
        }

        #region Implementation for IDiagnosisMessage

        [JsonProperty(CAUSE)]
        public string Cause
        {
            get;
            private set;
        }

        [JsonProperty(CONDITION)]
        public string Condition
        {
            get;
            private set;
        }

        [JsonProperty(CORRECTIVE_ACTION)]
        public string CorrectiveAction
        {
            get;
            private set;
        }

        [JsonProperty(HOW_TO_CLEAR)]
        public string HowToClear
        {
            get;
            private set;
        }

        [JsonProperty(LANGUAGE)]
        public string LanguageId
        {
            get;
            private set;
        }

        [JsonProperty(BRIEF_MSG)]
        public string Message
        {
            get;
            private set;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Either a cause or a condition opens the trigger section. The condition is written
            // before the cause, each on its own tab-indented line, and a blank line closes the
            // section.
            if (!string.IsNullOrEmpty(Cause) || !string.IsNullOrEmpty(Condition))
            {
                sb.Append(Resources.TRIGGER_CONDTION_CAUSE);
                sb.Append('\n');
                if (!string.IsNullOrEmpty(Condition))
                {
                    sb.Append('\t');
                    sb.Append(Resources.CONDITION);
                    sb.Append(Condition);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(Cause))
                {
                    sb.Append('\t');
                    sb.Append(Resources.CAUSE);
                    sb.Append(Cause);
                    sb.Append('\n');
                }
                sb.Append('\n');
            }

            // Example: with only CorrectiveAction "Check cable", the output is the
            // corrective-action heading, a newline, a tab, "Check cable" and two newlines.
            if (!string.IsNullOrEmpty(CorrectiveAction))
            {
                sb.Append(Resources.CHECKING_METHOD_CORRECTIVE_ACTION);
                sb.Append('\n');
                sb.Append('\t');
                sb.Append(CorrectiveAction);
                sb.Append('\n');
                sb.Append('\n');
            }

            // The how-to-clear section is written last and has no trailing newline.
            if (!string.IsNullOrEmpty(HowToClear))
            {
                sb.Append(Resources.HOW_TO_CLEAR);
                sb.Append('\n');
                sb.Append('\t');
                sb.Append(HowToClear);
            }
            // The brief Message is returned only when no section was written, so a message with
            // any detail never shows its brief text here.
            if (sb.Length > 0)
            {
                return sb.ToString();
            }

            return Message;
        }
        #endregion
    }
}
