using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// 驗證結果
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        /// <summary>
        /// Messages starts as an empty list and has no setter, so it is never null and callers add
        /// to it rather than replace it.
        /// </summary>
        public ValidationResult()
        {
            Messages = new List<IMessage>();
        }

        /// <summary>
        /// Append a single IMessage to the end of the sequence.
        /// </summary>
        /// <param name="message">The object to append. </param>
        public void AddMessage(IMessage message)
        {
            // Messages are kept in the order they were added, and duplicates are kept.
            Messages.Add(message);
        }

        /// <summary>
        /// 訊息集合
        /// </summary>
        public IList<IMessage> Messages { get; }
    }
}
