// Stand-in of the host's test manager plug-in (type MessagePatterns): a plain replacement so the test drivers compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>A list of message patterns, stored as XML text.</summary>
    public class MessagePatterns : IMessagePatterns
    {
        readonly List<IMessagePattern> _patterns = new List<IMessagePattern>();

        public void Add(IMessagePattern msg) => _patterns.Add(msg);
        public void RemoveAt(int index) => _patterns.RemoveAt(index);
        public void Clear() => _patterns.Clear();
        public int Count => _patterns.Count;

        public void Load(string stConfig)
        {
            _patterns.Clear();
            if (string.IsNullOrEmpty(stConfig))
                return;
            foreach (XElement e in XElement.Parse(stConfig).Elements("MessagePattern"))
            {
                var pattern = new MessagePattern();
                pattern.Load(e);
                _patterns.Add(pattern);
            }
        }

        public string Save() => new XElement("MessagePatterns", _patterns.Select(p => XElement.Parse(p.Save()))).ToString(SaveOptions.DisableFormatting);

        public IEnumerator<IMessagePattern> GetEnumerator() => _patterns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
