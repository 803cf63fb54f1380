/*
 * Message services that never show anything to a user. Each of their methods formats the call into
 * an "Unexpected ..." line, adds it to the _errors collection inherited from
 * UnexpectedMessageService2, and returns at once. UnexpectedMessageService3 through 6 form one
 * inheritance chain, and each class adds the members of the next IMessageService interface while
 * keeping the same recording behaviour. Prompts resolve without input by returning the caller's
 * defaultResult. List prompts select nothing, and multiple choice prompts return the initial
 * selection or -1.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IecValues;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	/// <summary>
	/// Records the error, information, warning and plain prompt calls of IMessageService3; the
	/// engine is only handed on to the base constructor.
	/// </summary>
	internal class UnexpectedMessageService3 : UnexpectedMessageService2, IMessageService3
	{
		public UnexpectedMessageService3(IEngine engine) : base(engine)
		{
		}

		public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			// messageArguments are not inserted into the text. For Error("Disk full", "E1") the
			// recorded line is "Unexpected error: Disk full <Key: E1>", and a null key gives
			// "<Key: >".
			_errors.Add(string.Format("Unexpected error: {0} <Key: {1}>", stMessage, stMessageKey));
		}

		public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected information: {0} <Key: {1}>", stMessage, stMessageKey));
		}

		/// <summary>
		/// Returns defaultResult unchanged, so the caller continues with the answer it declared as
		/// its default; choice is not looked at.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
			return defaultResult;
		}

		/// <summary>
		/// stStoreResultText and stStoredResultKey are neither recorded nor used; only the message
		/// and key reach the recorded line.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
			return defaultResult;
		}

		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
			// selection gets one false entry per item, so the caller sees nothing chosen. A null
			// items array throws NullReferenceException here, after the line has already been
			// recorded.
			selection = new bool[items.Length];
			for (int i = 0; i < selection.Length; i++)
			{
				selection[i] = false;
			}
			return defaultResult;
		}

		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected warning: {0} <Key: {1}>", stMessage, stMessageKey));
		}
	}

	/// <summary>
	/// Adds the multiple choice prompt of IMessageService4 on top of the level 3 behaviour.
	/// </summary>
	internal class UnexpectedMessageService4 : UnexpectedMessageService3, IMessageService4
	{
		public UnexpectedMessageService4(IEngine engine) : base(engine)
		{
		}

		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected multiple choice prompt: {0} <Key: {1}>", stMessage, stMessageKey));
			// A non-cancellable prompt returns the initial selection, and a cancellable one
			// returns -1. Example: with options {"A","B"} and nInitialSelection 1, the result is 1
			// when bCancellable is false and -1 when it is true.
			if (!bCancellable)
			{
				return nInitialSelection;
			}
			return -1;
		}
	}

	/// <summary>
	/// Adds the ...WithDetails overloads of IMessageService5; none of them invokes
	/// detailsClickHandler, so details callbacks never run.
	/// </summary>
	internal class UnexpectedMessageService5 : UnexpectedMessageService4, IMessageService5
	{
		public UnexpectedMessageService5(IEngine engine) : base(engine)
		{
		}

		public void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			// Overloads without a message key record only the message text, with no "<Key: ...>"
			// suffix.
			_errors.Add("Unexpected error with details: " + stMessage);
		}

		public void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected error with details: {0} <Key: {1}>", stMessage, stMessageKey));
		}

		public void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			_errors.Add("Unexpected information with details: " + stMessage);
		}

		public void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected information with details: {0} <Key: {1}>", stMessage, stMessageKey));
		}

		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected multiple choice prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
			// Uses the same rule as MultipleChoicePrompt: the initial selection when not
			// cancellable, otherwise -1.
			if (!bCancellable)
			{
				return nInitialSelection;
			}
			return -1;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			_errors.Add("Unexpected prompt with details: " + stMessage);
			return defaultResult;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			_errors.Add("Unexpected prompt with details: " + stMessage);
			return defaultResult;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
			return defaultResult;
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			_errors.Add("Unexpected prompt with details: " + stMessage);
			// As in the level 3 list prompt, every entry of selection is false and items must not
			// be null.
			selection = new bool[items.Length];
			for (int i = 0; i < selection.Length; i++)
			{
				selection[i] = false;
			}
			return defaultResult;
		}

		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
			return defaultResult;
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
			selection = new bool[items.Length];
			for (int i = 0; i < selection.Length; i++)
			{
				selection[i] = false;
			}
			return defaultResult;
		}

		public void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
		{
			_errors.Add("Unexpected warning with details: " + stMessage);
		}

		public void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			_errors.Add(string.Format("Unexpected warning with details: {0} <Key: {1}>", stMessage, stMessageKey));
		}
	}

	/// <summary>
	/// Top of the chain, so an instance can be passed wherever any of IMessageService3 to
	/// IMessageService6 is expected.
	/// </summary>
	internal class UnexpectedMessageService6 : UnexpectedMessageService5, IMessageService6
	{
		public UnexpectedMessageService6(IEngine engine) : base(engine)
		{
		}

		public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			// controlProvider is never asked for controls; the prompt resolves to defaultResult
			// like the others.
			_errors.Add(string.Format("Unexpected prompt with custom control: {0} <Key: {1}>", stMessage, stMessageKey));
			return defaultResult;
		}
	}
}
