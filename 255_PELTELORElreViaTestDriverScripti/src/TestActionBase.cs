/*
 * Declares the abstract members each test action implementation must supply: its configuration
 * entry descriptions, configurator pages and configuration validation for an ITestAction, and
 * execution with input and output arguments and a context.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestDriverScripting
{
  // Base of test action implementations
  internal abstract class TestActionBase
  {
    #region Properties

    /// <summary />
    public abstract ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get; }

    #endregion

    #region Methods

    public abstract ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);

    /// <summary>
    /// Returns nothing, so any result has to go through outputArgs or the context.
    /// </summary>
    public abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

    /// <summary />
    public abstract ICollection<IMessage> ValidateConfiguration(ITestAction action);

    #endregion
  }
}
