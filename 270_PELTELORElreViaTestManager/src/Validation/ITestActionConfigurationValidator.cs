using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Validation
{
    /// <summary>
    /// Interface for validation configurations of <see cref="ITestAction"/>s of that validator.
    /// </summary>
    [ReleasedInterface()]
    public interface ITestActionConfigurationValidator
    {
        /// <summary>
        /// Gets the name, the element name of the <see cref="ITestAction"/>.
        /// </summary>
        string Name { get; }

		/// <summary>
		/// Validates the configuration of the specified action.
		/// </summary>
		/// <param name="action"> The action to validate. </param>
        /// <returns>The returned messages</returns>
        ICollection<IMessage> ValidateConfiguration(ITestAction action);
    }
}
