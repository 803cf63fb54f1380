// Stand-in of the host's test manager plug-in (type MessagePattern): a plain replacement so the test drivers compile and run; not the real host.
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>An expected message and the answer to give it.</summary>
    public class MessagePattern : IMessagePattern
    {
        public MessageType Type { get; set; }
        public string MessageKey { get; set; }
        public string Message { get; set; }
        public PromptResult Result { get; set; }
        public int MultipleChoiceResult { get; set; }
        public PromptSelection Selection { get; set; }
        public ISubControls SubControls { get; set; } = new SubControls();
        public bool AllowMoreThenOnce { get; set; }
        public bool Forward { get; set; }
        public bool IsOptional { get; set; }

        /// <summary>
        /// Whether the message <paramref name="mp"/> is the one this pattern expects: by key where this pattern has
        /// one, else by type and text (this pattern's text may hold the wildcards * and ?).
        /// </summary>
        public bool Match(IMessagePattern mp)
        {
            if (mp == null)
                return false;
            if (!string.IsNullOrEmpty(MessageKey))
                return MessageKey == mp.MessageKey;
            if (Type != mp.Type)
                return false;
            string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(Message ?? "").Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(mp.Message ?? "", pattern, System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        public void Load(string stConfig) => Load(XElement.Parse(stConfig));

        public string Save() => ToXml().ToString(SaveOptions.DisableFormatting);

        internal void Load(XElement e)
        {
            Type = (MessageType)System.Enum.Parse(typeof(MessageType), (string)e.Attribute("Type") ?? "Error");
            MessageKey = (string)e.Attribute("Key");
            Message = (string)e.Attribute("Message");
            Result = (PromptResult)System.Enum.Parse(typeof(PromptResult), (string)e.Attribute("Result") ?? "OK");
            MultipleChoiceResult = (int?)e.Attribute("Choice") ?? 0;
            AllowMoreThenOnce = (bool?)e.Attribute("AllowMoreThenOnce") ?? false;
            Forward = (bool?)e.Attribute("Forward") ?? false;
            IsOptional = (bool?)e.Attribute("IsOptional") ?? false;
        }

        internal XElement ToXml()
        {
            return new XElement("MessagePattern",
                new XAttribute("Type", Type), new XAttribute("Key", MessageKey ?? ""), new XAttribute("Message", Message ?? ""),
                new XAttribute("Result", Result), new XAttribute("Choice", MultipleChoiceResult),
                new XAttribute("AllowMoreThenOnce", AllowMoreThenOnce), new XAttribute("Forward", Forward), new XAttribute("IsOptional", IsOptional));
        }
    }
}
