using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Commands;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;

using IMessageService = PELTELOR.ElreVia.Core.IMessageService;


namespace PELTELOR.ElreVia.TestDriverProjects
{
	/// <summary>
	/// Generic message handling service, for handling all types of messages (Information, warning, error, prompt with multi-choice and 
	/// multi-selection). 
	/// This MessageService-Wrapper also enables the verification if all expected messages
	/// are received and if unexpected messages occured.
	/// </summary>
	public class GenericMessageService : ILinkedMessageService
	{
		// factory function for these GenericMessageService-classes; this function determines the best-fitting class.
		internal static GenericMessageService Create(IEngine engine)
		{
			// Order matters: a service that implements several interfaces must get the
			// highest-numbered wrapper, so the checks run from 6 down to the plain base class.
			var messageSvc = engine.MessageService;
			if(messageSvc is IMessageService6 msgSvc6)				return(new GenericMessageService6(engine));
			if(messageSvc is IMessageService5 msgSvc5)				return(new GenericMessageService5(engine));
			if(messageSvc is IMessageService4 msgSvc4)				return(new GenericMessageService4(engine));
			if(messageSvc is IMessageService3 msgSvc3)				return(new GenericMessageService3(engine));
			if(messageSvc is IMessageService2 msgSvc2)				return(new GenericMessageService2(engine));
			return(new GenericMessageService(engine));
		} // end-of-function
		
		protected GenericMessageService(IEngine engine)
		{
			if(engine == null)			throw(new ArgumentNullException(nameof(engine)));
			
			// Replacing the engine's message service needs IEngine2; without it the test fails
			// here, before anything is installed.
			_engine2 = engine as IEngine2;
			if(_engine2 == null)		throw(new TestFailedException(GenericMessageServiceStrings.Error_ReplaceMessageService_NotSupported));
		}

		/// <summary>Adds a list with known/expected messages.</summary>
		/// <param name="messages">The list with the expected messages</param>
		public void AddExpectedMessages(List<IMessagePattern> messages)
		{
			// Expected messages may only change before Install, because CheckMessage removes
			// entries from this list while the service is active.
			if(_bActive)	throw(new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning));

			foreach(IMessagePattern msg in messages)
			{
				_expectedMessages.Add(msg);
			}
		}

		/// <summary>Returns the list/array of messages which are expected from this service.</summary>
		public List<IMessagePattern> ExpectedMessages
		{
			get { return _expectedMessages; }
			set { 
				if(_bActive)	throw(new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeExpectedMessageWhileRunning));
				// The list is kept by reference, not copied, so later changes by the caller affect
				// matching.
				_expectedMessages = value; 
			}
		}

		/// <summary>Returns the list of messages which occur/are handled and are in the list of the expected messages.</summary>
		public List<IMessagePattern> HandledMessages
		{
			get { return _handledMessages; }
		}
		
		/// <summary>Returns/Sets the timeout in ms after which the Finished-event is issued (0 = no timeout).</summary>
		public int TimeoutMs
		{
			get { return _nTimeoutMs; }
			set {
				if(_bActive)		throw(new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeTimeoutWhileRunning));
				_nTimeoutMs = value;
			}
		}
		
		/// <summary>Determines if the Finished-event should also be raised on error.</summary>
		public bool FinishOnError
		{
			get { return _bFinishOnError; }
			set 
			{ 
				_bFinishOnError = value;
				// Turning this on after an unexpected message was already recorded raises Finished
				// at once instead of waiting for the next error.
				if(_bFinishOnError && _unexpectedMessages.Count > 0)		RaiseFinished();
			}
			
		}

		/// <summary>Defines if an unexpected message should be answered (ignored), returns an error or should be forwared to the Parent-Message-Handling.</summary>
		public UnknownMessageHandling UnknownMessageHandling
		{
			get { return _handlingOfUnexpectedMessages; }
			set {
				if(_bActive)	throw(new InvalidOperationException(GenericMessageServiceStrings.Error_ChangeHandlingOfUnexpectedMsgWhileRunning));

				_handlingOfUnexpectedMessages = value; 
			}
		}
		
		
		/// <summary>Returns if the message checker is finished (i.e. if all expected messages have occured).</summary>
		public bool IsFinished
		{
			get { 
				if(_bFinished)		return(true);
				
				// check if all expected messages have occured or there are only
				// optional or Yes-Prompts left ...
				foreach(IMessagePattern msg in _expectedMessages)
				{
					// Yes-prompts and optional patterns never block finishing; e.g. with only one
					// optional pattern left, the service counts as finished.
					if(!(msg.IsOptional || msg.Result == PromptResult.Yes))	return(false);
				}
				
				// Latches: later additions to the expected list do not reset it.
				_bFinished = true;
				return(true);
			}
		}
		
		/// <summary>Verifies if all expected messages have occured and if no unexpected messages have occured
		/// and resets the list of expected messages (on error a Exception is raised). </summary>
		public void Check()
		{
			// remove all messages with result -> PromptResult.Yes
			if(_expectedMessages.Count > 0)
			{
				// Iterates backwards so RemoveAt does not shift indexes still to be visited; the
				// removed patterns are gone for good.
				for(int i = _expectedMessages.Count - 1; i >= 0; i--)
				{
					if(	_expectedMessages[i].Result == PromptResult.Yes
						||	_expectedMessages[i].IsOptional)
					{
						_expectedMessages.RemoveAt(i);		// remove expected "Yes"- or optional messages
					}
				}
			}
			
			// create error messages
			XmlDocument		xDoc			= new XmlDocument();
			// The report is an XML fragment of p and br elements whose InnerXml becomes the
			// exception text; message text goes in as text nodes, so it is escaped.
			XmlDocumentFragment xDocFrag	= xDoc.CreateDocumentFragment();
			XmlElement		xNode;
			if(_expectedMessages.Count > 0)
			{
				xNode = xDoc.CreateElement("p");
				xNode.InnerText = GenericMessageServiceStrings.Error_NotReceivedExpectedMessages;
				xDocFrag.AppendChild(xNode);
				
				xNode = xDoc.CreateElement("p");
				foreach(IMessagePattern msg in _expectedMessages)
				{
					xNode.AppendChild(xDoc.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, msg.Type, msg.MessageKey, msg.Message)));
					xNode.AppendChild(xDoc.CreateElement("br"));
				}
				xDocFrag.AppendChild(xNode);
			}
			
			if(_unexpectedMessages.Count > 0)
			{
				xNode = xDoc.CreateElement("p");
				xNode.InnerText = GenericMessageServiceStrings.Error_NotReceivedUnexpectedMessages;
				xDocFrag.AppendChild(xNode);
				
				xNode = xDoc.CreateElement("p");
				foreach(IMessagePattern msg in _unexpectedMessages)
				{
					xNode.AppendChild(xDoc.CreateTextNode(string.Format(GenericMessageServiceStrings.Error_NotReceivedMessage_Pattern, msg.Type, msg.MessageKey, msg.Message)));
					xNode.AppendChild(xDoc.CreateElement("br"));
				}
				xDocFrag.AppendChild(xNode);
			}
			
			if(_sbErrors.Length > 0)
			{
				xNode = xDoc.CreateElement("p");
				xNode.InnerText = GenericMessageServiceStrings.Error_ErrorSDuringTheExistenceOfThisMessageService;
				xDocFrag.AppendChild(xNode);
				
				xNode = xDoc.CreateElement("p");
				xNode.InnerText = _sbErrors.ToString();
				xDocFrag.AppendChild(xNode);
			}
			
			// Throws only if at least one section was added; with nothing missing, unexpected or
			// failed, Check returns silently.
			if(xDocFrag.ChildNodes.Count > 0)	throw(new TestFailedException(xDocFrag.InnerXml));
		}
		
		
		/// <summary>
		/// Determines if this service was/is installed as message-filter 
		/// or if it should be inserted in the linked-message-handling-list.
		/// </summary>
		public bool IsFilter
		{
			get { return(_bMessageFilter); }
		}
		
		/// <summary>Returns/Sets the original/parent MessageServices.</summary>
		public virtual IMessageService OriginalService
		{
			get { return _originalService; }
			set { _originalService = value; }
		}
		
		/// <summary>
		/// Installs this message filter as a part of the linked list or as a filter.
		/// If this message service is installed as a filter (bInstallAsFilter == true) it is
		/// inserted before the current message service.
		/// If this message service is installed as part of the linked-message-services
		/// (bInstallAsFilter == false) then it tries to insert this service in the free
		/// "slot" of a linked list - and if there is no linke-messageservice, then
		/// this service is also installed as a filter.
		/// </summary>
		/// <param name="executionContext">The execution context (optional) whose command scope uninstalls this service.</param>
		/// <param name="bInstallAsFilter">true if this is a filter, false if it is part of the linked list.</param>
		public void Install(IExecutionContext executionContext, bool bInstallAsFilter)
		{
			_bMessageFilter = bInstallAsFilter;
			
			ILinkedMessageService curMsgSvc = _engine2.MessageService as ILinkedMessageService;
			// The service can join a linked list only when the current top service is a linked
			// service acting as a filter; in every other case it replaces the engine's service.
			if(bInstallAsFilter || curMsgSvc == null || curMsgSvc.IsFilter == false)
			{
				// install it as a message filter (not in a linked list)
				_originalService = _engine2.MessageService;
				_engine2.SetMessageService(this);
			}
			else
			{
				// install it an add it to the linked list ...
				curMsgSvc.Add(this);
			}
			
			// check if there are not expected messages
			// (i.e., if this request can be accepted instantly)
			if(IsFinished == true)		RaiseFinished();
			else if(_nTimeoutMs > 0)
			{
				// install timer
				_timer = new Timer();
				// Windows Forms timer: Tick runs on the UI thread and fires only while a message
				// loop is running.
				_timer.Interval = _nTimeoutMs;
				// Raises Finished once after TimeoutMs, whether or not all expected messages
				// arrived; it stops first so it does not tick again.
				_timer.Tick += delegate(object sender, EventArgs args) {
									_timer.Stop();
									RaiseFinished();
								};
				_timer.Start();
			}
			
			if(executionContext!=null)
			{
				_scopeObject = new MessageServiceScopeObject(this);
				// Command scope: when the command ends, the scope object's Dispose uninstalls this
				// service.
				executionContext.ScopeObjects.Add(_scopeObject.Identifier, _scopeObject, Scope.Command);				// uninstall on end of command
			}
			
			// Set last, so until installation is complete CheckMessage forwards every message and
			// the expected list can still be changed.
			_bActive = true;
		}
		
		/// <summary>
		/// Deinstalls this message filter and restores the original message handling.
		/// </summary>
		public void Uninstall()
		{
			// Uninstalling twice, or before Install, does nothing.
			if(_bActive == false)		return;
			
			// Detaches the scope object so its later Dispose does not call Uninstall a second
			// time.
			if(_scopeObject != null)	_scopeObject.Deactivate();

			if(_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
			}

			// If this is the engine's top service it is replaced by its original; otherwise it
			// sits further down a linked chain and is unlinked there.
			if(this == _engine2.MessageService)
			{
				// restore original message service
				_engine2.SetMessageService(OriginalService);
			}
			else if(_engine2.MessageService is ILinkedMessageService linkedMsgSvc)
			{
				linkedMsgSvc.Remove(this);
			}
			else
			{
				// throw an exception
				throw(new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList));
			}
			
			// Not reached when the service was not found in the chain; it then stays active.
			_bActive = false;
		}
		
		public event System.EventHandler Finished;
		////////////////////////////////////////////////////////////////////////////
		// ILinkedMessageService members
		//
		// IMPORTANT: The Add/Remove/OriginalService-members can not be changed - 
		// because the MessageService-class implements this internal-interface ...
		public void Add(ILinkedMessageService service)
		{
			// Calls are passed down while the next service is a filter; otherwise the new service
			// is spliced in right after this one, e.g. this → A becomes this → new → A.
			ILinkedMessageService orgService = OriginalService as ILinkedMessageService;
			if(orgService != null && orgService.IsFilter)
			{
				// just take over the call
				orgService.Add(service);
			}
			else
			{
				// add the new linked message service
				service.OriginalService = _originalService;
				_originalService = service;
			} // end-of-if
		} // end-of-function

		/// <summary>Removes the given ILinkMessageService from the linked list.</summary>
		/// <param name="service">The service which should be removed from the list.</param>
		public void Remove(ILinkedMessageService service)
		{
			// Walks the chain recursively; the removed service's successor takes its place, e.g.
			// this → S → A becomes this → A.
			if(OriginalService == service)
			{
				_originalService = service.OriginalService;
			}
			else if(OriginalService is ILinkedMessageService linkedMsg)
			{
				linkedMsg.Remove(service);
			}
			else
			{
				// throw an exception
				throw(new TestFailedException(GenericMessageServiceStrings.Error_UninstallMessageService_NotFoundInList));
			}
		} // end-of-function

		////////////////////////////////////////////////////////////////////////////
		// Implementation
		private UnknownMessageHandling _handlingOfUnexpectedMessages;
		private MessageServiceScopeObject _scopeObject;
		private bool _bMessageFilter;
		private IMessageService _originalService;
		private bool _bActive;
		private readonly IEngine2 _engine2;
		private int _nTimeoutMs;
		private bool _bFinishOnError;
		private bool _bFinished;
		private Timer _timer;
		private List<IMessagePattern> _expectedMessages = new List<IMessagePattern>();
		private readonly List<IMessagePattern> _handledMessages = new List<IMessagePattern>();
		private readonly List<IMessagePattern> _unexpectedMessages = new List<IMessagePattern>();
		private StringBuilder _sbErrors = new StringBuilder();

		private class MessageServiceScopeObject : IDisposable
		{
			/// <summary>
			/// Cleared by Deactivate, so Dispose after a manual Uninstall does nothing.
			/// </summary>
			private GenericMessageService _messageService;
			private readonly String _stIdentifier;
			
			internal MessageServiceScopeObject(GenericMessageService messageService)
			{
				_messageService = messageService;
				// A new GUID gives each scope object its own key among the execution context's
				// scope objects.
				_stIdentifier = Guid.NewGuid().ToString();
			}
			
			public String Identifier
			{
				get { return _stIdentifier; }
			}
			
			// this method is called if a execution context enters a scope-change, during this 
			// test-suite- or test-case-run ends.
			public void Dispose()
			{
				// Errors from Uninstall are swallowed so that disposing the scope does not fail.
				try
				{
					if(_messageService!=null)
						_messageService.Uninstall();
				}
				catch{ }
			}
			
			internal void Deactivate()
			{
				_messageService = null;
			}
			
		} // end-of-nested class

  
		/// <summary> 
		/// Checks the message and validates/sets the values of the additional controls.
		/// </summary>
		/// <param name="messageType">MessageType</param>
		/// <param name="stMessage">The message.</param>
		/// <param name="stMessageKey">The messageKey, defined in TestCase.tfx-File</param>
		/// <param name="defaultResult">The default result, defined in TestCase.tfx-File</param>
		/// <param name="controlProvider">The custom control provider</param>
		protected IMessagePattern CheckMessage(MessageType messageType, string stMessage, string stMessageKey, PromptResult defaultResult, ICustomControlProvider controlProvider)
		{
			// Sub-controls are validated only after the message was matched; on any failure the
			// error is kept for Check and also thrown, and no control values are set.
			var pattern = CheckMessage(messageType, stMessage, stMessageKey, defaultResult);

			var subControls = pattern.SubControls;
			if(subControls.Check(controlProvider, out string[] failedValidations))
			{
				foreach(var subControl in subControls)
				{
					// Values are written only when every validation passed.
					controlProvider.SetValue(subControl.Id, subControl.Value);
				}
			}
			else
			{
				var stMessageToUser = string.Format(
							GenericMessageServiceStrings.Error_AdditionalControlsOfTheMessageType0Key1Message234,
							messageType,
							stMessageKey ?? "",
							stMessage ?? "",
							Environment.NewLine,
							String.Join(Environment.NewLine, failedValidations));

				_sbErrors.AppendLine(stMessageToUser);
				throw new InvalidOperationException(stMessageToUser);
			}
			return pattern;
		}
		
		/// <summary> 
		/// Checks the message and determines the selection of the items.
		/// </summary>
		/// <param name="items">A list of display names of the items</param>
		/// <param name="selection">out parameter for the selection (bool)</param>
		/// <param name="defaultResult">The default result, defined in TestCase.tfx-File</param>
		protected IMessagePattern CheckMessage(PELTELOR.ElreVia.TestManager.MessageService.MessageType type, string stMessage, string stMessageKey, object[] items, 
																out bool[] selection, PromptResult defaultResult)
		{
			IMessagePattern pattern = CheckMessage(type, stMessage, stMessageKey, defaultResult);
			// Only All and None produce a selection array, one entry per item; any other selection
			// leaves it null.
			switch(pattern.Selection)
			{
				case PromptSelection.All:
					selection = new bool[items.Length];
					for(int i = 0; i < items.Length; i++)
					{
						selection[i] = true;
					}
					break;
				case PromptSelection.None:
					selection = new bool[items.Length];
					for(int i = 0; i < items.Length; i++)
					{
						selection[i] = false;
					}
					break;
				default:
					selection = null;
					break;
			}
			return pattern;
		}
		
		/// <summary> 
		/// Checks the message against the expected and handled messages.
		/// </summary>
		/// <param name="type">MessageType</param>
		/// <param name="stMessage">The message.</param>
		/// <param name="stMessageKey">The messageKey, defined in TestCase.tfx-File</param>
		/// <param name="defaultResult">The default result, defined in TestCase.tfx-File</param>
		protected IMessagePattern CheckMessage(MessageType type, string stMessage, string stMessageKey, PromptResult defaultResult)
		{
			var result = Helpers.MessageHandlingFactory.CreateMessagePattern();
			result.Type = type;
			result.Message = stMessage;
			result.MessageKey = stMessageKey;

			var defMsg = Helpers.MessageHandlingFactory.CreateMessagePattern();	// create default-message

			// Before Install and after Uninstall every message is forwarded and nothing is
			// recorded.
			if(!_bActive)
			{
				// if this message handling was not installed/activated
				// initially always forward the messages to the IDE
				defMsg.Forward = true;
				return defMsg;
			}

			// check if the message is part of the list of expected messages ...
			for(int i = 0; i < _expectedMessages.Count; i++)
			{
				var tstMsg = _expectedMessages[i];
				// The first match wins and is consumed, so two identical expected patterns each
				// cover one occurrence.
				if(tstMsg.Match(result))
				{
					_expectedMessages.RemoveAt(i);	// remove found expected pattern
					_handledMessages.Add(tstMsg); 	// add the "handled" pattern to the list of handled messages
					
					// check if all messages were found
					if(IsFinished == true)		RaiseFinished();
					
					// message found, return message pattern (to get the result)
					return tstMsg;
				}
			}

			// check if the message is part of the list of handled messages
			foreach(var tstMsg in _handledMessages)
			{
				// A repeat of an already handled message is answered again only if its pattern
				// allows more than one occurrence; otherwise it falls through to the
				// unknown-message handling.
				if(tstMsg.Match(result) && tstMsg.AllowMoreThenOnce)
				{
					return tstMsg;
				}
			}

			switch(_handlingOfUnexpectedMessages)
			{
				case UnknownMessageHandling.Error:
					// Recorded for Check; the caller still gets the default pattern as answer.
					_unexpectedMessages.Add(result);
					if(_bFinishOnError == true)		RaiseFinished();
					break;
				case UnknownMessageHandling.Forward:
					defMsg.Forward = true;
					break;
				case UnknownMessageHandling.SendResult:
					defMsg.Result = defaultResult;
					break;
				// Other handling values return the default pattern unchanged and record nothing.
				default:
					break;
			} // end-of-switch-case

			return defMsg;
		} // end-of-function		
		

		/// <summary>Raises the Finished event</summary>
		private void RaiseFinished()
		{
			_bFinished = true;
			// Handlers run synchronously on the calling thread; Finished can be raised more than
			// once, e.g. by the timer and later by a match.
			if(Finished != null)	Finished(this, new EventArgs());
		}

		////////////////////////////////////////////////////////////////////////////
		// IMessageService members
		//
		/// <summary>Handles an error message.</summary>
		/// <param name="stMessage">The message.</param>
		public void Error(string stMessage)
		{
			// Plain messages carry no prompt answer, so 0 is passed as the default result.
			var pattern = CheckMessage(MessageType.Error, stMessage, "", 0);
			if(pattern.Forward)
			{
				OriginalService.Error(stMessage);
			}
		}

		/// <summary>Handles an warning message.</summary>
		/// <param name="stMessage">The message.</param>
		public void Warning(string stMessage)
		{
			var pattern = CheckMessage(MessageType.Warning, stMessage, "", 0);
			if(pattern.Forward)
			{
				OriginalService.Warning(stMessage);
			}
		}

		/// <summary>Handles an information message.</summary>
		/// <param name="stMessage">The message.</param>
		public void Information(string stMessage)
		{
			var pattern = CheckMessage(MessageType.Information, stMessage, "", 0);
			if(pattern.Forward)
			{
				OriginalService.Information(stMessage);
			}
		}
		
		/// <summary>Handles an prompt message.</summary>
		/// <param name="stMessage">The message.</param>
		/// <param name="choice">Which user-response(s) are possible (i.e., Ok, Retry, Cancel, ...).</param>
		/// <param name="defaultResult">The default response.</param>
		/// <returns>The result of the prompt/message.</returns>
		public PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PromptResult defaultResult)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
			if(pattern.Forward)
			{
				return OriginalService.Prompt(stMessage, choice, defaultResult);
			}
			return pattern.Result;
		}
		
		/// <summary>
		/// Shows a Prompt-message with additional multi-selection behaviour.
		/// </summary>
		/// <param name="stMessage">Message text</param>
		/// <param name="items">A list of display names of the items</param>
		/// <param name="choice">Prompt buttons (see PromptResult)</param>
		/// <param name="defaultResult">Default result for this message</param>
		/// <param name="selection">A bit field with additional user selections</param>
		/// <returns>Prompt result (see PromptResult)</returns>
		public PromptResult Prompt(string stMessage, object[] items, PELTELOR.ElreVia.Core.PromptChoice choice, PromptResult defaultResult, out bool[] selection)
		{
			// When forwarded, the selection derived from the pattern is replaced by the original
			// service's out value.
			var pattern = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
			if(pattern.Forward)
			{
				return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection);
			}
			return pattern.Result;
		}
		
	} // end-of-class
} // end-of-[namespace]
