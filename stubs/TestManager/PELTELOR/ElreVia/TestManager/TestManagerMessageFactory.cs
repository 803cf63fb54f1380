// Stand-in of the host's test manager plug-in (type TestManagerMessageFactory): a plain replacement so the test drivers compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Creates the test manager's messages; they belong to the category "Test Manager".</summary>
    [TypeGuid("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}")]
    public class TestManagerMessageFactory : ITestManagerMessageFactory
    {
        [TypeGuid("{82DB6AD3-7E45-415F-A317-12B0F839596E}")]
        private class Category : IMessageCategory
        {
            public string Text => "Test Manager";
            public Icon Icon => null;
        }

        private static readonly IMessageCategory s_category = new Category();

        public IMessage CreateTestManagerMessage(Severity severity, string stText)
        {
            return new TestManagerMessage(severity, stText);
        }

        public IConfigurationMessage CreateConfigurationMessage(Severity severity, string stText, string stConfigName, string stConfigValue)
        {
            return new ConfigurationMessage(severity, stText, stConfigName, stConfigValue);
        }

        public ISettingMessage CreateSettingMessage(Severity severity, string stText, string stSettingName, string stSettingValue)
        {
            return new SettingMessage(severity, stText, stSettingName, stSettingValue);
        }

        public IMessageCategory TestManagerMessageCategory => s_category;
    }
}
