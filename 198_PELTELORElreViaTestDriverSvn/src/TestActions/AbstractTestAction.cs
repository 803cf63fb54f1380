/*
 * Gives test actions a common base: subclasses must implement Execute and may override Verb,
 * ConfigEntries, ValidateConfiguration and CreateConfigPages. Verb defaults to the concrete class
 * name, ConfigEntries to a shared empty array, and validation and config pages to null. ConfigDesc
 * builds entry descriptions through the environment's factory.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.StandardObjects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Steps.StepInfoEntries;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Help;

namespace PELTELOR.ElreVia.TestDriverSvn.TestActions
{
	/// <summary>
	/// Abstract base class for test actions
	/// Helper class for concrete test action types
	/// </summary>
	abstract class AbstractTestAction
	{
    /// <summary>
    /// One shared empty array, so actions without settings report zero entries instead of null.
    /// </summary>
    static internal ITestConfigurationEntryDescription[] NO_CONFIG_ENTRIES = new ITestConfigurationEntryDescription[0];

    internal abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

    /// <summary>
    /// With no optional arguments, the entry is required and has an empty default value.
    /// </summary>
    internal static ITestConfigurationEntryDescription ConfigDesc(string name, string description, bool optional = false, string defaultValue = "")
    {
      return APEnvironment.TestConfigurationFactory.CreateDescription(name, description, optional, defaultValue);
    }

    #region ---------------------------------------------------- IClientTestAction Interface

    /// <summary><see cref="IClientTestAction.Verb"/></summary>
    internal virtual string Verb
    {
      // GetType returns the runtime subclass, so an action class named Foo reports the verb "Foo".
      get { return this.GetType().Name; }
    }

    /// <summary><see cref="IClientTestAction.ConfigEntries"/></summary>
    internal virtual ITestConfigurationEntryDescription[] ConfigEntries
    {
      get { return NO_CONFIG_ENTRIES; }
    }


    /// <summary><see cref="ITestActionHandler.ValidateConfiguration"/></summary>
    internal virtual ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      // Returning null, not an empty collection, signals that there are no messages.
      return null;   // default: valid
    }

    internal virtual ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
    {
      return null;
    }
    #endregion
  }
}
