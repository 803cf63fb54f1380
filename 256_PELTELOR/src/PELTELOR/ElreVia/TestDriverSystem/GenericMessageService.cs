/*
 * Replaces the engine's message service during a test with one that compares the errors, warnings,
 * information messages and prompts it receives against a list of expected message patterns, and
 * answers matched prompts from the pattern instead of asking a user. Create picks the subclass
 * that matches the interface level of the engine's current service, and each level adds that
 * interface's overloads on top of the shared CheckMessage logic. Install links the instance into
 * the engine's chain of services and starts an optional timeout, and Uninstall unlinks it.
 * Messages that match no pattern are recorded, answered with a default or forwarded, and Check
 * afterwards turns what is left into one TestFailedException.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;


namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Generic message service.
    /// </summary>
    public class GenericMessageService : ILinkedMessageService, IMessageService
    {
        /// <summary>
        /// Decides in CheckMessage what happens to a message that matches neither an expected
        /// pattern nor a reusable handled one.
        /// </summary>
        UnknownMessageHandling _handlingOfUnexpectedMessages;
        MessageServiceScopeObject _scopeObject;   // this combines all local scope information of this message service within the scope of a test execution
        bool _bMessageFilter;
        /// <summary>
        /// Next service in the chain, which receives forwarded messages and is restored on the
        /// engine when this instance is the head at uninstall.
        /// </summary>
        IMessageService _originalService;
        /// <summary>
        /// True between a completed Install and a successful Uninstall; the configuration setters
        /// refuse changes while it is set, and CheckMessage forwards everything while it is clear.
        /// </summary>
        bool _bActive;

        /// <summary>
        /// Tests the interfaces from the highest level down, so a service that implements several
        /// of them gets the wrapper for the newest one, and a service that implements none of them
        /// gets this base class.
        /// </summary>
        internal static GenericMessageService Create(IEngine engine)
        {
            var extensibleMessageService = engine.MessageService;
            if (extensibleMessageService is IMessageService6)
                return new GenericMessageService6(engine);
            else if (extensibleMessageService is IMessageService5)
                return new GenericMessageService5(engine);
            else if (extensibleMessageService is IMessageService4)
                return new GenericMessageService4(engine);
            else if (extensibleMessageService is IMessageService3)
                return new GenericMessageService3(engine);
            else if (extensibleMessageService is IMessageService2)
                return new GenericMessageService2(engine);
            else
                return new GenericMessageService(engine);
        }

        /// <summary>
        /// Patterns still waiting for a message; CheckMessage removes each one on its first match
        /// and moves it to the handled list.
        /// </summary>
        List<IMessagePattern> _expectedMessages = new List<IMessagePattern>();
        readonly List<IMessagePattern> _handledMessages = new List<IMessagePattern>();
        readonly List<IMessagePattern> _unexpectedMessages = new List<IMessagePattern>();
        /// <summary>
        /// Collects text for sub-control failures found in CheckMessage, so that Check can report
        /// them even when the thrown exception was caught along the way.
        /// </summary>
        StringBuilder _sbErrors = new StringBuilder();
        readonly IEngine2 _engine2;

        protected GenericMessageService(IEngine engine)
        {
            // The engine must support IEngine2 because Install and Uninstall need
            // SetMessageService to put this instance in place and take it out again.
            if (engine == null)
                throw new System.ArgumentNullException("engine");
            _engine2 = engine as IEngine2;
            if (_engine2 == null)
                throw new TestFailedException(GenericMessageServiceStrings.Error_ReplaceMessageService_NotSupported);
        }

        #region IMessageService

        public void AddExpectedMessages(IMessagePatterns messages)
        {
            if (_bActive)
                throw new System.InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning);
            // Patterns are appended as they are, so adding the same pattern twice means two
            // matching messages are expected.
            foreach (var messagePattern in messages)
                _expectedMessages.Add(messagePattern);
        }

        public List<IMessagePattern> ExpectedMessages
        {
            // Returns the live list, not a copy.
            get { return _expectedMessages; }
            set
            {
                if (_bActive)
                    throw new System.InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning);
                _expectedMessages = value;
            }
        }
        int _nTimeoutMs;
        /// <summary>
        /// Read only at Install: a value above zero starts a one-shot timer, and zero or a negative
        /// value means no timeout.
        /// </summary>
        public int TimeoutMs
        {
            get { return _nTimeoutMs; }
            set
            {
                if (_bActive)
                    throw new System.InvalidOperationException(GenericMessageServiceStrings.Error_ChangeTimeoutWhileRunning);
                _nTimeoutMs = value;
            }
        }
        bool _bFinishOnError;
        public bool FinishOnError
        {
            get { return _bFinishOnError; }
            set
            {
                // Unlike the other settings this one may change while installed; switching it on
                // after unexpected messages were already recorded raises Finished at once instead
                // of waiting for the next one.
                _bFinishOnError = value;
                if (_bFinishOnError && _unexpectedMessages.Count > 0)
                    RaiseFinished();
            }
        }
        public UnknownMessageHandling UnknownMessageHandling
        {
            get { return _handlingOfUnexpectedMessages; }
            set
            {
                if (_bActive)
                    throw new System.InvalidOperationException(GenericMessageServiceStrings.Error_ChangeHandlingOfUnexpectedMsgWhileRunning);
                _handlingOfUnexpectedMessages = value;
            }
        }
        bool _bFinished;
        public bool IsFinished
        {
            // The result is cached once true, and RaiseFinished also sets the cache, so later
            // changes to the list cannot make it false again.
            get
            {
                if (_bFinished)
                    return true;
                foreach(var messagePattern in _expectedMessages)
                {
                    // Only mandatory patterns that carry a result block completion; optional ones
                    // and those with result None do not. Example: with a mandatory pattern
                    // answering Yes and an optional one, this returns false until a message
                    // matches the mandatory pattern and removes it.
                    if (messagePattern.IsOptional == false && messagePattern.Result != PromptResult.None)
                        return false;
                }
                _bFinished = true;
                return true;
            }
        }
        Timer _timer;

        /// <summary>
        /// Call after uninstalling; it changes the expected list and throws TestFailedException
        /// with an XML fragment of paragraphs when anything is left to report, and returns normally
        /// otherwise.
        /// </summary>
        public void Check()
        {
            if (_expectedMessages.Count > 0)
            {
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // visited yet; patterns with result None or marked optional are not counted as
                // missing.
                for (int i = _expectedMessages.Count - 1; i >= 0; i--)
                {
                    if (_expectedMessages[i].Result == PromptResult.None || _expectedMessages[i].IsOptional == true)
                    {
                        _expectedMessages.RemoveAt(i);
                    }
                }
            }
            XmlDocument xmlDoc = new XmlDocument();
            XmlDocumentFragment fragment = xmlDoc.CreateDocumentFragment();

            if (_expectedMessages.Count > 0)
            {
                XmlElement xmlElement = xmlDoc.CreateElement("p");
                xmlElement.InnerText = GenericMessageServiceStrings.Error_NotReceivedExpectedMessages;
                fragment.AppendChild(xmlElement);

                xmlElement = xmlDoc.CreateElement("p");
                foreach (var messagePattern in _expectedMessages)
                {
                    xmlElement.AppendChild(xmlDoc.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, messagePattern.Type, messagePattern.MessageKey, messagePattern.Message)));
                    xmlElement.AppendChild(xmlDoc.CreateElement("br"));
                }
                fragment.AppendChild(xmlElement);
            }

            if (_unexpectedMessages.Count > 0)
            {
                XmlElement xmlElement = xmlDoc.CreateElement("p");
                xmlElement.InnerText = GenericMessageServiceStrings.Error_NotReceivedUnexpectedMessages;
                fragment.AppendChild(xmlElement);

                xmlElement = xmlDoc.CreateElement("p");
                foreach (var messagePattern in _unexpectedMessages)
                {
                    xmlElement.AppendChild(xmlDoc.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, messagePattern.Type, messagePattern.MessageKey, messagePattern.Message)));
                    xmlElement.AppendChild(xmlDoc.CreateElement("br"));
                }
                fragment.AppendChild(xmlElement);
            }

            if (_sbErrors.Length > 0)
            {
                XmlElement xmlErrorIntro = xmlDoc.CreateElement("p");
                xmlErrorIntro.InnerText = GenericMessageServiceStrings.Error_ErrorSDuringTheExistenceOfThisMessageService;
                fragment.AppendChild(xmlErrorIntro);

                XmlElement xmlErrors = xmlDoc.CreateElement("p");
                xmlErrors.InnerText = _sbErrors.ToString();
                fragment.AppendChild(xmlErrors);
            }

            // An empty fragment means no missing, unexpected or error entries, so the test passes
            // this check.
            if (fragment.ChildNodes.Count > 0)
            {
                throw new TestFailedException(fragment.InnerXml);
            }
        }


        public bool IsFilter
        {
            get { return _bMessageFilter; }
        }
        public virtual IMessageService OriginalService { get { return _originalService; } set { _originalService = value; } }
        /// <summary>
        /// If a filter is requested, or the engine's current service is not a linked filter, this
        /// instance becomes the head and keeps the old service as its next one; otherwise it is
        /// inserted behind the existing filter head.
        /// </summary>
        public void Install(IExecutionContext executionContext, bool bInstallAsFilter)
        {
            _bMessageFilter = bInstallAsFilter;
            var linkedMessageService = _engine2.MessageService as ILinkedMessageService;
            if (bInstallAsFilter == true || linkedMessageService == null || linkedMessageService.IsFilter == false)
            {
                _originalService = _engine2.MessageService;
                _engine2.SetMessageService(this);
            }
            else
            {
                linkedMessageService.Add(this);
            }
            // With no mandatory pattern carrying a result, Finished is raised here, before the
            // service is even marked active.
            if (IsFinished)
            {
                RaiseFinished();
            }
            else if (_nTimeoutMs > 0)
            {
                // A Windows Forms timer ticks on the UI message loop, and the handler stops it so
                // Finished is raised once by the timeout.
                _timer = new Timer();
                _timer.Interval = _nTimeoutMs;
                _timer.Tick += delegate(object sender, System.EventArgs e)
                {
                    _timer.Stop();
                    RaiseFinished();
                };
                _timer.Start();
            }

            if (executionContext != null)
            {
                // Registering the scope object lets the execution context uninstall this service
                // through Dispose when the compile scope ends, even if the test never calls
                // Uninstall.
                _scopeObject = new MessageServiceScopeObject(this);
                executionContext.ScopeObjects.Add(_scopeObject.Identifier, _scopeObject, Scope.Compile);
            }
            // Set last, so that messages arriving while Install is still running are forwarded by
            // CheckMessage.
            _bActive = true;
        }
        public void Uninstall()
        {
            // Repeated calls return here, which makes Uninstall safe to reach from both the test
            // and the scope object.
            if (_bActive == false)
                return;
            // Deactivating first stops a later Dispose of the scope object from uninstalling the
            // service a second time.
            if (_scopeObject != null)
                _scopeObject.Deactivate();
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            if (ReferenceEquals(this, _engine2.MessageService))
            {
                _engine2.SetMessageService(OriginalService);
            }
            else if (_engine2.MessageService is ILinkedMessageService)
            {
                ((ILinkedMessageService)_engine2.MessageService).Remove(this);
            }
            else
            {
                // Throwing here leaves the service marked active with its timer already gone.
                throw new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
            }
            _bActive = false;
        }

        public event System.EventHandler Finished;

        /// <summary>
        /// Walks down past filters: if the next service is a linked filter, the call is handed to
        /// it; otherwise the new service goes straight after this one. Example: chain F then O,
        /// where O is no filter; Add(S) on F gives F, S, O.
        /// </summary>
        public void Add(ILinkedMessageService service)
        {
            var original = OriginalService as ILinkedMessageService;
            if (original != null && original.IsFilter)
            {
                original.Add(service);
            }
            else
            {
                service.OriginalService = _originalService;
                _originalService = service;
            }
        }
        /// <summary>
        /// Unlinks by walking the OriginalService chain until the service is found, and throws when
        /// the chain ends first.
        /// </summary>
        public void Remove(ILinkedMessageService service)
        {
            if (ReferenceEquals(OriginalService, service))
            {
                _originalService = service.OriginalService;
            }
            else if (OriginalService is ILinkedMessageService)
            {
                ((ILinkedMessageService)OriginalService).Remove(service);
            }
            else
            {
                throw new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
            }
        }

        /// <summary>
        /// After the ordinary match, applies the pattern's sub-control values to the dialog
        /// controls, but only when every one of them passes the check against the provider.
        /// </summary>
        protected IMessagePattern CheckMessage(MessageType messageType, string stMessage, string stMessageKey, PromptResult defaultResult, ICustomControlProvider controlProvider)
        {
            var expectedMessage = CheckMessage(messageType, stMessage, stMessageKey, defaultResult);
            var subControls = expectedMessage.SubControls;
            string[] invalidIds;
            if (subControls.Check(controlProvider, out invalidIds))
            {
                foreach (var subControl in subControls)
                {
                    controlProvider.SetValue(subControl.Id, subControl.Value);
                }
            }
            else
            {
                string text = string.Format(GenericMessageServiceStrings.Error_AdditionalControlsOfTheMessageType0Key1Message234,
                    messageType.ToString(), stMessageKey ?? "", stMessage ?? "", System.Environment.NewLine, string.Join(System.Environment.NewLine, invalidIds));
                // Recorded before throwing so that Check still reports the failure if a caller
                // swallows this exception.
                _sbErrors.AppendLine(text);
                throw new System.InvalidOperationException(text);
            }
            return expectedMessage;
        }
        /// <summary>
        /// Builds the selection from the pattern: All and None give an array the same length as
        /// items, and any other setting gives null.
        /// </summary>
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, object[] items, out bool[] selection, PromptResult defaultResult)
        {
            var expectedMessage = CheckMessage(type, stMessage, stMessageKey, defaultResult);
            var selectionDefault = expectedMessage.Selection;

            switch (selectionDefault)
            {
                case PromptSelection.All:
                    selection = new bool[items.Length];
                    for (int i = 0; i < items.Length; i++)
                        selection[i] = true;
                    break;
                case PromptSelection.None:
                    selection = new bool[items.Length];
                    for (int i = 0; i < items.Length; i++)
                        selection[i] = false;
                    break;
                default:
                    selection = null;
                    break;
            }
            return expectedMessage;
        }
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, PromptResult defaultResult)
        {
            // The received message is wrapped as a pattern so that expected patterns can test it
            // with Match.
            var receivedMessage = Helpers.MessageHandlingFactory.CreateMessagePattern();
            receivedMessage.Type = type;
            receivedMessage.Message = stMessage;
            receivedMessage.MessageKey = stMessageKey;
            // Fresh pattern returned when nothing matches; the switch below sets only Forward or
            // Result on it.
            var result = Helpers.MessageHandlingFactory.CreateMessagePattern();
            if (_bActive == false)
            {
                // uninstalling
                result.Forward = true;
                return result;
            }
            // Expected patterns are tried in list order and only the first match is used, so when
            // two patterns match the same message, the earlier one answers it.
            for (int i = 0; i < _expectedMessages.Count; i++)
            {
                var candidateMessage = _expectedMessages[i];
                if (candidateMessage.Match(receivedMessage))
                {
                    _expectedMessages.RemoveAt(i);
                    _handledMessages.Add(candidateMessage);
                    if (IsFinished)
                        RaiseFinished();
                    return candidateMessage;
                }
            }

            // A handled pattern answers again only if it allows repeats; otherwise a second
            // matching message falls through to the unknown-message handling.
            foreach (var handledMessage in _handledMessages)
            {
                if (handledMessage.Match(receivedMessage) && handledMessage.AllowMoreThenOnce)
                {
                    return handledMessage;
                }
            }

            switch (_handlingOfUnexpectedMessages)
            {
                case UnknownMessageHandling.Ignore:
                    // The message is kept so that Check reports it, and with FinishOnError set the
                    // wait ends at once.
                    _unexpectedMessages.Add(receivedMessage);
                    if (_bFinishOnError)
                        RaiseFinished();
                    break;
                case UnknownMessageHandling.UseDefaultResult:
                    result.Result = defaultResult;
                    break;
                case UnknownMessageHandling.Forward:
                    result.Forward = true;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Marks the service finished before notifying, so IsFinished stays true from now on; the
        /// event can fire more than once, for example on timeout and on a later match.
        /// </summary>
        private void RaiseFinished()
        {
            _bFinished = true;
            if (Finished != null)
            {
                Finished(this, new System.EventArgs());
            }
        }

        #endregion



        #region IMessageService
        public void Error(string stMessage)
        {
            var msgPattern = CheckMessage(MessageType.Error, stMessage, "", PromptResult.None);
            // Unless the pattern asks to forward, the message is swallowed and never reaches the
            // next service.
            if (msgPattern.Forward == true)
            {
                OriginalService.Error(stMessage);
            }
        }

        public void Warning(string stMessage)
        {
            var msgPattern = CheckMessage(MessageType.Warning, stMessage, "", PromptResult.None);
            if (msgPattern.Forward == true)
            {
                OriginalService.Warning(stMessage);
            }
        }

        public void Information(string stMessage)
        {
            var msgPattern = CheckMessage(MessageType.Information, stMessage, "", PromptResult.None);
            if (msgPattern.Forward == true)
            {
                OriginalService.Information(stMessage);
            }
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, choice, defaultResult);
            return msgPattern.Result;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // When forwarded, the next service's out value replaces the selection built from the
            // pattern.
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
            return msgPattern.Result;
        }

        #endregion

        /// <summary>
        /// Ties the service's lifetime to an execution scope: the context disposes this object,
        /// which uninstalls the service unless Uninstall already ran.
        /// </summary>
        class MessageServiceScopeObject : System.IDisposable
        {
            GenericMessageService _messageService;
            readonly string _stIdentifier;

            internal MessageServiceScopeObject(GenericMessageService messageService)
            {
                _messageService = messageService;
                _stIdentifier = System.Guid.NewGuid().ToString();
            }

            public string Identifier
            {
                get { return _stIdentifier; }
            }

            public void Dispose()
            {
                // Exceptions from Uninstall are swallowed, so disposing the scope never throws.
                try
                {
                    if (_messageService != null)
                        _messageService.Uninstall();
                }
                catch
                {
                }
            }

            internal void Deactivate()
            {
                _messageService = null;
            }
        }
    }


    /// <summary>
    /// Adds the IMessageService2 prompts that store results; the next service must implement that
    /// interface as well, or the cast in OriginalService throws.
    /// </summary>
    public class GenericMessageService2 : GenericMessageService, IMessageService2
    {
        public GenericMessageService2(IEngine engine) : base(engine) { }

        private IMessageService2 OriginalService
        {
            get { return (IMessageService2)base.OriginalService; }
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
            return msgPattern.Result;
        }

        /// <summary>
        /// Passed straight to the next service with no pattern check, since it carries no message
        /// to match.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
            OriginalService.ResetStoredResult(stStoredResultKey);
        }
    }

    public class GenericMessageService3 : GenericMessageService2, IMessageService3
    {
        public GenericMessageService3(IEngine engine) : base(engine) { }

        private IMessageService3 OriginalService
        {
            get { return (IMessageService3)base.OriginalService; }
        }

        #region IMessageService3

        /// <summary>
        /// The IMessageService3 overloads pass the message key into matching, so patterns can tell
        /// messages apart by key as well as by text; the message arguments are only forwarded and
        /// never matched.
        /// </summary>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.None);
            if (msgPattern.Forward == true)
            {
                OriginalService.Error(stMessage, stMessageKey, messageArguments);
            }
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.None);
            if (msgPattern.Forward == true)
            {
                OriginalService.Warning(stMessage, stMessageKey, messageArguments);
            }
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Information, stMessage, stMessageKey, PromptResult.None);
            if (msgPattern.Forward == true)
            {
                OriginalService.Information(stMessage, stMessageKey, messageArguments);
            }
        }

        #region Prompt

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
            return msgPattern.Result;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
            return msgPattern.Result;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
            if (msgPattern.Forward == true)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
            return msgPattern.Result;
        }


        #endregion

        #endregion
    }

    public class GenericMessageService4 : GenericMessageService3, IMessageService4
    {
        public GenericMessageService4(IEngine engine) : base(engine) { }

        new private IMessageService4 OriginalService
        {
            get { return (IMessageService4)base.OriginalService; }
        }

        #region IMessageService4

        /// <summary>
        /// The answer comes from the pattern's MultipleChoiceResult rather than its Result; options
        /// and the initial selection are only used when the call is forwarded.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            var msgPattern = CheckMessage(MessageType.MultipleChoicePrompt, stMessage, stMessageKey, PromptResult.None);
            if (msgPattern.Forward == true)
                return OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
            return msgPattern.MultipleChoiceResult;
        }

        #endregion
    }
}
