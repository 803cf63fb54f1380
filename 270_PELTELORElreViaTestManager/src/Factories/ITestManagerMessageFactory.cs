using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    /// <summary>
    /// Creates messages of the test manager category.
    /// </summary>
    [ReleasedInterface]
    public interface ITestManagerMessageFactory
    {
        /// <summary>Create a message of category <see cref="TestManagerMessageCategory"/>. Severity must be one of Message, Warning, Error.</summary>
        /// <param name="severity">Message severity</param>
        /// <param name="stText">Message text</param>
        IMessage CreateTestManagerMessage(Severity severity, string stText);

        /// <summary>
        /// Carries the name and value of the configuration entry the message concerns.
        /// </summary>
        IConfigurationMessage CreateConfigurationMessage(Severity severity, string stText, string stConfigName, string stConfigValue);

        /// <summary>
        /// Carries the name and value of the setting the message concerns.
        /// </summary>
        ISettingMessage CreateSettingMessage(Severity severity, string stText, string stSettingName, string stSettingValue);

        /// <summary>
        /// Return the test manager message category
        /// </summary>
        IMessageCategory TestManagerMessageCategory { get; }
    }
}
