/*
 * Acts as a test driver that routes each test action, by its command verb, to one of the handlers
 * in a lazily built static verb table. Execution, configuration entry descriptions, configuration
 * pages and validation all use that same table, and Verbs exposes its keys. An unknown verb raises
 * UnknownTestExecutorVerbException when executing or validating, but NotImplementedException when
 * configuring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
    [TypeGuid("{339211E4-6E8F-4137-99EE-A09C96A0F502}")]
    public class TestRunner : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        /// <summary>
        /// Verb-to-handler table. Because it is static, every TestRunner instance shares the same
        /// handler objects.
        /// </summary>
        private static IDictionary<string, TestActionBase> s_actions = null;

        private static IDictionary<string, TestActionBase> Actions
        {
            get
            {
                // The table is built on first access. Adding an entry here makes the verb
                // executable and also lists it in Verbs. Key matching is case-sensitive, and a
                // duplicate key would make Add throw.
                if (s_actions == null)
                {
                    s_actions = new Dictionary<string, TestActionBase>();
                    s_actions.Add("AddVersionInformation", new TestActionAddVersionInformation());
                    s_actions.Add("AddDeviceVersionInformation", new TestActionAddDeviceVersionInformation());
                    s_actions.Add("AddLibraryVersionInformation", new TestActionAddLibraryVersionInformation());
                    s_actions.Add("AddRuntimeVersionInformation", new TestActionAddRuntimeVersionInformation());
                    s_actions.Add("AddEngineeringToolInformation", new TestActionAddEngineeringToolInformation());
                    s_actions.Add("AddResultInformation", new TestActionAddResultInformation());
                    s_actions.Add("AddFile", new TestActionAddFile());
                }
                return s_actions;
            }
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            TestActionBase executor;
            // TryGetValue leaves executor null when the verb is missing, which the check below
            // relies on. A null verb would make the dictionary throw ArgumentNullException
            // instead.
            Actions.TryGetValue(action.Command.Verb, out executor);
            if (executor != null)
            {
                executor.Execute(action, inputArgs, outputArgs, context);
            }
            else
            {
                throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, this.Name);
            }
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // Forwards to the four-argument overload with no context, so handlers receive a null
            // context on this path.
            this.Execute(action, inputArgs, outputArgs, null);
        }

        #region ITestExecutor

        public const string DRIVER_NAME = "TestManager.Testreport";
        /// <summary>
        /// A process-wide instance. Its Name is always DRIVER_NAME.
        /// </summary>
        public static TestRunner Instance = new TestRunner();

        public string Name
        {
            get { return DRIVER_NAME; }
        }

        public string Description
        {
            get { return Strings.Description_TestDriver; }
        }

        public string[] Verbs
        {
            // Builds a new array on each read, in the dictionary's enumeration order.
            get { return Actions.Keys.ToArray(); }
        }

        #endregion

        #region ITestCaseConfigurator

        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            TestActionBase config;
            Actions.TryGetValue(stVerb, out config);
            if (config != null)
                return config.ConfigurationEntryDescriptions;

            // An unknown verb throws NotImplementedException here, not the unknown-verb exception
            // used by Execute.
            throw new NotImplementedException("No descriptions");
        }

        public PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            TestActionBase config;
            Actions.TryGetValue(action.Command.Verb, out config);
            if (config != null)
                return config.CreateConfigPages(action);

            throw new NotImplementedException("No configuration pages implemented yet!");
        }

        #endregion

        #region ITestActionConfigurationValidator

        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            TestActionBase config;
            Actions.TryGetValue(action.Command.Verb, out config);
            if (config != null)
                return config.ValidateConfiguration(action);

            // Uses the same unknown-verb exception and driver name as Execute.
            throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
        }


        #endregion
    }
}
