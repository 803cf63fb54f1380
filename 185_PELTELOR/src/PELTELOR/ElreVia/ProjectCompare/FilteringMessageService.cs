/*
 * Wraps another message service and passes every call on to it, except that calls carrying a
 * message key found in the filtered set are dropped instead of shown. A dropped notice simply
 * returns, and a dropped prompt answers with a fixed result chosen from the prompt's choice kind.
 * Each forwarding method tests the wrapped object for the richest interface version it implements
 * and falls back step by step to simpler overloads, losing details handlers, keys or stored-result
 * data along the way. Calls that carry no message key are never filtered.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using _SD = System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// <see cref="IMessageService"/> implementation that filters the messages displayed on the output window
	/// </summary>
	class FilteringMessageService : IMessageService5, IMessageService4, IMessageService3, IMessageService2, IMessageService
	{
		/// <summary>
		/// Both arguments must be non-null, but Debug.Assert only checks this in debug builds. The
		/// keys are held in a Set so that each keyed call can test membership with Contains.
		/// </summary>
		public FilteringMessageService (IMessageService msOrig, IEnumerable<string> filteredKeys)
		{
			_SD.Debug.Assert(msOrig != null && filteredKeys != null);
			m_msOrig = msOrig;
			m_filteredKeys = new Set<string>(filteredKeys);
		}

		/// <summary>
		/// This overload has no message key, so it is never filtered. If the wrapped service lacks
		/// IMessageService5, the message goes to plain Error and the details handler and arguments
		/// are dropped, so no details link is shown.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Error(stMessage);
		}

		/// <summary>
		/// Same pattern as ErrorWithDetails without a key: it is never filtered, and it falls back
		/// to plain Warning without details.
		/// </summary>
		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Warning(stMessage);
		}

		/// <summary>
		/// Same pattern as ErrorWithDetails without a key: it is never filtered, and it falls back
		/// to plain Information without details.
		/// </summary>
		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			else
				m_msOrig.Information(stMessage);
		}

		/// <summary>
		/// This prompt has no key, so the user is always asked. The fallback passes defaultResult
		/// through but drops the details handler.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
			return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// There is no filtering here. Whichever overload runs assigns selection, because each one
		/// takes it as an out parameter.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
			return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}

		/// <summary>
		/// The fallback has three steps: IMessageService5 keeps everything; IMessageService2 keeps
		/// the stored-result text and key but loses the details; the base Prompt keeps only the
		/// message, choice and default.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
		{
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
			IMessageService2 msMessageService2 = m_msOrig as IMessageService2;
			if (msMessageService2 != null)
				return msMessageService2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// A filtered key returns before any output. Otherwise IMessageService5 gets all arguments,
		/// IMessageService3 keeps the key and arguments without the details, and the base service
		/// receives only the message text.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			else if (m_msOrig is IMessageService3)
				((IMessageService3)m_msOrig).Error(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Error(stMessage);
		}

		/// <summary>
		/// Filtering and fallback order match the keyed ErrorWithDetails, routed to the warning
		/// methods.
		/// </summary>
		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			else if (m_msOrig is IMessageService3)
				((IMessageService3)m_msOrig).Warning(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Warning(stMessage);
		}

		/// <summary>
		/// Filtering and fallback order match the keyed ErrorWithDetails, routed to the information
		/// methods.
		/// </summary>
		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				msMessageService5.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			else if (m_msOrig is IMessageService3)
				((IMessageService3)m_msOrig).Information(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Information(stMessage);
		}

		/// <summary>
		/// When the key is filtered, the answer comes from DefaultPromptResult and the caller's
		/// defaultResult is ignored. For example, a YesNo prompt with defaultResult No still
		/// returns Yes.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return FilteringMessageService.DefaultPromptResult(choice);

			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			if (m_msOrig is IMessageService3)
				return ((IMessageService3)m_msOrig).Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			return m_msOrig.Prompt(stMessage, choice, defaultResult);

		}

		/// <summary>
		/// Maps the choice kind to the result a filtered prompt returns. YesNo, YesNoCancel and
		/// YesYesAllNoNoAll give Yes, OKCancel gives OK, AbortRetryIgnore gives Ignore and
		/// RetryCancel gives Retry. Any other value also gives Yes.
		/// </summary>
		private static PromptResult DefaultPromptResult(PromptChoice choice)
		{
			switch (choice)
			{
				case PromptChoice.YesNo:
				case PromptChoice.YesNoCancel:
				case PromptChoice.YesYesAllNoNoAll:
					return PromptResult.Yes;
				case PromptChoice.OKCancel:
					return PromptResult.OK;
				case PromptChoice.AbortRetryIgnore:
					return PromptResult.Ignore;
				case PromptChoice.RetryCancel:
					return PromptResult.Retry;
				default:
					return PromptResult.Yes;
			}
		}

		/// <summary>
		/// When the key is filtered, selection is an empty array whatever the length of items. With
		/// three items, selection.Length is 0, so callers must not index it by item position
		/// without checking its length.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
			{
				selection = new bool[0];
				return FilteringMessageService.DefaultPromptResult(choice);

			}

			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			if (m_msOrig is IMessageService3)
				return ((IMessageService3)m_msOrig).Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);

		}

		/// <summary>
		/// After the filter check, the fallback has four steps. IMessageService5 keeps all
		/// arguments. IMessageService3 drops the details. IMessageService2 also drops the key and
		/// arguments but keeps the stored-result data. The base Prompt keeps only the message,
		/// choice and default.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return FilteringMessageService.DefaultPromptResult(choice);

			IMessageService5 msMessageService5 = m_msOrig as IMessageService5;
			if (msMessageService5 != null)
				return msMessageService5.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			if (m_msOrig is IMessageService3)
				return ((IMessageService3)m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			if (m_msOrig is IMessageService2)
				return ((IMessageService2)m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			return m_msOrig.Prompt(stMessage, choice, defaultResult);

		}

		/// <summary>
		/// A filtered key returns 0 whatever nInitialSelection is. IMessageService5 is tried before
		/// IMessageService4. If the wrapped service implements neither, this throws
		/// NotImplementedException rather than falling back to a plain prompt.
		/// </summary>
		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return 0;
			IMessageService5 ms5 = m_msOrig as IMessageService5;
			IMessageService4 ms4 = m_msOrig as IMessageService4;
			if (ms5 != null)
				return ms5.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			else if (ms4 != null)
				return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			else 
				throw new NotImplementedException();
		}

		/// <summary>
		/// Like MultipleChoicePromptWithDetails: a filtered key gives 0, and a wrapped service
		/// without IMessageService4 makes the call throw NotImplementedException.
		/// </summary>
		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return 0;
			IMessageService4 ms4 = m_msOrig as IMessageService4;
			if (ms4 != null)
				return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			else
				throw new NotImplementedException();
		}

		#region IMessageService3 Members

		/// <summary>
		/// A filtered key returns silently. Otherwise the key and arguments reach IMessageService3
		/// if it is implemented, or are dropped in favour of plain Error.
		/// </summary>
		public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				ms3.Error(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Error(stMessage);
		}

		/// <summary>
		/// Filtering and fallback match the keyed Error, routed to the warning methods.
		/// </summary>
		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				ms3.Warning(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Warning(stMessage);
		}

		/// <summary>
		/// Filtering and fallback match the keyed Error, routed to the information methods.
		/// </summary>
		public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return;
			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				ms3.Information(stMessage, stMessageKey, messageArguments);
			else
				m_msOrig.Information(stMessage);
		}

		/// <summary>
		/// A filtered key returns DefaultPromptResult(choice), not defaultResult. Without
		/// IMessageService3, the base prompt receives only the message, choice and default.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return FilteringMessageService.DefaultPromptResult(choice);

			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				return ms3.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			else
				return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// As in the keyed details variant, a filtered key yields an empty selection array
		/// alongside the default result.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
			{
				selection = new bool[0];
				return FilteringMessageService.DefaultPromptResult(choice);
			}

			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				return ms3.Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			else
				return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}

		/// <summary>
		/// Without IMessageService3 this goes straight to the base Prompt and does not try
		/// IMessageService2. The stored-result text and key are therefore lost for services that
		/// implement only IMessageService2.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
		{
			if (m_filteredKeys.Contains(stMessageKey))
				return FilteringMessageService.DefaultPromptResult(choice);

			IMessageService3 ms3 = m_msOrig as IMessageService3;
			if (ms3 != null)
				return ms3.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			else
				return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		#endregion

		#region IMessageService2 Members

		/// <summary>
		/// This has no key, so it is never filtered. When the wrapped service lacks
		/// IMessageService2, the stored-result text and key are ignored and the user is asked every
		/// time.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
		{
			IMessageService2 ms2 = m_msOrig as IMessageService2;
			if (ms2 != null)
				return ms2.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			else
				return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// This does nothing when the wrapped service lacks IMessageService2, since there is then
		/// no stored result to reset.
		/// </summary>
		public void ResetStoredResult(string stStoredResultKey)
		{
			IMessageService2 ms2 = m_msOrig as IMessageService2;
			if (ms2 != null)
				ms2.ResetStoredResult(stStoredResultKey);
		}

		#endregion

		#region IMessageService Members

		/// <summary>
		/// The base overloads carry no message key, so they always pass straight through to the
		/// wrapped service.
		/// </summary>
		public void Error(string stMessage)
		{
			m_msOrig.Error(stMessage);
		}

		public void Warning(string stMessage)
		{
			m_msOrig.Warning(stMessage);
		}

		public void Information(string stMessage)
		{
			m_msOrig.Information(stMessage);
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
		{
			return m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// This is passed through unfiltered, and the wrapped service assigns selection.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
		{
			return m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}

		#endregion

		/// <summary>stores the original <see cref="IMessageService"/> implementation</summary>
		private IMessageService m_msOrig = null;

		/// <summary>stores the message keys that are to be filtered</summary>
		private Set<string> m_filteredKeys = null;
	}
}
