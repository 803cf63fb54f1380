using System;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>Matched Message with subcontrol values and result</summary>
    [ReleasedInterface]
    public interface IMessagePattern
    {
        /// <summary>Message level</summary>
        MessageType Type { get; set; }

        /// <summary>Internal Message key.</summary>
        string MessageKey { get; set; }

        /// <summary>String to match.</summary>
        string Message { get; set; }

        /// <summary>
        /// The answer given when this pattern matches a prompt.
        /// </summary>
        PromptResult Result { get; set; }

        /// <summary>Index of selected button</summary>
        int MultipleChoiceResult { get; set; }

        /// <summary>
        /// The selection applied to the prompt.
        /// </summary>
        PromptSelection Selection { get; set; }

        /// <summary>
        /// Values for controls inside the dialog.
        /// </summary>
        ISubControls SubControls { get; set; }

        /// <summary>
        /// If false, the pattern answers only one message.
        /// </summary>
        bool AllowMoreThenOnce { get; set; }

        /// <summary>
        /// If true, the message is still passed on after being answered.
        /// </summary>
        bool Forward { get; set; }
        
        /// <summary>
        /// If true, a pattern that never matches is accepted.
        /// </summary>
        bool IsOptional { get; set; }

        /// <summary>
        /// Match with message pattern
        /// </summary>
        bool Match(IMessagePattern mp);

        /// <summary>Load configuration.</summary>
        /// <param name="stConfig">Xml Configuration</param>
        void Load(string stConfig);
        /// <summary>Save configuration.</summary>
        /// <returns>Xml Configuration</returns>
        string Save();
    }
}
