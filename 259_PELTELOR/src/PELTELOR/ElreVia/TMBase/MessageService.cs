using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TraceConfigInterface;
using System.Windows.Forms;
using PELTELOR.ElreVia.PInvokeUnsafe;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.TMBase
{
    #region Different implementations of Message service
    /// <summary>
    /// Adds the IMessageService2 members; nothing is shown and nothing is stored.
    /// </summary>
    internal class DownloadTraceMessageService2 : DownloadTraceMessageService, IMessageService2
    {
        #region IMessageService2 Members

        /// <summary>
        /// Returns defaultResult unchanged; the store text and key are ignored, so no answer is
        /// remembered for a later prompt.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return defaultResult;
        }

        /// <summary>
        /// Prompt stores nothing, so there is nothing to reset.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        #endregion
    }

    /// <summary>
    /// IMessageService3 level: errors and warnings fail the running test, information is discarded
    /// and every prompt returns its default.
    /// </summary>
    internal class DownloadTraceMessageService3 : DownloadTraceMessageService2, IMessageService3
    {
        #region IMessageService3 Members

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // The exception text holds only the message; the key and arguments are not included.
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Error: " + stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // Warnings fail the test too, with a different prefix so the report tells them apart
            // from errors.
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Unexpected warning: " + stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {

        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            // One entry per item, all false, so the answer selects nothing; items must be non-null
            // or the Length access throws.
            selection = new bool[items.Length];

            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return defaultResult;
        }

        #endregion
    }

    internal class DownloadTraceMessageService4 : DownloadTraceMessageService3, IMessageService4
    {
        #region IMessageService4 Members

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            // Acts as if the user confirmed the preselected option; bCancellable is ignored.
            return nInitialSelection;
        }

        #endregion

    }

    /// <summary>
    /// The details variants behave like the plain ones; the details click handler is never invoked.
    /// </summary>
    internal class DownloadTraceMessageService5 : DownloadTraceMessageService4, IMessageService5
    {
        #region IMessageService5 Members

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Error: " + stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Unexpected warning: " + stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {

        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return defaultResult;
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler,
          EventArgs detailsClickArgs)
        {
            // Same empty selection as the plain list prompt: one false per item.
            selection = new bool[items.Length];

            return defaultResult;
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return defaultResult;
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Error: " + stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Unexpected warning: " + stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {

        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return defaultResult;
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler,
          EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            selection = new bool[items.Length];

            return defaultResult;
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs,
          string stMessageKey, params object[] messageArguments)
        {
            return defaultResult;
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return nInitialSelection;
        }

        #endregion
    }
    
    /// <summary>
    /// The custom control provider is left untouched and the default result is returned.
    /// </summary>
    internal class DownloadTraceMessageService6 : DownloadTraceMessageService5, IMessageService6
  {
    #region IMessageService6 Members

    public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler,
      EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      return defaultResult;
    }

    #endregion
  }

  #endregion

  /// <summary>
    /// Message service that tries to check for expected messages and installes a default message service.
    /// </summary>
    /// <remarks>
    /// To customize message handling beyond the capabilities of this class, subclass it and provide your own
    /// implementation (e.g. see ErrorCheckMessageService and IECCheckMessageService).
    /// </remarks>
    public class GenericMessageService : ILinkedMessageService, IMessageService
    {
        /// <summary>
        /// Rule applied in CheckMessage to a message that matches no pending or repeatable handled
        /// pattern: Reject, Forward or Accept.
        /// </summary>
        private UnknownMessageHandling _handlingOfUnexpectedMessages;
        /// <summary>
        /// Registered with the execution context in Install so that disposal at the end of the test
        /// scope uninstalls this service; Uninstall deactivates it so that disposal does nothing
        /// more.
        /// </summary>
        private MessageServiceScopeObject _scopeObject;
        /// <summary>
        /// True when installed as a filter; only filters are meant to receive further services
        /// through Add.
        /// </summary>
        private bool _bMessageFilter = false;
        /// <summary>
        /// Next service in the chain: messages marked Forward go to it, and Uninstall puts it back
        /// on the engine when this service is at the front.
        /// </summary>
        private IMessageService _originalService;
        /// <summary>
        /// Set at the end of Install and cleared by Uninstall; while false CheckMessage forwards
        /// everything unchecked and the configuration setters accept changes.
        /// </summary>
        private bool _bActive;
        /// <summary>
        /// Needed for SetMessageService, which Install and Uninstall use to change the engine's
        /// front service.
        /// </summary>
        private readonly IEngine2 _engine2;
        /// <summary>
        /// Read only in Install; zero or negative means no timer is started.
        /// </summary>
        private int _nTimeoutMs;          // Timeout in milliseconds
        /// <summary>
        /// When true, each rejected unknown message raises Finished at once.
        /// </summary>
        private bool _bFinishOnError;
        /// <summary>
        /// Latch that is never cleared: once set, IsFinished returns true without looking at the
        /// pattern list again.
        /// </summary>
        private bool _bFinished;
        /// <summary>
        /// Windows Forms timer, so Tick runs through the UI thread's message loop.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Tests run from the highest interface level down and the first match wins, so the
        /// returned object supports the richest interface of the service present at creation; a
        /// service with none of them gets the base class.
        /// </summary>
        public static GenericMessageService Create(IEngine engine)
        {
            IMessageService messageService = engine.MessageService;
            if (messageService is IMessageService6)
                return new GenericMessageService6(engine);
            if (messageService is IMessageService5)
                return new GenericMessageService5(engine);
            if (messageService is IMessageService4)
                return new GenericMessageService4(engine);
            if (messageService is IMessageService3)
                return new GenericMessageService3(engine);
            if (messageService is IMessageService2)
                return new GenericMessageService2(engine);
            else
                return new GenericMessageService(engine);
        }

        /// <summary>
        /// Construction fails early when the engine lacks IEngine2, because the service cannot be
        /// put into or taken out of the chain without SetMessageService.
        /// </summary>
        protected GenericMessageService(IEngine engine)
        {
            if (engine == null)
                throw new ArgumentNullException("engine");

            _engine2 = engine as IEngine2;
            if (_engine2 == null)
                throw new TestFailedException("Replacement of the message service is not supported by the engine.");
        }

        /// <summary>
        /// Adds messages that need to appear during the check
        /// </summary>
        public void AddExpectedMessages(IMessagePatterns messages)
        {
            // Patterns are appended in enumeration order; the order matters because CheckMessage
            // consumes the first pending pattern that matches.
            if (_bActive)
                throw new InvalidOperationException("The expected messages cannot be changed while the service is running");

            foreach (IMessagePattern msg in messages)
                _expectedMessages.Add(msg);
        }

        /// <summary>
        /// Pending expected patterns; CheckMessage moves matched ones to _handledMessages and Check
        /// drops optional and result-less ones.
        /// </summary>
        private List<IMessagePattern> _expectedMessages = new List<IMessagePattern>();
        public List<IMessagePattern> ExpectedMessages
        {
            get { return _expectedMessages; }
            set
            {
                if (_bActive)
                    throw new InvalidOperationException("The expected messages cannot be changed while the service is running");
                // The caller's list object itself is stored, so later removals by CheckMessage and
                // Check change that list.
                _expectedMessages = value;
            }
        }

        /// <summary>
        /// Timeout for message queue, if 0 no timeout is applied
        /// </summary>
        public int TimeoutMs
        {
            get { return _nTimeoutMs; }
            set
            {
                if (_bActive)
                    throw new InvalidOperationException("The timeout cannot be changed while the service is running");
                _nTimeoutMs = value;
            }
        }

        /// <summary>
        /// Value indicating wether message queue will consider messages not in the MessageQueue to be an error
        /// </summary>
        public bool FinishOnError
        {
            get { return _bFinishOnError; }
            set
            {
                // Unlike the other setters this one is allowed while active; turning it on after
                // rejections already happened finishes immediately.
                _bFinishOnError = value;

                // If there are actually errors anyway then finish
                if (_bFinishOnError && _unexpectedMessages.Count > 0)
                    RaiseFinished();
            }
        }

        /// <summary>
        /// Value indicating how IMessage Windows are handled that are not contained in the _handledMessages
        /// </summary>
        public UnknownMessageHandling UnknownMessageHandling
        {
            get { return _handlingOfUnexpectedMessages; }
            set
            {
                if (_bActive)
                    throw new InvalidOperationException("The handling of unexpected messages cannot be changed while the service is running");
                _handlingOfUnexpectedMessages = value;
            }
        }

        /// <summary>
        /// Returns wether the service has finished 
        /// </summary>
        public bool IsFinished
        {
            get
            {
                if (_bFinished)
                    return true;

                // Finished if all remaining expected messages are optional or have no result
                foreach (IMessagePattern msg in _expectedMessages)
                {
                    // A pattern keeps the service unfinished only if it is mandatory and has a
                    // defined result; for [optional A, mandatory B with Ok] this returns false
                    // until B is matched and removed.
                    if (!(msg.IsOptional || msg.Result == PromptResult.Undefined))
                        return false;
                }

                // Also reached with an empty list, so reading IsFinished with no mandatory
                // patterns latches the finished state.
                _bFinished = true;

                return true;
            }
        }

        /// <summary>
        /// Checks wether the sequence of messages has been received
        /// </summary>
        public void Check()
        {
            // Remove optional message patterns and patterns without result
            if (_expectedMessages.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift indexes not yet visited; the list is
                // changed in place, so the dropped patterns are gone for good.
                for (int i = _expectedMessages.Count - 1; i >= 0; --i)
                {
                    if ((_expectedMessages[i].Result == PromptResult.Undefined) || _expectedMessages[i].IsOptional)
                    {
                        _expectedMessages.RemoveAt(i);
                    }
                }
            }

            //// Collect errors
            XmlDocument doc = new XmlDocument();
            // Collects report paragraphs; the fragment's InnerXml becomes the exception text, with
            // message text escaped as XML.
            XmlDocumentFragment fragment = doc.CreateDocumentFragment();

            if (_expectedMessages.Count > 0)
            {
                XmlElement p = doc.CreateElement("p");
                p.InnerText = "These expected messages have not been received:";
                fragment.AppendChild(p);
                p = doc.CreateElement("p");
                foreach (IMessagePattern msg in _expectedMessages)
                {
                    // One line per pattern, e.g. [type: <Error>, key: <K1>, message: "Disk full"],
                    // followed by a br element.
                    p.AppendChild(doc.CreateTextNode(String.Format("[type: <{0}>, key: <{1}>, message: \"{2}\"]", msg.Type, msg.MessageKey, msg.Message)));
                    p.AppendChild(doc.CreateElement("br"));
                }
                fragment.AppendChild(p);
            }

            if (_unexpectedMessages.Count > 0)
            {
                XmlElement p = doc.CreateElement("p");
                p.InnerText = "These unexpected messages have been received:";
                fragment.AppendChild(p);
                p = doc.CreateElement("p");
                foreach (IMessagePattern msg in _unexpectedMessages)
                {
                    p.AppendChild(doc.CreateTextNode(String.Format("[type: <{0}>, key: <{1}>, message: \"{2}\"]", msg.Type, msg.MessageKey, msg.Message)));
                    p.AppendChild(doc.CreateElement("br"));
                }
                fragment.AppendChild(p);
            }

            // _sbErrors holds the failures logged by the custom control check in CheckMessage.
            if (_sbErrors.Length > 0)
            {
                XmlElement p = doc.CreateElement("p");
                p.InnerText = "Error(s) during the existence of this message service:";
                fragment.AppendChild(p);
                p = doc.CreateElement("p");
                p.InnerText = _sbErrors.ToString();
                fragment.AppendChild(p);
            }

            // Trow exception if errors were collected
            if (fragment.ChildNodes.Count > 0)
                throw new TestFailedException(fragment.InnerXml);
        }

        public bool IsFilter
        {
            get { return _bMessageFilter; }
        }

        public virtual IMessageService OriginalService
        {
            get { return _originalService; }
            set { _originalService = value; }
        }


        public void Install(IExecutionContext executionContext, bool bInstallAsFilter)
        {
            _bMessageFilter = bInstallAsFilter;
            IMessageService originalService = ((IEngine)_engine2).MessageService;
            ILinkedMessageService linkedMessageService = originalService as ILinkedMessageService;
            // This service goes to the front when asked to be a filter, when the current front is
            // not a linked service, or when it is linked but not a filter; otherwise the front is
            // a filter and Add places this service behind the filter chain.
            if (bInstallAsFilter || linkedMessageService == null || !linkedMessageService.IsFilter)
            {
             // Install this message service at the begin of message chain and link the original service as OriginalService
              _originalService = ((IEngine)_engine2).MessageService;
              _engine2.SetMessageService(this);
            }
            else
            {
              Debug.Assert(linkedMessageService.IsFilter);
              // Add this message service to message service chain as a new filter
              linkedMessageService.Add(this);
            }
            // With no mandatory pattern pending, Finished fires during Install and no timer is
            // started.
            if (IsFinished)
            {
                // Inform the world that we are finished
                RaiseFinished();
            }
            else
            {
                if (_nTimeoutMs > 0)
                {
                    // One-shot timeout: the Tick handler stops the timer and raises Finished; it
                    // does not fail anything, so Check still decides the outcome.
                    _timer = new Timer();
                    _timer.Interval = _nTimeoutMs;
                    _timer.Tick += delegate
                    {
                        _timer.Stop();

                        // Inform the world that we are finished
                        RaiseFinished();
                    };
                    _timer.Start();
                }
            }
            // Without a context nothing uninstalls automatically and the caller must call
            // Uninstall.
            if (executionContext != null)
            {
              _scopeObject = new MessageServiceScopeObject(this);
              executionContext.ScopeObjects.Add(_scopeObject.Identifier, _scopeObject, Scope.Test);
            }
            // Set last, so messages that reach this service during the steps above are forwarded
            // unchecked by CheckMessage.
            _bActive = true;
        }

        /// <summary>
        /// Test-scope handle whose disposal uninstalls the service unless Uninstall already ran and
        /// called Deactivate.
        /// </summary>
        private class MessageServiceScopeObject : IDisposable
        {
            private GenericMessageService _messageService;

            private readonly string _stIdentifier;

            internal MessageServiceScopeObject(GenericMessageService messageService)
            {
                _messageService = messageService;
                // A fresh GUID per install gives a unique key in the context's scope object
                // collection.
                _stIdentifier = Guid.NewGuid().ToString();
            }

            public string Identifier
            {
                get { return _stIdentifier; }
            }

            public void Dispose()
            {
                // Any exception from Uninstall is swallowed so scope cleanup is not interrupted.
                try
                {
                    if (_messageService != null)
                        _messageService.Uninstall();
                }
                catch
                {
                    // ignore
                }
            }

            /// <summary>
            /// Clears the back reference so a later Dispose does nothing.
            /// </summary>
            internal void Deactivate()
            {
                _messageService = null;
            }
        }


        /// <summary>
        /// Returns at once when not active, so repeated calls and the scope object's Dispose after
        /// a manual Uninstall do nothing.
        /// </summary>
        public void Uninstall()
        {
            if (!_bActive)
                return;
            if (_scopeObject != null)
                _scopeObject.Deactivate();
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            // Unikat clients may replace the message service on their own, take care of that.
            // Therefore check for the link on the message service to be removed.
          IMessageService activeMessageService = ((IEngine)_engine2).MessageService;
          // If this service is at the front, the service it replaced is restored; otherwise the
          // front linked service is asked to unlink it further down; a front service that is not
          // linked ends the search with TestFailedException.
          if (this == activeMessageService)
            _engine2.SetMessageService(OriginalService);
          else if (activeMessageService is ILinkedMessageService)
            ((ILinkedMessageService)activeMessageService).Remove(this);
          else
            throw new TestFailedException("Uninstall message service failed: Could not find the service in the list of installed message services.");

          _bActive = false;
        }
        public event EventHandler Finished;

        #region ILinkedMessageService Members

        /// <summary>
        /// Descends through consecutive filters so the new service lands behind the last filter;
        /// for F1 → F2 → S, calling Add(X) on F1 passes to F2, which gives F1 → F2 → X → S.
        /// </summary>
        public void Add(ILinkedMessageService service)
        {
            Debug.Assert(_bMessageFilter, "GenericMessageService.Add must be called only on message filters");

            ILinkedMessageService originalService = OriginalService as ILinkedMessageService;
            if (originalService != null && originalService.IsFilter)
                originalService.Add(service);
            else
            {
              service.OriginalService = _originalService;
              _originalService = service;
            }
        }

        /// <summary>
        /// Walks the chain through OriginalService until the predecessor of service is found and
        /// links it past service; reaching a service that is not linked throws.
        /// </summary>
        public void Remove(ILinkedMessageService service)
        {
            if (OriginalService == service)
                _originalService = service.OriginalService;
            else if (OriginalService is ILinkedMessageService)
                ((ILinkedMessageService)OriginalService).Remove(service);
            else
                throw new TestFailedException("Uninstall message service failed: Could not find the service in the list of installed message services.");
        }

        #endregion

        /// <summary>
        /// Compares one message with the expected messages 
        /// </summary>
        /// <param name="messageType">Type of the message</param>
        /// <param name="stMessage">Message text</param>
        /// <param name="stMessageKey">Message identification (optional)</param>
        protected IMessagePattern CheckMessage(MessageType messageType, string stMessage, string stMessageKey, PromptResult defaultResult, ICustomControlProvider controlProvider)
        {
            // Check the standard information (type, message and message key)
            IMessagePattern result = CheckMessage(messageType, stMessage, stMessageKey, defaultResult);

            // Check also for additional controls
            ISubControls collection = result.SubControls;

            // Get expected values
            string[] values;
            // On success each expected control value is written into the provider; on failure
            // values describes the mismatches, which are logged and thrown.
            if (collection.Check(controlProvider, out values))
            {
                // Set values into control provider
                foreach (ISubControl s in collection)

                    controlProvider.SetValue(s.Id, s.Value);
            }
            else
            {
                // Null key or message text is shown as empty, and each mismatch from values goes
                // on its own line after the message description.
                string message = String.Format("Additional controls of the message [type: <{0}>, key: <{1}>, message: \"{2}\"]:{3}{4}",
                        new object[] { messageType.ToString(), stMessageKey ?? "", stMessage ?? "", Environment.NewLine, String.Join(Environment.NewLine, values) });
                _sbErrors.AppendLine(message);

                // The text is also kept in _sbErrors, so Check reports it even if a caller catches
                // this exception.
                throw new InvalidOperationException(message);
            }

            return result;
        }

        /// <summary>
        /// Compares one message with the list of expected ones
        /// </summary>
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, object[] items, out bool[] selection, PromptResult defaultResult)
        {
            IMessagePattern message = CheckMessage(type, stMessage, stMessageKey, defaultResult);

            // Additionally to the message serivce, check whether a special selection is expected
            PromptSelection sel = message.Selection;
            // All sets every item true and None sets every item false, so three items with All
            // give [true, true, true]; any other value leaves selection null.
            switch (sel)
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
          return message;
        }
    
        /// <summary>
        /// Compares one message with the list of expected ones
        /// </summary>
        protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, PromptResult defaultResult)
        {
            // Probe pattern built from the incoming message; pending and handled patterns are
            // tested against it with Match.
            IMessagePattern message = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
            message.Type = type;
            message.Message = stMessage;
            message.MessageKey = stMessageKey;

            // Fresh pattern returned for any message that is not consumed as an expected one or as
            // an allowed repeat; only the unknown-message rule sets its Forward or Result.
            IMessagePattern result = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();

            // No check if not activated
            if (!_bActive)
                result.Forward = true;
            else
            {
                // Check expected messages
                for (int i = 0; i < _expectedMessages.Count; i++)
                {
                    IMessagePattern expected = _expectedMessages[i];

                    // If type and message match the expected ones, take it out of the message (and not) queue
                    if (expected.Match(message))
                    {
                        // Returning right after RemoveAt keeps the loop index valid and consumes
                        // only the first matching pattern.
                        _expectedMessages.RemoveAt(i);
                        _handledMessages.Add(expected);

                        // RaiseFinished does not check the latch, so each later match while
                        // finished raises Finished again.
                        if (IsFinished)
                            RaiseFinished();

                        return expected;
                    }
                }

                // Check if it has been checked before
                foreach (IMessagePattern checkedMessage in _handledMessages)
                {
                    // A repeat of a handled message is answered with the same pattern only when
                    // AllowMoreThenOnce is set; otherwise it falls through to the unknown-message
                    // rule.
                    if (checkedMessage.Match(message))
                    {
                        // Check wether multiple indications of the message are allowed
                        if (checkedMessage.AllowMoreThenOnce)
                            return checkedMessage;
                    }
                }

                // Check handling of unexpected messages
                switch (_handlingOfUnexpectedMessages)
                {
                    // The probe is recorded for Check and HasUnexpectedMessage; the fresh result
                    // is returned without Forward or Result being set here.
                    case UnknownMessageHandling.Reject:
                        // Give an error for this message
                        _unexpectedMessages.Add(message);

                        // Finish message queue
                        if (_bFinishOnError)
                            RaiseFinished();
                        break;

                    case UnknownMessageHandling.Forward:
                        // give it to default service
                        result.Forward = true;
                        break;

                    // Answers with the caller's default without showing anything.
                    case UnknownMessageHandling.Accept:
                        // Handle as default service does it
                        result.Result = defaultResult;
                        break;
                }
            }

            // Return the result
            return result;
        }

        /// <summary>
        /// The latch is set before notifying, so handlers that read IsFinished see true; they run
        /// synchronously on the calling thread.
        /// </summary>
        private void RaiseFinished()
        {
            _bFinished = true;
            if (Finished != null)
                Finished(this, new EventArgs());
        }

        /// <summary>
        /// Failures from the custom control check, reported by Check.
        /// </summary>
        private StringBuilder _sbErrors = new StringBuilder();
        /// <summary>
        /// Consumed expected patterns, searched for allowed repeats.
        /// </summary>
        private readonly List<IMessagePattern> _handledMessages = new List<IMessagePattern>();
        /// <summary>
        /// Probes of rejected messages, reported by Check and searched by HasUnexpectedMessage.
        /// </summary>
        private readonly List<IMessagePattern> _unexpectedMessages = new List<IMessagePattern>();

        #region IMessageService Members

        public void Error(string stMessage)
        {
            // The plain interface has no key, so an empty one is matched; Ok is the answer Accept
            // would give for a non-prompt message.
            IMessagePattern message = CheckMessage(MessageType.Error, stMessage, "", PromptResult.Ok);

            if (message.Forward)
                OriginalService.Error(stMessage);
        }

        public void Warning(string stMessage)
        {
            IMessagePattern message = CheckMessage(MessageType.Warning, stMessage, "", PromptResult.Ok);

            if (message.Forward)
                OriginalService.Warning(stMessage);
        }

        public void Information(string stMessage)
        {
            IMessagePattern message = CheckMessage(MessageType.Info, stMessage, "", PromptResult.Ok);

            if (message.Forward)
                OriginalService.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);

            // A forwarded prompt is answered by the next service; otherwise the matched pattern's
            // result, or the default under Accept, is returned.
            if (message.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult);

            return message.Result;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // selection is set by CheckMessage and overwritten by the next service when the prompt
            // is forwarded.
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);

            if (message.Forward)
                return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);

            return message.Result;
        }

        #endregion

        /// <summary>
        /// Returns whether an unexpected message of the given type with one of the given keys has been received
        /// </summary>
        public bool HasUnexpectedMessage(MessageType type, string[] msgKeys, bool isOptional)
        {
            return HasMessage(_unexpectedMessages, type, msgKeys, isOptional);
        }

        /// <summary>
        /// Returns whether an expected message of the given type with one of the given keys is still pending
        /// </summary>
        public bool HasExpectedMessage(MessageType type, string[] msgKeys, bool isOptional)
        {
            return HasMessage(_expectedMessages, type, msgKeys, isOptional);
        }

        /// <summary>
        /// A pattern qualifies only if its type and optional flag both equal the arguments; then
        /// any key equal to its MessageKey, or held by a multi-key pattern, makes it a hit.
        /// </summary>
        private bool HasMessage(List<IMessagePattern> msgPatterns, MessageType type, string[] msgKeys, bool isOptional)
        {
            foreach (IMessagePattern pattern in msgPatterns)
            {
                if (pattern.Type != type || pattern.IsOptional != isOptional)
                    continue;

                foreach (string stKey in msgKeys)
                {
                    // A pattern with a null MessageKey makes Equals throw here.
                    if (pattern.MessageKey.Equals(stKey))
                        return true;

                    MultiKeyMessagePattern multiKeyPattern = pattern as MultiKeyMessagePattern;
                    if (multiKeyPattern != null && multiKeyPattern.HasMessageKey(stKey))
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Adds IMessageService2 checking; the extra stored-result arguments reach the next service
    /// only when the prompt is forwarded.
    /// </summary>
    public class GenericMessageService2 : GenericMessageService, IMessageService2
    {
        public GenericMessageService2(IEngine engine)
      : base(engine)
    {
    }
		
        /// <summary>
        /// Private typed view of the base property; the cast throws InvalidCastException if the
        /// linked service does not implement IMessageService2.
        /// </summary>
        private IMessageService2 OriginalService
        {
            get { return (IMessageService2)base.OriginalService; }
        }
    #region IMessageService2 Members

    public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);

            if (message.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);

            return message.Result;
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            // Passed straight through without checking, even while inactive; before Install
            // OriginalService is null and this call throws.
            OriginalService.ResetStoredResult(stStoredResultKey);
        }

        #endregion
    }

    /// <summary>
    /// Adds the keyed IMessageService3 overloads, which match on the real message key instead of an
    /// empty one.
    /// </summary>
    public class GenericMessageService3 : GenericMessageService2, IMessageService3
    {
        public GenericMessageService3(IEngine engine) : base(engine){ }

        private IMessageService3 OriginalService
        {
            get { return (IMessageService3)base.OriginalService; }
        }
       
        #region IMessageService3 Members

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // messageArguments take no part in matching; they are only passed on when the message
            // is forwarded.
            IMessagePattern message = CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.Ok);

            if (message.Forward)
                OriginalService.Error(stMessage, stMessageKey, messageArguments);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern message = CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.Ok);

            if (message.Forward)
                OriginalService.Warning(stMessage, stMessageKey, messageArguments);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern message = CheckMessage(MessageType.Info, stMessage, stMessageKey, PromptResult.Ok);

            if (message.Forward)
                OriginalService.Information(stMessage, stMessageKey, messageArguments);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);

            if (message.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);

            return message.Result;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            // Selection follows the matched pattern's Selection exactly as in the unkeyed list
            // prompt.
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);

            if (message.Forward)
                return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);

            return message.Result;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            // Matches on type, text and key only; the store text and stored key are not examined.
            IMessagePattern message = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);

            if (message.Forward)
                return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);

            return message.Result;
        }

        #endregion
    }
}
