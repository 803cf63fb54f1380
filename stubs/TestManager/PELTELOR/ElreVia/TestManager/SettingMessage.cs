// Stand-in of the host's test manager plug-in (type SettingMessage): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>A message about one setting of the test manager and its value.</summary>
    public class SettingMessage : TestManagerMessage, ISettingMessage
    {
        public SettingMessage(Severity severity, string stText, string stName, string stValue)
            : base(severity, stText)
        {
            Name = stName;
            Value = stValue;
        }

        public string Name { get; }
        public string Value { get; }
    }
}
