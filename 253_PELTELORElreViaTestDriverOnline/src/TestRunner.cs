/*
 * Runs online test actions for the test manager by looking up each action's command verb in a
 * static table of per-verb action objects. Execution, configuration entries, configuration pages
 * and validation all go through that table and forward the call, and an unknown verb throws. The
 * helper classes below wrap the environment: they create data-access objects, supply fixed
 * credentials to a temporary login context, check object types through meta stubs, run a command
 * while capturing its exception, list application names and match wildcard patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Validation;
using IMessage=PELTELOR.ElreVia.Core.Messages.IMessage;
using Storage=PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverOnline
{

    [TypeGuidAttribute("{650B9D9C-C09A-4DD5-9AC4-92EFF54BA65B}")]
    public class TestRunner : ITestRunner3, ITestRunner2, ITestRunner, ITestExecutorBase, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        #region static stuff

        /// <summary>
        /// Shared instance created at type load; the runner keeps no instance state, so every
        /// instance uses the same static action table.
        /// </summary>
        public static TestRunner Instance = new TestRunner();

        public const string DRIVER_NAME = "TestManager.Online";

        /// <summary>
        /// Filled on first read of Actions and kept for the process lifetime.
        /// </summary>
        private static IDictionary<string, TestActionBase> s_actions = null;
        /// <summary>
        /// Keys use the default ordinal, case-sensitive comparer, so a verb such as "login" finds
        /// nothing and is treated as unknown by the lookups below.
        /// </summary>
        private static IDictionary<string, TestActionBase> Actions
        {
            get
            {
                if (s_actions == null)
                {
                    s_actions = new System.Collections.Generic.Dictionary<string, TestActionBase>();
                    s_actions.Add("Login", new TestActionLogin());
                    s_actions.Add("Logout", new TestActionLogout());
                    s_actions.Add("StartActiveApplication", new TestActionStartActiveApplication());
                    s_actions.Add("StopActiveApplication", new TestActionStopActiveApplication());
                    s_actions.Add("CheckApplicationState", new TestActionCheckApplicationState());
                    s_actions.Add("ResetApplication", new TestActionResetApplication());
                    s_actions.Add("RemoveAppsOnDevice", new TestActionRemoveAppsOnDevice());
                }
                return s_actions;
            }
        }

        #endregion

        #region ITestRunner2 Members

        public void Execute(Storage.ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // TryGetValue leaves the out value null when the verb is missing, so the null check
            // below is what selects the unknown-verb exception.
            TestActionBase actionToExecute;
            Actions.TryGetValue(action.Command.Verb, out actionToExecute);
            if (actionToExecute != null)
            {
                actionToExecute.Execute(action, inputArgs, outputArgs, context);
            }
            else
            {
                throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, this.Name);
            }
        }

        /// <summary>
        /// Forwards with a null context, so action implementations must accept a missing execution
        /// context.
        /// </summary>
        public void Execute(Storage.ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            Execute(action, inputArgs, outputArgs, null);
        }

        #endregion

        #region ITestRunner Members

        public string Name {
            get { return DRIVER_NAME; }
        }

        public string Description {
            get { return Strings.Description_TestDriver; }
        }

        public string[] Verbs
        {
            // Built from the table keys, so registering a new action in Actions also publishes its
            // verb here.
            get { return Actions.Keys.ToArray(); }
        }

        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            TestActionBase action;
            Actions.TryGetValue(stVerb, out action);
            if (action != null)
            {
                return action.ConfigurationEntryDescriptions;
            }
            else
            {
                // An unknown verb here raises NotImplementedException, unlike Execute and
                // ValidateConfiguration, which raise UnknownTestExecutorVerbException.
                throw new System.NotImplementedException("No descriptions");
            }
        }

        public bool MustExecuteOnTestManagerThread(Storage.ITestAction action)
        {
            // Exact, case-sensitive comparison: only the CheckApplicationState verb is marshalled
            // to the test manager thread, and every other verb returns false.
            return action.Command.Verb == "CheckApplicationState";
        }

        #endregion

        #region ITestCaseConfigurator Members

        public ITestCaseConfiguratorPage[] CreateConfigPages(Storage.ITestAction action)
        {
            TestActionBase actionToConfigure;
            Actions.TryGetValue(action.Command.Verb, out actionToConfigure);
            if (actionToConfigure != null)
            {
                return actionToConfigure.CreateConfigPages(action);
            }
            else
            {
                throw new NotImplementedException("No configuration pages implemented yet!");
            }
        }

        #endregion

        #region ITestActionConfigurationValidator Members

        public System.Collections.Generic.ICollection<IMessage> ValidateConfiguration(Storage.ITestAction action)
        {
            TestActionBase actionToConfigure;
            Actions.TryGetValue(action.Command.Verb, out actionToConfigure);
            if (actionToConfigure != null)
            {
                // The action's message collection is returned as-is, with no filtering or copying.
                var set = actionToConfigure.ValidateConfiguration(action);
                return set;
            }
            else
            {
                throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, this.Name);
            }
        }

        #endregion
    }

    internal static class Guids
    {
        public static readonly Guid MultipleDownloadCommand = new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}");
        public static readonly Guid CompilerMessageCategory = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
    }

    static class Helpers
    {
        public static ITestDataAccess CreateTestDataAccess(Storage.ITestAction action)
        {
            // Each call creates a fresh access object bound to the given action, so callers do not
            // share access state.
            var access = APEnvironment.CreateTestDataAccess();
            access.TestAction = action;
            return access;
        }

        public static IMultipartDataAccess CreateMultiPartDataAccess()
        {
            return APEnvironment.CreateMultipartDataAccess();
        }

        /// <summary>
        /// The caller owns the returned IDisposable and disposes it to end the temporary
        /// credentials context.
        /// </summary>
        internal static IDisposable SetTemporaryLoginCredentialsContext(string stUsername, string stPassword)
        {
            return APEnvironment.OnlineMgr.SetTemporaryLoginCredentialsContext(new TestLoginCredentialsContext(stUsername, stPassword));
        }
    }

    /// <summary>
    /// Holds one username/password pair fixed at construction and hands it out on every credentials
    /// query.
    /// </summary>
    internal class TestLoginCredentialsContext : ITemporaryLoginCredentialsContext
    {
        private readonly UserPasswordCredentials _credentials;

        public TestLoginCredentialsContext(string stUserName, string stPassWord)
        {
            _credentials = new UserPasswordCredentials
            {
                Username =  stUserName,
                Password =  stPassWord
            };
        }

        public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
        {
            // Overwrites whatever credentials args held and reports success without checking the
            // sender or prompting anyone.
            args.Credentials = _credentials;
            return true;
        }

        /// <summary>
        /// None allows no other credential source as a fallback.
        /// </summary>
        public CredentialSourceKind PermittedSourceKindsForFallback { get { return CredentialSourceKind.None;  } }
    }

    internal static class ObjectValidators
    {
        /// <summary>
        /// Precondition: objGuid must resolve to a meta stub, because the stub is used without a
        /// null check. IsAssignableFrom is also true for any type implementing IApplicationObject.
        /// </summary>
        public static bool IsApplicationObject(int projectHandle, Guid objGuid)
        {
            var metaobjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            if(typeof(IApplicationObject).IsAssignableFrom(metaobjectStub.ObjectType))
            {
                return true;
            }
            return false;
        }

        public static bool IsDeviceObject(int projectHandle, Guid objGuid)
        {
            var metaobjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaobjectStub.ObjectType))
            {
                return true;
            }
            return false;
        }
    }

    internal static class CommandWrapper
    {
        /// <summary>
        /// Cast during type initialization; if the engine's manager does not implement
        /// ICommandManager7, the first use of this class throws TypeInitializationException.
        /// </summary>
        private static readonly ICommandManager7 MANAGER = (ICommandManager7)APEnvironment.Engine.CommandManager;

        /// <summary>
        /// Turns a command failure that would otherwise be reported through the manager's event
        /// into an exception thrown to the caller.
        /// </summary>
        public static void ExecuteCommand(Guid guid, string[] batchArguments)
        {
            Exception exception = null;
            EventHandler<CommandExceptionEventArgs> handler = (sender, args) =>
            {
                // Filters by GUID so that failures of other commands raised during this call are
                // left alone; if this command raises several times, only the last exception is
                // kept.
                if (args.CommandGuid == guid)
                {
                    exception = args.Exception;
                    // Suppresses the manager's own message so the failure surfaces only through
                    // the rethrow below.
                    args.SuppressMessage();
                }
            };
            try
            {
                MANAGER.CommandRaisedException += handler;
                ((ICommandManager2)MANAGER).ExecuteCommand(guid, batchArguments);
            }
            finally
            {
                // Unsubscribed before any rethrow so the handler and its captured variables do not
                // outlive this call.
                MANAGER.CommandRaisedException -= handler;
                if (exception != null)
                {
                    // Throwing inside finally replaces any exception that ExecuteCommand itself
                    // threw, while the captured command exception is kept as InnerException.
                    throw new Exception(string.Format(Strings.Error_ExceptionWasRaised0, exception.Message), exception);
                }
            }
        }
    }

    static class Utilities
    {
        internal static string[] GetAllApplications(int projectHandle)
        {
            var applications = new System.Collections.Generic.List<string>();
            string stName;
            foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
                // Objects without a meta stub are skipped rather than failing the whole listing.
                if (meta != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(meta.ObjectType))
                    {
                        stName = APEnvironment.ObjectMgr.GetDottedFullName(projectHandle, guidObject);
                        applications.Add(stName);
                    }
                }
            }
            // Dotted full names are returned in the order the object manager enumerates them.
            return applications.ToArray();
        }

        /// <summary>
        /// Converts a wildcard filter to an anchored regex. Escape turns ? and * into \? and \*,
        /// and these become . and .*. For example, "App*" becomes \AApp.*\Z and matches
        /// "application" because the match ignores case, while "Dev?" matches "dev1" but not
        /// "dev12".
        /// </summary>
        internal static bool MatchWildCards(string stNameFilter, string stCompare)
        {
            // Singleline lets the wildcards match newline characters too; \Z still accepts one
            // trailing newline after the name.
            var expr = new System.Text.RegularExpressions.Regex(
                @"\A" + System.Text.RegularExpressions.Regex.Escape(stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*") + @"\Z",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            return expr.IsMatch(stCompare);
        }
    }
}
