/*
 * Defines five test actions for the test driver: installing a message handler, uninstalling and
 * checking the most recent one, prompting the tester, synchronizing with another machine over TCP,
 * and clearing stored messages. Each action class exposes its configuration entry descriptions and
 * creates its configurator page. Each also validates a configuration by collecting messages rather
 * than throwing, and its Execute reads values through Helpers.Configuration and throws
 * TestFailedException to fail the test. The install and uninstall actions share
 * s_installedMessageHandlers, used as a stack through Push, Peek and Pop, so handlers must be
 * uninstalled in reverse order of installation and with a matching identifier. Synchronize pairs a
 * Wait side that listens on a port for a NUL-delimited name with a Set side that connects and
 * sends it, both polling every 200 ms until a timeout.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverSystem.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Builds a message handler from the configured message patterns and unknown-message mode,
    /// installs it into the execution context, and records it so a later
    /// TestActionUninstallAndCheckMessageHandler can find it.
    /// </summary>
    class TestActionInstallMessageHandler : TestActionBase
    {
        public const string VERB = "InstallMessageHandler";

        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_IDENTIFIER, Strings.Description_CFG_IDENTIFIER)
		};

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new InstallMessageHandlerPage(action)};
        }
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            var identifier = Helpers.Configuration.GetStringParameterValue(action, CFG_IDENTIFIER, true);

            var messages = Helpers.MessageHandlingFactory.CreateMessagePatterns();
            // The messages entry is read with the flag false, unlike the identifier and
            // other-messages entries, and its text is loaded into the pattern set created just
            // above.
            messages.Load(Helpers.Configuration.GetStringParameterValue(action, CFG_MESSAGES, false));

            UnknownMessageHandling unknown;
            // A value that fails to parse falls back to Ignore here, while ValidateConfiguration
            // reports the same value as an error. Enum.TryParse is case-sensitive in this overload
            // and also accepts numeric strings.
            if (!Enum.TryParse(Helpers.Configuration.GetStringParameterValue(action, CFG_OTHERMESSAGES, true), out unknown))
            {
                unknown = UnknownMessageHandling.Ignore;
            }

            var helper = new InstallMessageHandlerHelper(Core.SystemInstances.Engine, identifier, messages, unknown);
            helper.Install(context);

            // Pushed only after Install returns, so a handler whose Install throws is never left
            // on the shared stack.
            s_installedMessageHandlers.Push(helper);
        }

        public override ICollection<Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
        {
            // Relies on Helpers.Configuration implementing ITestConfigurationHelper2; with the as
            // cast, any other implementation leaves helper null and the first Validate call
            // throws.
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<Core.Messages.IMessage> messages = new List<Core.Messages.IMessage>();

            // Check for mandatory configuration entries
            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, CFG_IDENTIFIER, true, out msg))
            {
                messages.Add(msg);
            } 
            
            string handling;
            // This overload also returns the raw value, so a present but unparsable mode can be
            // reported with its key and text, separately from a missing entry.
            if (helper.ValidateStringParameterValue(action, CFG_OTHERMESSAGES, true, out handling, out msg))
            {
                UnknownMessageHandling mode;
                if (!Enum.TryParse(handling, out mode))
                {
                    messages.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidModeForHandlingTheOtherMessages, CFG_OTHERMESSAGES, handling));
                }
            }
            else
            {
                messages.Add(msg);
            }
            
            return messages;
        }
    }


    /// <summary>
    /// Takes the handler most recently pushed by TestActionInstallMessageHandler, checks that its
    /// identifier matches, and lets it verify the received messages and uninstall within the
    /// optional timeout.
    /// </summary>
    class TestActionUninstallAndCheckMessageHandler : TestActionBase
    {
        public const string VERB = "UninstallAndCheckMessageHandler";
        public const string CFG_TIMEOUT = "TimeoutMs";

        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription(CFG_IDENTIFIER, Strings.Description_CFG_IDENTIFIER),
            Factories.ConfigEntry.CreateDescription(CFG_TIMEOUT, Strings.Description_CFG_CHECK_MODE_CONTAINS)
        };

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get
            {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new UninstallAndCheckMessageHandlerPage(action)};
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            var identifier = Helpers.Configuration.GetStringParameterValue(action, CFG_IDENTIFIER, true);
            var timeout = Helpers.Configuration.GetOptionalIntParameterValue(action, CFG_TIMEOUT, true, false);

            // An empty stack fails the test explicitly instead of letting Peek throw
            // InvalidOperationException.
            if (s_installedMessageHandlers.Count == 0)
            {
                throw new TestFailedException(Strings.Error_NoMessageHandlerInstalled);
            }

            // Only the top handler can be removed. With handlers A then B installed, uninstalling
            // A first fails here, and because Peek does not remove anything, both stay installed.
            if (s_installedMessageHandlers.Peek().Identifier != identifier)
            {
                throw new TestFailedException(Strings.Error_UnmatchedIdentifierOfInstalledMessagehandler);
            }

            // Pop runs before CheckAndUninstall, so the handler leaves the stack even when its
            // check throws. The context must also implement IExecutionContext3, or the cast throws
            // InvalidCastException.
            s_installedMessageHandlers.Pop().CheckAndUninstall(timeout, (IExecutionContext3)context);
        }

        public override ICollection<Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<Core.Messages.IMessage> messages = new List<Core.Messages.IMessage>();

            // Check for mandatory configuration entries
            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, CFG_IDENTIFIER, true, out msg))
            {
                messages.Add(msg);
            }

            if (!helper.ValidateOptionalIntParameterValue(action, CFG_TIMEOUT, true, false, out msg))
            {
                messages.Add(msg);
            }

            return messages;
        }
    }


    /// <summary>
    /// Shows the configured text to the tester in an OK/Cancel prompt and fails the test for any
    /// answer other than OK.
    /// </summary>
    class TestActionPromptUser : TestActionBase
    {
        public const string VERB = "PromptUser";
        public const string CFG_PROMPT_MESSAGE = "PromptMessage";

        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription(CFG_PROMPT_MESSAGE, Strings.Description_CFG_PROMPT_MESSAGE)
        };

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get
            {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new PromptUserPage(action) };
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // inputArgs is passed along, as in Synchronize and ClearMessages, so the prompt text
            // is resolved with the test case's input arguments.
            string text = Helpers.Configuration.GetStringParameterValue(action, CFG_PROMPT_MESSAGE, true, inputArgs);
            if (Core.SystemInstances.MessageService.Prompt(text, PromptChoice.OkCancel, PromptResult.Ok,
                "TestManagerPromptWithUserMessage") != PromptResult.Ok)
            {
                throw new TestFailedException(Strings.Error_CanceledByTester);
            }
        }

        public override ICollection<Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<Core.Messages.IMessage> messages = new List<Core.Messages.IMessage>();

            // Check for mandatory configuration entry
            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, CFG_PROMPT_MESSAGE, true, out msg))
            {
                messages.Add(msg);
            }

            return messages;
        }
    }

    /// <summary>
    /// Lets two test runs meet at a named point. Wait listens on a port until a peer sends the
    /// name, and Set connects to an address and sends it, optionally on a background thread without
    /// waiting.
    /// </summary>
    class TestActionSynchronize : TestActionBase
    {
        public const string VERB = "Synchronize";
        public const string CFG_SYNC_TYPE = "SyncType";
        public const string CFG_SYNC_NAME = "SyncName";
        public const string CFG_SYNC_ADDR = "SyncAddress";
        public const string CFG_SYNC_PORT = "SyncPort";
        public const string CFG_SYNC_TIMEOUT = "SyncTimeout";
        public const string CFG_SYNC_ASYNC = "SyncAsync";

        /// <summary>
        /// Type values are compared with case-sensitive Equals and ==, so "wait" matches neither
        /// type; Synchronizer then does nothing for such a value.
        /// </summary>
        public const string SYNC_TYPE_WAIT = "Wait";
        public const string SYNC_TYPE_SET = "Set";

        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_TYPE, Strings.Description_CFG_SYNC_TYPE),
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_NAME, Strings.Description_CFG_SYNC_NAME),
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_ADDR, Strings.Description_CFG_SYNC_ADDR),
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_PORT, Strings.Description_CFG_SYNC_PORT),
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_TIMEOUT, Strings.Description_CFG_SYNC_TIMEOUT),
            Factories.ConfigEntry.CreateDescription(CFG_SYNC_ASYNC, Strings.Description_CFG_SYNC_ASYNC)
        };

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get
            {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new SynchronizePage(action) };
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string stSyncType = Helpers.Configuration.GetStringParameterValue(action, CFG_SYNC_TYPE, true, inputArgs);
            string stSyncName = Helpers.Configuration.GetStringParameterValue(action, CFG_SYNC_NAME, true, inputArgs);
            string stSyncAddress = null;
            // A 50-character ASCII name becomes a 52-byte frame ("\0" + name + "\0"), which fits
            // the 80-byte buffer the Wait side reads into.
            if (stSyncName.Length > 50)
                throw new TestActionConfigurationEntryException(Strings.Error_NameForSynchronizationIsTooLong, CFG_SYNC_NAME);

            bool bSyncAsync = false;

            // Address and the async flag are read only for Set. For Wait, stSyncAddress stays null
            // and bSyncAsync stays false.
            if (stSyncType.Equals(SYNC_TYPE_SET))
            {
                stSyncAddress = Helpers.Configuration.GetStringParameterValue(action, CFG_SYNC_ADDR, true, inputArgs);
                // InvalidateAddressValue returns true for an invalid address, so true throws here.
                if (TestActionSynchronize.InvalidateAddressValue(stSyncAddress))
                    throw new TestActionConfigurationEntryException(Strings.Error_AddressForSynchronizationIsInvalid + stSyncAddress, CFG_SYNC_ADDR);

                bSyncAsync = Helpers.Configuration.GetBoolParameterValue(action, CFG_SYNC_ASYNC, inputArgs);
            }

            // Only the upper port bound is checked here; 65535 passes and 65536 throws.
            int iSyncPort = Helpers.Configuration.GetIntParameterValue(action, CFG_SYNC_PORT, true, true, inputArgs);
            if (iSyncPort >= 65536)
                throw new TestActionConfigurationEntryException(Strings.Error_InvalidPortNumber + iSyncPort.ToString(), CFG_SYNC_PORT);

            int iSyncTimeout = 0;
            // Timeout is read for Wait and for synchronous Set, but not for async Set, where it
            // stays 0. It must lie between 200 ms, one poll interval, and 86,400,000 ms, 24 hours.
            if (!( stSyncType.Equals( SYNC_TYPE_SET ) && bSyncAsync ) )
            {
                iSyncTimeout = Helpers.Configuration.GetIntParameterValue(action, CFG_SYNC_TIMEOUT, true, true, inputArgs);
                if (iSyncTimeout < 200 || iSyncTimeout > 86400000)
                    throw new TestActionConfigurationEntryException(Strings.Error_ValueForTimeoutIsNotInTheSpecifiedRange + iSyncTimeout.ToString(), CFG_SYNC_TIMEOUT);
            }

            // All five fields are assigned before use, which satisfies definite assignment without
            // a constructor. Passing the struct to Thread.Start boxes a copy for the worker.
            SynchronizerParameters exec;
            exec.stSyncType = stSyncType;
            exec.stSyncName = stSyncName;
            exec.stSyncAddress = stSyncAddress;
            exec.iSyncPort = iSyncPort;
            exec.iSyncTimeout = iSyncTimeout;

            // Async Set runs on a background thread, so Execute returns at once and the thread
            // does not keep the process alive. The thread name is what Synchronizer checks to tell
            // that it runs async.
            if(( stSyncType.Equals( SYNC_TYPE_SET ) && bSyncAsync ) )
            {
                Thread asyncSet = new Thread( new ParameterizedThreadStart( Synchronizer ) );
                asyncSet.Name = "AsyncSetThread";
                asyncSet.IsBackground = true;
                asyncSet.Start(exec);
            }
            else
            {
                Synchronizer(exec);
            }
        }
 
        private struct SynchronizerParameters
        {
            public string    stSyncType;
            public string    stSyncName;
            public string    stSyncAddress;
            public int       iSyncPort;
            public int       iSyncTimeout;
        }

        /// <summary>
        /// Performs the network exchange for one synchronization. Its argument must be a boxed
        /// SynchronizerParameters, or the cast throws.
        /// </summary>
        private void Synchronizer(object odata) 
        {

            SynchronizerParameters exec = (SynchronizerParameters)odata;

            string stSyncType = exec.stSyncType;
            string stSyncName = exec.stSyncName;
            string stSyncAddress = exec.stSyncAddress;
            int iSyncPort = exec.iSyncPort;
            int iSyncTimeout = exec.iSyncTimeout;

            byte[] bASCIISyncName = new byte[80];

            DateTime dtStartTime = DateTime.Now;
            // Converts milliseconds to ticks, 10,000 ticks per ms; 5000 ms gives 50,000,000 ticks,
            // that is 5 s. The long literal keeps the product from overflowing int, since
            // 86,400,000 × 10,000 exceeds Int32.MaxValue.
            TimeSpan tsTimeout = new TimeSpan(iSyncTimeout * 10000L);

            if (stSyncType == SYNC_TYPE_WAIT)
            {
                try
                {
                    TcpClient clientSocket;

                    // Listens on every local interface at the configured port.
                    TcpListener listenerSocket = new TcpListener(IPAddress.Any, iSyncPort);
                    try
                    {
                        listenerSocket.Start();
                        // Polls Pending every 200 ms instead of calling AcceptTcpClient directly,
                        // which would block with no way to apply the deadline.
                        while (!listenerSocket.Pending())
                        {
                            if (DateTime.Now >= dtStartTime + tsTimeout)
                                throw new TimeoutException();
                            Thread.Sleep(200);
                        }
                        clientSocket = listenerSocket.AcceptTcpClient();
                    }
                    finally
                    {
                        // The listener is stopped once one client is accepted or the wait fails,
                        // so only the first pending connection is read from.
                        listenerSocket.Stop();
                    }

                    NetworkStream networkStream = clientSocket.GetStream();
                    try
                    {
                        while (true)
                        {
                            int i;

                            // Read blocks until data arrives or the peer closes, returning 0 in
                            // the latter case, so the deadline is checked only after Read returns.
                            i = networkStream.Read(bASCIISyncName, 0, bASCIISyncName.Length);
                            // Requires the whole NUL-delimited name within one read. The
                            // delimiters keep "ab" from matching inside "\0abc\0".
                            if ((i > 0) && Encoding.UTF8.GetString(bASCIISyncName, 0, i).Contains("\0" + stSyncName + "\0"))
                                break;

                            if (DateTime.Now >= dtStartTime + tsTimeout)
                                throw new TimeoutException();

                            Thread.Sleep(200);
                        }
                    }
                    finally
                    {
                        networkStream.Close();
                        clientSocket.Close();
                    }
                }
                catch (TimeoutException)
                {
                    // Timeout becomes a test failure. A SecurityException becomes a plain
                    // Exception carrying the original as inner exception, and any other error
                    // becomes a test failure with its message appended.
                    throw new TestFailedException(Strings.Error_SynchronizationEventNotReceivedInSpecifiedTime);
                }
                catch (SecurityException eSecEx)
                {
                    throw new Exception(Strings.Error_SynchronizationTestdriverSecurityErrorEGFirewallProtection, eSecEx);
                }
                catch (Exception eEx)
                {
                    throw new TestFailedException(Strings.Error_SynchronizationTestdriverInternalError + eEx.Message);
                }
            }
            else
            {
                if (stSyncType == SYNC_TYPE_SET)
                {
                    // Matches the name given to the thread in Execute; a synchronous call runs on
                    // the caller's thread, whose name differs.
                    bool bIsAsync = Thread.CurrentThread.Name == "AsyncSetThread";

                    try
                    {
                        IPAddress remoteHost = null;
                        TcpClient clientSocket = new TcpClient();

                        // Replaces the 80-byte read buffer with the exact frame to send, the name
                        // between two NUL characters.
                        bASCIISyncName = Encoding.UTF8.GetBytes("\0" + stSyncName + "\0");
                        // _eEx keeps the most recent connection error so it can be rethrown at the
                        // deadline instead of a bare TimeoutException.
                        Exception _eEx = new Exception();
                        NetworkStream networkStream = null;

                        while (true)
                        {
                            try
                            {
                                try
                                {
                                    // An address that parses as an IP is used directly. Otherwise
                                    // FormatException sends it to Connect(string, int), which
                                    // resolves it as a host name.
                                    remoteHost = IPAddress.Parse(stSyncAddress);
                                }
                                catch (System.FormatException)
                                {
                                    clientSocket.Connect(stSyncAddress, iSyncPort);
                                }

                                clientSocket.Connect(remoteHost, iSyncPort);
                            }
                            catch (Exception eEx)
                            {
                                // Connection errors are swallowed here so the loop retries every
                                // 200 ms until connected or past the deadline.
                                _eEx = eEx;
                                // do nothing --> try again!
                            }

                            // Once connected, the frame is written once and both stream and client
                            // are closed, so each Execute delivers the name at most once.
                            if (clientSocket.Connected)
                            {
                                networkStream = clientSocket.GetStream();
                                networkStream.Write(bASCIISyncName, 0, bASCIISyncName.Length);
                                networkStream.Close();
                                clientSocket.Close();
                                break;
                            }

                            // Async Set has no deadline and keeps retrying for as long as the
                            // process runs. Sync Set closes its resources at the deadline and
                            // throws the last connection error if one is recorded, otherwise a
                            // TimeoutException.
                            if (!bIsAsync && DateTime.Now >= dtStartTime + tsTimeout)
                            {
                                if (networkStream != null) 
                                      networkStream.Close();
                                clientSocket.Close();
                                if (_eEx.Message != "") throw _eEx;
                                throw new TimeoutException();                            
                            }
                            Thread.Sleep(200);
                        }
                    }
                    catch (TimeoutException)
                    {
                        // On the async thread every failure is swallowed, since nothing waits on
                        // that thread and an unhandled exception there would end the process.
                        if (!bIsAsync)
                            throw new TestFailedException(Strings.Error_SynchronizationEventNotTransmittedInSpecifiedTime);
                    }
                    catch (SecurityException eSecEx)
                    {
                        if (!bIsAsync)
                            throw new Exception(Strings.Error_SynchronizationTestdriverSecurityErrorEGFirewallProtection, eSecEx);
                    }
                    catch (Exception eEx)
                    {
                        if (!bIsAsync)
                            throw new TestFailedException(Strings.Error_SynchronizationTestdriverInternalError + eEx.Message);
                    }
                }
            }
        }

        private static bool IsIP(string stIP)
        {
     
            string pattern = @"^\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b";
            return System.Text.RegularExpressions.Regex.IsMatch(stIP, pattern);
        }

        /// <summary>
        /// Returns true when every character is a digit, so the empty string also gives true.
        /// char.IsDigit accepts any Unicode decimal digit, not only 0–9.
        /// </summary>
        protected static bool IsNumber(string stText)
        {
            foreach (char c in stText)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }

        public static bool InvalidateAddressValue(string stAddress)
        {
            if (stAddress.Length == 0)
                return true;

            if ((stAddress.Contains(".")) && (!IsIP(stAddress)))
                return true;
            if (!stAddress.Contains("."))
            {
                if (IsNumber(stAddress) || IsNumber(stAddress.Substring(0, 1)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only presence and type of the entries. Name length, address format, port upper
        /// bound and timeout range are enforced only when Execute runs.
        /// </summary>
        public override ICollection<Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
        {

            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<Core.Messages.IMessage> messages = new List<Core.Messages.IMessage>();

            IConfigurationMessage msg;

            // Check for mandatory configuration entry
            string syncType;
            // isSet stays null when the type is missing or unrecognized, which skips the address
            // and timeout checks below because they depend on the type.
            bool? isSet = null;
            if (helper.ValidateStringParameterValue(action, CFG_SYNC_TYPE, true, out syncType, out msg))
            {
                if (syncType == SYNC_TYPE_SET)
                {
                    isSet = true;
                }
                else if (syncType == SYNC_TYPE_WAIT)
                {
                    isSet = false;
                }
                else
                {
                    messages.Add(Factories.MessageFactory.CreateConfigurationMessage(Core.Messages.Severity.Error, Strings.Error_InvalideTypeForSynchronization, CFG_SYNC_TYPE, syncType));
                }
            }
            else
            {
                messages.Add(msg);
            }

            // Check for mandatory configuration entry
            if (!helper.ValidateStringParameterValue(action, CFG_SYNC_NAME, true, out msg))
            {
                messages.Add(msg);
            }

            // Check for mandatory configuration entry
            if (!helper.ValidateIntParameterValue(action, CFG_SYNC_PORT, true, true, out msg))
            {
                messages.Add(msg);
            }

            // Check for optional configuration entry
            bool isAsync = false;
            // The async entry is optional and is validated only when the configuration contains
            // it.
            if (action.Configuration.Contains(CFG_SYNC_ASYNC))
            { 
                if (helper.ValidateBoolParameterValue(action, CFG_SYNC_ASYNC, out isAsync, out msg))
                {
                    isAsync = true;
                }
                else
                {
                    messages.Add(msg);
                }
            }

            if (isSet.HasValue)
            {
                // Check for mandatory configuration entry
                if (isSet.Value && !helper.ValidateStringParameterValue(action, CFG_SYNC_ADDR, true, out msg))
                {
                    messages.Add(msg);
                }

                // Mirrors Execute: a timeout is required except for an async Set.
                if (!(isSet.Value && isAsync) && !helper.ValidateIntParameterValue(action, CFG_SYNC_TIMEOUT, true, true, out msg))
                {
                    messages.Add(msg);
                }
            }

            return messages;
        }
    }

    /// <summary>
    /// Clears the message storage, either one category selected by name or all categories.
    /// </summary>
    class TestActionClearMessages : TestActionBase
    {
        public const string VERB = "ClearMessages";
        public const string CFG_CATEGORY_CLEAR = "CategoryClear";
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] 
		{
			Factories.ConfigEntry.CreateDescription(CFG_CATEGORY_CLEAR, Strings.Description_CFG_CATEGORY_CLEAR),
		};

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get
            {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new ClearMessagesPage(action) };
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // A missing or empty category, or CONFIG_VALUE_ALL, clears every category.
            string stCategory = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_CATEGORY_CLEAR, inputArgs);

            try
            {
                IList<IMessageCategory> categories = Core.SystemInstances.MessageStorage.Categories;
                // A named category clears only the first category whose Text equals it exactly,
                // case-sensitively. If none matches, nothing is cleared and the action still
                // passes.
                if (!string.IsNullOrEmpty(stCategory) && !stCategory.Equals(CONFIG_VALUE_ALL))
                {
                    foreach (IMessageCategory category in categories)
                    {
                        if (stCategory.Equals(category.Text))
                        {
                            Core.SystemInstances.MessageStorage.ClearMessages(category);
                            return;
                        }
                    }
                }
                else
                {
                    foreach (IMessageCategory category in categories)
                    {
                        Core.SystemInstances.MessageStorage.ClearMessages(category);
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                // Any storage error fails the test, keeping the original exception as the inner
                // exception.
                throw new TestFailedException(Strings.Error_ClearMessageStorageFailed + e.Message, e);
            }
        }

        public override ICollection<Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
        {
            // Returns null rather than an empty collection, so no configuration problems are
            // reported for this action.
            return null;
        }
    }
}
