// Stand-in of the host's test manager plug-in (type ConfigurationMessage): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>A message about one configuration entry of a test action and its value.</summary>
    public class ConfigurationMessage : TestManagerMessage, IConfigurationMessage
    {
        public ConfigurationMessage(Severity severity, string stText, string stName, string stValue)
            : base(severity, stText)
        {
            Name = stName;
            Value = stValue;
        }

        public string Name { get; }
        public string Value { get; }
    }
}
