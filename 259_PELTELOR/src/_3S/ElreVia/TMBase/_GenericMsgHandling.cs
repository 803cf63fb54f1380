/*
 * Intercepts message-service calls. Each method first asks the inherited CheckMessage for a
 * pattern that describes the message. When that pattern's Forward flag is false, it answers from
 * the pattern, and the void error, warning and information calls show nothing. Otherwise it passes
 * the same arguments on to the wrapped original service. The classes stack by version, each adding
 * the members of one newer service interface and narrowing OriginalService to that interface by a
 * cast. Overloads without a message key pass an empty string as the key to CheckMessage.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.OptionStorageWin;
using PELTELOR.ElreVia.TestManager.MessageService;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMBase
{
	/// <summary>
	/// Adds the multiple-choice prompt on top of the version 3 wrapper; the engine goes unchanged
	/// to the base constructor.
	/// </summary>
	public class GenericMessageService4 : GenericMessageService3, PELTELOR.ElreVia.Core.IMessageService4, PELTELOR.ElreVia.Core.IMessageService3, PELTELOR.ElreVia.Core.IMessageService2, PELTELOR.ElreVia.Core.IMessageService
	{
		/// <summary>
		/// Hides the base property with a private one cast to the version 4 interface; an explicit
		/// reference cast to an interface the object lacks throws InvalidCastException, so the
		/// wrapped service must implement it before any call is forwarded.
		/// </summary>
		private PELTELOR.ElreVia.Core.IMessageService4 OriginalService
		{
			get
			{
				return ((PELTELOR.ElreVia.Core.IMessageService4)base.OriginalService);
			}
		}

		public GenericMessageService4(PELTELOR.ElreVia.Core.IEngine engine) : base(engine)
		{
		}

		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			// A multiple-choice prompt has no PromptResult answer of its own, so OK is passed as
			// the default result, and an intercepted call returns the pattern's integer
			// MultipleChoiceResult instead.
			IMessagePattern messagePattern = CheckMessage(MessageType.MultipleChoice, stMessage, stMessageKey, PromptResult.OK);
			if (!messagePattern.Forward)
			{
				return messagePattern.MultipleChoiceResult;
			}
			// Options, initial selection and cancellability never reach CheckMessage, so they
			// cannot affect whether the message is intercepted; they are only used when
			// forwarding.
			return OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
		}
	}

	/// <summary>
	/// Adds the details-button variants of the version 5 interface; each pair of overloads differs
	/// only in whether a message key and format arguments are supplied.
	/// </summary>
	public class GenericMessageService5 : GenericMessageService4, PELTELOR.ElreVia.Core.IMessageService5, PELTELOR.ElreVia.Core.IMessageService4, PELTELOR.ElreVia.Core.IMessageService3, PELTELOR.ElreVia.Core.IMessageService2, PELTELOR.ElreVia.Core.IMessageService
	{
		/// <summary>
		/// Same narrowing cast as in the base class, now to the version 5 interface, so forwarding
		/// from these methods needs the wrapped service to implement it.
		/// </summary>
		private PELTELOR.ElreVia.Core.IMessageService5 OriginalService
		{
			get
			{
				return ((PELTELOR.ElreVia.Core.IMessageService5)base.OriginalService);
			}
		}

		public GenericMessageService5(PELTELOR.ElreVia.Core.IEngine engine) : base(engine)
		{
		}

		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			// Void notifications have nothing to return, so when the pattern says not to forward,
			// the error is dropped and the details handler and its arguments are never used.
			if (CheckMessage(MessageType.Error, stMessage, "", PromptResult.OK).Forward)
			{
				OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			}
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			if (CheckMessage(MessageType.Warning, stMessage, "", PromptResult.OK).Forward)
			{
				OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			}
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			if (CheckMessage(MessageType.Information, stMessage, "", PromptResult.OK).Forward)
			{
				OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			}
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			// The caller's defaultResult is passed to CheckMessage, and an intercepted prompt
			// returns the pattern's Result rather than that default value directly.
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			// Items and the out selection go through CheckMessage, so selection is assigned even
			// when the prompt is intercepted; when the call is forwarded, the original service's
			// output replaces it.
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			// The store-result text and key are not given to CheckMessage, so interception here
			// depends only on type, message and default result, the same as the overload without
			// them.
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
		}

		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			// In keyed overloads the message key goes to CheckMessage, while the format arguments
			// are only used when the call is forwarded.
			if (CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.OK).Forward)
			{
				OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.OK).Forward)
			{
				OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (CheckMessage(MessageType.Information, stMessage, stMessageKey, PromptResult.OK).Forward)
			{
				OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			}
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern result = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			// Same scheme as MultipleChoicePrompt: the details handler is ignored when the call is
			// intercepted, and the pattern's MultipleChoiceResult is returned.
			IMessagePattern messagePattern = CheckMessage(MessageType.MultipleChoice, stMessage, stMessageKey, PromptResult.OK);
			if (!messagePattern.Forward)
			{
				return messagePattern.MultipleChoiceResult;
			}
			return OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}
	}

	/// <summary>
	/// Adds prompts that show caller-supplied custom controls.
	/// </summary>
	public class GenericMessageService6 : GenericMessageService5, PELTELOR.ElreVia.Core.IMessageService6, PELTELOR.ElreVia.Core.IMessageService5, PELTELOR.ElreVia.Core.IMessageService4, PELTELOR.ElreVia.Core.IMessageService3, PELTELOR.ElreVia.Core.IMessageService2, PELTELOR.ElreVia.Core.IMessageService
	{
		private PELTELOR.ElreVia.Core.IMessageService6 OriginalService
		{
			get
			{
				return ((PELTELOR.ElreVia.Core.IMessageService6)base.OriginalService);
			}
		}

		public GenericMessageService6(PELTELOR.ElreVia.Core.IEngine engine) : base(engine)
		{
		}

		public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			// Unlike the other prompts, this one passes the control provider to CheckMessage along
			// with the WithCustomControls type, so it is available while the prompt is checked.
			IMessagePattern result = CheckMessage(MessageType.WithCustomControls, stMessage, stMessageKey, defaultResult, controlProvider);
			if (!result.Forward)
			{
				return result.Result;
			}
			return OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}
	}
}
