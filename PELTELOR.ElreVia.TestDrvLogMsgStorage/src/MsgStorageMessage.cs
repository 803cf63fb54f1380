// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia
{
    /// <summary>A message of the message storage as StoreMsgs filters and writes it.</summary>
    internal class MsgStorageMessage
    {
        public MsgStorageMessage(IMessage message, string stCategory)
        {
            Category = stCategory;
            Severity = message.Severity.ToString();
            Text = message.Text;
            IMessage4 message4 = message as IMessage4;
            Prefix = message4?.Prefix;
            Number = message4?.Number;
        }

        public string Category { get; }
        /// <summary>Name of the severity (e.g. "Error"), as the configuration names it.</summary>
        public string Severity { get; }
        public string Text { get; }
        public string Prefix { get; }
        public uint? Number { get; }

        /// <summary>One line: category, severity, key (when there is one) and text.</summary>
        public override string ToString()
        {
            string stKey = Prefix != null && Number.HasValue ? string.Format("{0}{1:d4} ", Prefix, Number) : string.Empty;
            return string.Format("[{0}] {1}: {2}{3}", Category, Severity, stKey, Text) + Environment.NewLine;
        }
    }
}
