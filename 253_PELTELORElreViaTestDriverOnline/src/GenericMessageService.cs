/*
 * Stands in for the engine's message service during a test, so that errors, warnings, information
 * and prompts raised by the code under test are matched against expected message patterns instead
 * of reaching the user. Create picks the subclass that fits the engine's current message service.
 * The caller then sets the expected messages, timeout and unexpected-message handling and calls
 * Install, which either replaces the engine's service or links this instance into an existing
 * filter chain. While active, each incoming message goes through CheckMessage, and it is forwarded
 * to the next service in the chain when the chosen pattern says so. Finished is raised when the
 * required patterns are consumed, on timeout, or on an unexpected message when FinishOnError is
 * set; Uninstall restores the chain, and Check turns whatever is left into a TestFailedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    /// <summary>
    /// service to check the parameter of messages an handle the result.
    /// </summary>
    public class GenericMessageService : ILinkedMessageService
    {
        /// <summary>
        /// Only engines that also implement IEngine2 are accepted, because installing and removing
        /// this service goes through IEngine2.SetMessageService; a plain IEngine fails here with
        /// TestFailedException.
        /// </summary>
        protected GenericMessageService(IEngine engine)
        {
            if (engine == null)
                throw new ArgumentNullException("engine");

            _engine2 = engine as IEngine2;
            if (_engine2 == null)
                throw new TestFailedException(GenericMessageServiceStrings.Error_ReplaceMessageService_NotSupported);
            
        }

        /// <summary>
        /// Factory method, taking care about capabilities of engine.MessageService
        /// </summary>
        /// <param name="engine"></param>
        /// <returns></returns>
        internal static GenericMessageService Create(IEngine engine)
        {
            // The checks start at IMessageService6 and work downwards, and the first interface
            // matched decides the subclass; a service that implements none of the checked
            // interfaces gets this base class.
            IMessageService _msgService = engine.MessageService;
            if (_msgService is IMessageService6)
                return new GenericMessageService6(engine);
            else if (_msgService is IMessageService5)
                return new GenericMessageService5(engine);
            else if (_msgService is IMessageService4)
                return new GenericMessageService4(engine);
            else if (_msgService is IMessageService3)
                return new GenericMessageService3(engine);
            else if (_msgService is IMessageService2)
                return new GenericMessageService2(engine);
            else
                return new GenericMessageService(engine);
        }

        #region fields and properties

        /// <summary>
        /// all message that we expect.
        /// </summary>
        private List<IMessagePattern> _expectedMessages = new List<IMessagePattern>();
		
        /// <summary>
        /// all message that where send during the activity of the monitor.
        /// </summary>
        private readonly List<IMessagePattern> _handledMessages = new List<IMessagePattern>();

        /// <summary>
        /// dictonary for all original message that belong to a handled message
		/// can only exist one original message for one handled message
		/// so we can use the original message as key of a dictonary
        /// </summary>
        private readonly Dictionary<IMessagePattern, List<IMessagePattern>> _originalMessages = 
            new Dictionary<IMessagePattern, List<IMessagePattern>>();
		
        /// <summary>
        /// all messages that we got and are not expected.
        /// </summary>
        private readonly List<IMessagePattern> _unexpectedMessages = new List<IMessagePattern>();

        /// <summary>
        /// Decides in CheckMessage what happens to a message that matches no expected pattern and
        /// no repeatable handled pattern: record it as a failure, forward it, or answer with the
        /// caller's default result.
        /// </summary>
        private UnknownMessageHandling _handlingOfUnexpectedMessages;

        /// <summary>
        /// output array
        /// </summary>
        private StringBuilder _sbErrors = new StringBuilder();

        /// <summary>
        /// Install registers this with the execution context, so disposing the test-action scope
        /// uninstalls this service; Uninstall deactivates it, so a later dispose does nothing.
        /// </summary>
        private MessageServiceScopeObject _scopeObject;

        /// <summary>
        /// message handling is done with message filter OR message service
        /// </summary>
        private bool _bMessageFilter;

        /// <summary>
        /// Next service in the chain. Messages whose pattern has Forward set are passed to it, and
        /// Uninstall puts it back on the engine when this instance is the engine's current service.
        /// </summary>
        private IMessageService _originalService;

        /// <summary>
        /// True from the end of Install until Uninstall. While it is set, the configuration setters
        /// throw and CheckMessage matches messages instead of forwarding them all.
        /// </summary>
        private bool _bActive;

        private readonly IEngine2 _engine2;

        private int _nTimeoutMs;

        /// <summary>
        /// When true, recording an unexpected message under AssertIfNotExpected raises Finished at
        /// once.
        /// </summary>
        private bool _bFinishOnError;

        #endregion

        #region interface IBlockSpecification
        /// <summary>
        /// add messages to the existing
        /// </summary>
        public void AddExpectedMessages(IMessagePatterns messages)
        {
            // Patterns can only be added before Install, because CheckMessage consumes this list
            // while the service is active.
            if (_bActive)
                throw new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning);

            foreach (IMessagePattern pattern in messages)
                _expectedMessages.Add(pattern);
        }

        /// <summary>
        /// The getter hands out the live list, which CheckMessage and Check shrink as patterns are
        /// consumed; only the setter is guarded against use while active.
        /// </summary>
        public List<IMessagePattern> ExpectedMessages
        {
            get
            {
                return _expectedMessages;
            }
            set
            {
                if (_bActive)
                    throw new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning);

                _expectedMessages = value;
            }
        }

        /// <summary>
        /// Consumed expected patterns, in match order; CheckMessage also searches this list for
        /// patterns that may match again.
        /// </summary>
        public List<IMessagePattern> HandledMessages
        {
            get
            {
                return _handledMessages;
            }
        }


		/// <summary>
		/// A value indicating after which time (ms) the message service should be finished
        /// independently from the remaining expected messages. Default is '0' meaning no
        /// automatic finishing on a timeout.
		/// </summary>
		public int TimeoutMs
		{
			get
			{
				return _nTimeoutMs;
			}
			set
			{
				if (_bActive)
					throw new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeTimeoutWhileRunning);

				_nTimeoutMs = value;
			}
		}

		public bool FinishOnError
		{
			get
			{
				return _bFinishOnError;
			}
			set
			{
				_bFinishOnError = value;
				// Unlike the other settings, this one may change while the service is active;
				// turning it on after an unexpected message has already been recorded raises
				// Finished immediately.
				if (_bFinishOnError && (_unexpectedMessages.Count > 0))
					RaiseFinished();
			}
		}

		public UnknownMessageHandling UnknownMessageHandling
        {
            get
            {
                return _handlingOfUnexpectedMessages;
            }
            set
            {
                if (_bActive)
                    throw new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeHandlingOfUnexpectedMsgWhileRunning);

                _handlingOfUnexpectedMessages = value;
            }
        }

        /// <summary>
        /// Set to true by RaiseFinished or by IsFinished and never reset, so once finished the
        /// service stays finished.
        /// </summary>
        bool _bFinished;

		public bool IsFinished
		{
			get
			{
				if (_bFinished)
					return true;

				// erwartete nicht unbedingt auftretende und noch nicht ausgeführte
				// Meldungen zählen wir nicht zu den grundlegend zu erwartenden
				foreach (IMessagePattern expectedMessage in _expectedMessages)
				{
					// A remaining pattern keeps the service unfinished only if it is required and
					// its Result is not NotHandled. Example: with patterns A (required, OK) and B
					// (optional) this returns false until A is matched and removed; an empty list
					// gives true.
					if (!(expectedMessage.IsOptional || (expectedMessage.Result == PromptResult.NotHandled)))
						return false;
				}

				_bFinished = true;
				return true;
			}
		}

		public void Check()
        {
            //alle erlaubten und von uns nicht ausgeführten Meldungen müssen wir auch nicht explizit ausführen
            if (_expectedMessages.Count>0)
            {
                // Walks backwards so that RemoveAt does not shift the next index to be visited. It
                // permanently drops the optional and NotHandled patterns, leaving only required
                // patterns that never arrived.
                for (int j= _expectedMessages.Count-1; j>-1; j--)
                {
                    if (_expectedMessages[j].Result == PromptResult.NotHandled || _expectedMessages[j].IsOptional)
                        _expectedMessages.RemoveAt(j);
                }
            }
            // The report is built as an XML fragment of p and br elements, with one heading
            // paragraph and one list paragraph per problem group; the fragment's markup becomes
            // the exception text.
            XmlDocument xd = new XmlDocument();
            XmlDocumentFragment xdf = xd.CreateDocumentFragment();
            if (_expectedMessages.Count > 0)
            {
                XmlElement xe = xd.CreateElement("p");
                xe.InnerText = GenericMessageServiceStrings.Error_NotReceivedExpectedMessages;
                xdf.AppendChild(xe);
                xe = xd.CreateElement("p");
                foreach (IMessagePattern pattern in _expectedMessages)
                {
                    xe.AppendChild(xd.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, pattern.Type, pattern.MessageKey, pattern.Message)));
                    xe.AppendChild(xd.CreateElement("br"));
                }
                xdf.AppendChild(xe);
            }

            if (_unexpectedMessages.Count > 0)
            {
                XmlElement xe = xd.CreateElement("p");
                xe.InnerText = GenericMessageServiceStrings.Error_NotReceivedUnexpectedMessages;
                xdf.AppendChild(xe);
                xe = xd.CreateElement("p");
                foreach (IMessagePattern pattern in _unexpectedMessages)
                {
                    xe.AppendChild(xd.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, pattern.Type, pattern.MessageKey, pattern.Message)));
                    xe.AppendChild(xd.CreateElement("br"));
                }
                xdf.AppendChild(xe);
            }

            if (_sbErrors.Length > 0)
            {
                XmlElement xe = xd.CreateElement("p");
                xe.InnerText = GenericMessageServiceStrings.Error_ErrorSDuringTheExistenceOfThisMessageService;
                xdf.AppendChild(xe);
                xe = xd.CreateElement("p");
                xe.InnerText = _sbErrors.ToString();
                xdf.AppendChild(xe);
            }

            // If nothing is missing, nothing unexpected was seen and no errors were recorded, the
            // fragment stays empty and Check returns normally.
            if (xdf.ChildNodes.Count > 0)
                throw new TestFailedException(xdf.InnerXml);
        }

        #endregion interface IBlockSpecification

        #region interface IMessageFilter

        public bool IsFilter
        {
            get
            {
                return _bMessageFilter;
            }
        }

        public virtual IMessageService OriginalService
        {
            get
            {
                return _originalService;
            }
            set
            {
                _originalService = value;
            }
			
        }


        /// <summary>
        /// handling of messages
		/// start installs the filter
        /// </summary>
        public void Install(IExecutionContext executionContext, bool bInstallAsFilter)
        {
            _bMessageFilter = bInstallAsFilter;
            var linkedMsgService = _engine2.MessageService as ILinkedMessageService;
            // This instance becomes the engine's service, remembering the current one as its
            // successor, when it is asked to be a filter or when no linked filter is on top.
            // Otherwise Add inserts it into the existing filter's chain, so that filter stays
            // first.
            if(bInstallAsFilter || linkedMsgService is null || linkedMsgService.IsFilter == false)
            {
                _originalService = _engine2.MessageService;
                _engine2.SetMessageService(this);
            }
            else
            {
                linkedMsgService.Add(this);
            }

			// With no required patterns, the service finishes at once. Otherwise a positive
			// timeout starts a Windows Forms timer; its Tick, delivered through the UI message
			// loop, stops the timer so that the timeout raises Finished only once.
			if (IsFinished)
				RaiseFinished();
			else if (_nTimeoutMs > 0)
			{
				_timer = new Timer();
				_timer.Interval = _nTimeoutMs;
				_timer.Tick += (object sender, EventArgs e) =>
				{
					_timer.Stop();
					RaiseFinished();
				};
				_timer.Start();
			}

            // Without an execution context nothing uninstalls the service automatically, and the
            // caller has to call Uninstall.
            if(executionContext != null)
            {
                _scopeObject = new MessageServiceScopeObject(this);
                executionContext.ScopeObjects.Add(_scopeObject.Identifier, _scopeObject, Scope.TestAction);
            }

            // Set last, so messages raised during installation, including any raised from Finished
            // handlers above, are still forwarded unchecked.
            _bActive = true;
        }

        /// <summary>
        /// Ties the service's lifetime to a test-action scope: disposing the scope calls Dispose,
        /// which uninstalls the service and swallows any exception.
        /// </summary>
        private class MessageServiceScopeObject : IDisposable
        {
            private GenericMessageService _messageService;
            private readonly string _stIdentifier;

            internal MessageServiceScopeObject(GenericMessageService messageService)
            {
                _messageService = messageService;
                _stIdentifier = Guid.NewGuid().ToString();
            }

            #region IExecutionScopeObject Members

            public string Identifier
            {
                get
                {
                    return _stIdentifier;
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                try
                {
                    if (_messageService != null)
                        _messageService.Uninstall();
                }
                catch
                {
                }
            }

            #endregion

            /// <summary>
            /// Called from Uninstall, so that disposing the scope after a manual uninstall leaves
            /// the service alone.
            /// </summary>
            internal void Deactivate()
            {
                _messageService = null;
            }
        }

		/// <summary>
		/// Timer instance for timeout messages.
		/// </summary>
		private Timer _timer;

		/// <summary>
		/// stop the handling of messages
		/// remove the filter
		/// </summary>
		public void Uninstall()
        {
            // A second call returns here, so calling Uninstall twice does no harm.
            if (!_bActive)
                return;

            if (_scopeObject != null)
                _scopeObject.Deactivate();

			if(_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
			}

            // If this instance is the engine's service, its successor is put back. If a linked
            // service is on top, that chain is asked to unlink this instance. Otherwise
            // TestFailedException is thrown after the timer and scope object have already been
            // released, and _bActive stays true.
            if(this == _engine2.MessageService)
            {
                _engine2.SetMessageService(this.OriginalService);
            }
            else if (_engine2.MessageService is ILinkedMessageService msgService)
            {
                msgService.Remove(this);
            }
            else
            {
                throw new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
            }

            _bActive = false;
        }

        /// <summary>
        /// This event is raised as soon as the message service is finished
        /// </summary>
        public event EventHandler Finished;
		#endregion

		/// <summary>
        /// adds this service to the list of services
        /// </summary>
        /// <param name="service"></param>
        public void Add(ILinkedMessageService service)
        {
            // Insertion is passed down to the deepest linked filter in the chain. At the first
            // position that is not a filter, the new service goes between this instance and its
            // old successor. Example: engine -> F -> S, with F as this instance and S not a
            // filter, becomes engine -> F -> new -> S.
            ILinkedMessageService linkedMsgService = OriginalService as ILinkedMessageService;
            if (linkedMsgService!=null && linkedMsgService.IsFilter)
            {
                linkedMsgService.Add(service);
                return;
            }
            service.OriginalService = _originalService;
            _originalService = service;
        }
        /// <summary>
        /// removes the service from this list
        /// </summary>
        /// <param name="service"></param>
        public void Remove(ILinkedMessageService service)
        {
            // Removal walks the chain. A direct successor is spliced out by adopting its
            // successor, any other linked successor is asked recursively, and reaching a
            // non-linked service means the target is not in the chain.
            if (OriginalService == service)
                _originalService = service.OriginalService;
            else if (OriginalService is ILinkedMessageService)
                ((ILinkedMessageService)OriginalService).Remove(service);
            else
                throw new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList);
            
        }

        /// <summary>
        /// the message pathern on the left side of the pair is the original rec. messages, on the right side  is the handled message (may be ~ all).
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        protected IMessagePattern CheckMessage(MessageType messageType, string stMessage, string stMessageKey, PromptResult defaultResult, ICustomControlProvider controlProvider)
        {
            // The base overload runs first, so a matched pattern is already consumed when its
            // sub-controls are checked. A failed check keeps its text in _sbErrors for Check and
            // also throws InvalidOperationException to the caller.
            IMessagePattern message = CheckMessage(messageType, stMessage, stMessageKey, defaultResult);

            ISubControls subControls = message.SubControls;
            string[] items;
            if (subControls.Check(controlProvider, out items))
            {
                // On success, every sub-control value from the pattern is written to the
                // provider's controls by Id.
                foreach (ISubControl subControl in subControls)
                {
                    controlProvider.SetValue(subControl.Id, subControl.Value);
                }
            }
            else
            {
                string stErrorMessage = string.Format(GenericMessageServiceStrings.Error_AdditionalControlsOfTheMessageType0Key1Message234, messageType.ToString(),
                    stMessageKey ?? "", stMessage ?? "", Environment.NewLine, string.Join(Environment.NewLine, items));
                _sbErrors.AppendLine(stErrorMessage);
                throw new InvalidOperationException(stErrorMessage);
            }
            return message;
        }

        /// <summary>
        /// the message pathern on the left side of the pair is the original rec. messages, on the right side  is the handled message (may be ~ all).
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, object[] items, out bool[] selection, PromptResult defaultResult)
        {
            // SelectAll and DeselectAll produce one flag per item, all true or all false, so items
            // must not be null in those cases; any other selection leaves selection null.
            IMessagePattern message = CheckMessage(type, stMessage, stMessageKey, defaultResult);

            PromptSelection promptSL = message.Selection;
            switch (promptSL)
            {
                case PromptSelection.SelectAll:
                    selection = new bool[items.Length];
                    for (int i = 0; i < items.Length; i++)
                    {
                        selection[i] = true;
                    }
                    break;
                case PromptSelection.DeselectAll:
                    selection = new bool[items.Length];
                    for (int i = 0; i < items.Length; i++)
                    {
                        selection[i] = false;
                    }
                    break;
                default:
                    selection = null;
                    break;
            }
            return message;
        }

        /// <summary>
        /// the message pathern on the left side of the pair is the original rec. messages, on the right side  is the handled message (may be ~ all).
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="defaultResult"></param>
        /// <returns></returns>
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, PromptResult defaultResult)
        {
            // actMessage describes the incoming message for matching and is the value recorded.
            // result is returned only when no pattern applies, and carries the forward flag or the
            // default result.
            IMessagePattern actMessage = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
            actMessage.Type = type;
            actMessage.Message = stMessage;
            actMessage.MessageKey = stMessageKey;

            IMessagePattern result = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();

            // Nicht Aktiv - die Standard-Behandlung fortsetzen
            if (!_bActive)
            {
                // Before Install and after Uninstall, every message is forwarded untouched.
                result.Forward = true;
            }
            else	// Aktiv
            {
                // Check if the message is in _expectedMessages
                for (int nStep = 0; nStep < _expectedMessages.Count; nStep++)
                {
                    IMessagePattern expectedMessage = _expectedMessages[nStep];

                    // Patterns are tried in list order and only the first match is consumed;
                    // returning straight after RemoveAt makes the index shift harmless. The
                    // returned pattern's own Forward and Result then decide what the caller does.
                    if (expectedMessage.Match(actMessage))
                    {
                        // Diese Msg aus der Liste der zu erwartenen Msgs entfernen
                        _expectedMessages.RemoveAt(nStep);

                        // Message zu der behandelten 
                        _handledMessages.Add(expectedMessage);

                        List<IMessagePattern> messagePatterns;
                        if (!_originalMessages.TryGetValue(expectedMessage, out messagePatterns))
                        {
                            messagePatterns = new List<IMessagePattern>();
                            _originalMessages.Add(expectedMessage, messagePatterns);
                        }
                        messagePatterns.Add(actMessage);

                        if (IsFinished)
                            RaiseFinished();

                        return expectedMessage;
                    }
                }

                // Ob die Msg-Sequenz evtl in einer Schleife durchlaufen wird ...
                foreach (IMessagePattern expectedMessage in _handledMessages)
                {
                    // A consumed pattern can answer again only if it allows repetition; such
                    // repeats are not added to _originalMessages.
                    if (expectedMessage.Match(actMessage) && expectedMessage.AllowMoreThenOnce)
                    {
                        return expectedMessage;
                    }
                }

                // Behandelung von Unexpcted Messages
                switch (_handlingOfUnexpectedMessages)
                {
                    // The message is recorded for Check to report; the returned result keeps the
                    // values the factory gave it, since neither Forward nor Result is set here.
                    case UnknownMessageHandling.AssertIfNotExpected:
                        _unexpectedMessages.Add(actMessage);
                        if (_bFinishOnError)
                            RaiseFinished();
                        break;
                    case UnknownMessageHandling.AcceptIfNotExpected:
                        result.Forward = true;
                        break;
                    case UnknownMessageHandling.UseDefaultResultIfNotExpected:
                        result.Result = defaultResult;
                        break;
                }
            }

            return result;
        }

        private void RaiseFinished()
        {
            // Nothing here prevents repeated calls, so Finished can be raised several times, for
            // example once for each unexpected message while FinishOnError is set.
            _bFinished = true;
            if (Finished != null)
                Finished(this, new EventArgs());
        }


        public IMessagePattern[] GetOrignalMessages(IMessagePattern handledMessage)
        {
            List<IMessagePattern> result;
            // Returns a copy of the incoming messages recorded for a consumed pattern, or an empty
            // array if that pattern was never matched.
            if (_originalMessages.TryGetValue(handledMessage, out result))
            {
                return result.ToArray();
            }

            return new IMessagePattern[0];

        }

        #region IMessageService Members

        public void Error(string stMessage)
        {
            // Notifications carry an empty message key and use OK as the default result; they
            // reach the successor only when the matched pattern or the unexpected-message rule
            // asks to forward.
            IMessagePattern result = CheckMessage(MessageType.Error, stMessage, "", PromptResult.OK);

            if (result.Forward)
                OriginalService.Error(stMessage);
        }

        public void Warning(string stMessage)
        {
            IMessagePattern result = CheckMessage(MessageType.Warning, stMessage, "", PromptResult.OK);

            if (result.Forward)
                OriginalService.Warning(stMessage);
        }

        public void Information(string stMessage)
        {
            IMessagePattern result = CheckMessage(MessageType.Information, stMessage, "", PromptResult.OK);

            if (result.Forward)
                OriginalService.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
            // When not forwarded, the code under test receives the matched pattern's Result, or
            // the default result for unexpected messages.
            if (result.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult);
            else
                return result.Result;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
            // When forwarded, the successor's own selection output replaces the one computed from
            // the pattern.
            if (result.Forward)
                return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
            else
                return result.Result;
        }

        #endregion
    }
}
