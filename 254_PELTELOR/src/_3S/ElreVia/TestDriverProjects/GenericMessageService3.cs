/*
 * Wraps an original message service so that a test can intercept its messages.
 * GenericMessageService3 to GenericMessageService6 each derive from the previous class and
 * implement the next IMessageService interface. Every method first calls the inherited
 * CheckMessage with the message type, the text, the key and a default answer. If the returned
 * pattern says Forward, the call goes to the wrapped service unchanged; otherwise the pattern's
 * stored answer is returned in place of a user's reply. Each class hides OriginalService with a
 * cast to its own interface version, so the wrapped service must implement the newest interface
 * whose methods are called.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	/// <summary>
	/// Extension of the IMessageService2 interface with the methods added in IMessageService3.
	/// </summary>
	public class GenericMessageService3 : GenericMessageService2, IMessageService3
	{
		/// <summary>
		/// Hides the base property by casting it to IMessageService3. The cast throws an
		/// InvalidCastException when the wrapped service does not implement that interface.
		/// </summary>
		private IMessageService3 OriginalService
		{
			get
			{
				return (IMessageService3)base.OriginalService;
			}
		}

		public GenericMessageService3(IEngine engine)
			: base(engine)
		{
		}

		/// <summary>
		/// Messages without a reply pass PromptResult.Unknown as the default. The message arguments
		/// are not given to CheckMessage; they reach only the original service.
		/// </summary>
		public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				OriginalService.Error(stMessage, stMessageKey, messageArguments);
		}

		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				OriginalService.Warning(stMessage, stMessageKey, messageArguments);
		}

		public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Information, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				OriginalService.Information(stMessage, stMessageKey, messageArguments);
		}

		/// <summary>
		/// When the call is not forwarded, pattern.Result is returned as the answer the test
		/// expects for this prompt.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (pattern.Forward)
				return OriginalService.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			return pattern.Result;
		}

		/// <summary>
		/// This CheckMessage overload also assigns the selection array. If the call is forwarded,
		/// the original service assigns it again through the same out parameter, so its selection
		/// wins.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);
			if (pattern.Forward)
				return OriginalService.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			return pattern.Result;
		}

		/// <summary>
		/// The stored-result text and key are not passed to CheckMessage; they matter only when the
		/// call is forwarded.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (pattern.Forward)
				return OriginalService.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			return pattern.Result;
		}
	}


	/// <summary>
	/// Adds the IMessageService4 multiple-choice prompt, which is intercepted the same way as the
	/// others.
	/// </summary>
	public class GenericMessageService4 : GenericMessageService3, IMessageService4
	{
		private IMessageService4 OriginalService
		{
			get
			{
				return (IMessageService4)base.OriginalService;
			}
		}

		public GenericMessageService4(IEngine engine)
			: base(engine)
		{
		}

		#region IMessageService4 Members
		/// <summary>
		/// An intercepted call returns pattern.MultipleChoiceResult, an index, rather than a
		/// PromptResult. The options and the initial selection go only to the original service.
		/// </summary>
		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = CheckMessage(MessageType.MultipleChoice, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				return OriginalService.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			return pattern.MultipleChoiceResult;
		}
		#endregion
	}

	/// <summary>
	/// Adds the IMessageService5 variants that carry a details click handler. The handler and its
	/// arguments are never given to CheckMessage, so they take effect only on forwarded calls.
	/// </summary>
	public class GenericMessageService5 : GenericMessageService4, IMessageService5
	{
		private IMessageService5 OriginalService
		{
			get
			{
				return (IMessageService5)base.OriginalService;
			}
		}

		public GenericMessageService5(IEngine engine)
			: base(engine)
		{
		}
		#region IMessageService5 Members

		/// <summary>
		/// The overloads without a key parameter pass an empty string as the key to CheckMessage.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Error, stMessage, "", PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Warning, stMessage, "", PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Information, stMessage, "", PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
			return pattern.Result;
		}

		/// <summary>
		/// Like the plain item prompt, the selection comes from CheckMessage unless the call is
		/// forwarded, in which case the original service assigns it.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = CheckMessage(MessageType.Prompt, stMessage, "", items, out selection, defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
			return pattern.Result;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, "", defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
			return pattern.Result;
		}

		/// <summary>
		/// The overloads from here on take a message key and pass it to CheckMessage, unlike the
		/// keyless ones above.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Error, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Warning, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Information, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				this.OriginalService.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			return pattern.Result;
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, items, out selection, defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			return pattern.Result;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.Prompt, stMessage, stMessageKey, defaultResult);
			if (pattern.Forward)
				return this.OriginalService.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			return pattern.Result;
		}

		/// <summary>
		/// Like MultipleChoicePrompt, a call that is not forwarded returns the index held in
		/// pattern.MultipleChoiceResult.
		/// </summary>
		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.MultipleChoice, stMessage, stMessageKey, PromptResult.Unknown);
			if (pattern.Forward)
				return this.OriginalService.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			return pattern.MultipleChoiceResult;
		}
		#endregion
	}

	/// <summary>
	/// Adds the IMessageService6 prompt that shows custom controls.
	/// </summary>
	public class GenericMessageService6 : GenericMessageService5, IMessageService6
	{
		private IMessageService6 OriginalService
		{
			get
			{
				return (IMessageService6)base.OriginalService;
			}
		}

		public GenericMessageService6(IEngine engine)
			: base(engine)
		{
		}
		#region IMessageService6 Members

		/// <summary>
		/// Only this method passes an extra object, the control provider, to CheckMessage, using
		/// the CustomControlsPrompt message type.
		/// </summary>
		public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			IMessagePattern pattern = this.CheckMessage(MessageType.CustomControlsPrompt, stMessage, stMessageKey, defaultResult, controlProvider);
			if (pattern.Forward)
				return this.OriginalService.PromptWithCustomControls(stMessage, controlProvider, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			return pattern.Result;
		}

		#endregion
	}
}
