/*
 * Builds message patterns that answer messages without forwarding them. LoginMessagePattern
 * creates a pattern through the factory and fills in type, result and multiple-choice answer. It
 * sets Forward to false and AllowMoreThenOnce to true, then appends the pattern to the caller's
 * list, wrapping it in MultiKeyMessagePattern when several message keys share one answer. The
 * wrapper passes every property except MessageKey straight to the wrapped pattern, and matches by
 * trying each of its keys on it in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TMBase
{
	/// <summary>
	/// This message pattern has the action for multiplie message keys.
	/// </summary>
	internal class MultiKeyMessagePattern : IMessagePattern
	{
		/// <summary>
		/// State is shared with the wrapped pattern: setting a delegated property through the
		/// wrapper changes it, and Match overwrites its MessageKey.
		/// </summary>
		IMessagePattern _basePattern;
		/// <summary>
		/// Keys tried by Match in array order; the first key that matches wins.
		/// </summary>
		string[] _msgKeys;

		public MultiKeyMessagePattern(IMessagePattern baseMsgPattern, string[] msgKeys)
		{
			_basePattern = baseMsgPattern;
			_msgKeys = msgKeys;
		}

		#region IMessagePattern implementation
		public MessageType Type
		{
			get { return _basePattern.Type; }
			set { _basePattern.Type = value; }
		}

		public string MessageKey
		{
			// Exposes the keys as one comma-joined string, e.g. {"A","B"} gives "A,B"; a key that
			// contains a comma would come back as two keys through the setter.
			get { return string.Join(",", _msgKeys); }
			// Empty entries are dropped, so "A,,B" yields two keys and an empty string yields
			// none, after which Match returns false.
			set { _msgKeys = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
		}

		public string Message
		{
			get { return _basePattern.Message; }
			set { _basePattern.Message = value; }
		}

		public PromptResult Result
		{
			get { return _basePattern.Result; }
			set { _basePattern.Result = value; }
		}

		public int MultipleChoiceResult
		{
			get { return _basePattern.MultipleChoiceResult; }
			set { _basePattern.MultipleChoiceResult = value; }
		}

		public PromptSelection Selection
		{
			get { return _basePattern.Selection; }
			set { _basePattern.Selection = value; }
		}

		public ISubControls SubControls
		{
			get { return _basePattern.SubControls; }
			set { _basePattern.SubControls = value; }
		}

		public bool AllowMoreThenOnce
		{
			get { return _basePattern.AllowMoreThenOnce; }
			set { _basePattern.AllowMoreThenOnce = value; }
		}

		public bool Forward
		{
			get { return _basePattern.Forward; }
			set { _basePattern.Forward = value; }
		}

		public bool IsOptional
		{
			get { return _basePattern.IsOptional; }
			set { _basePattern.IsOptional = value; }
		}

		public bool Match(IMessagePattern mp)
		{
			// Search for the first message with a matching key
			foreach (string key in _msgKeys)
			{
				// The key is written into the wrapped pattern before each test, so afterwards it
				// holds the matched key, or the last key tried if none matched.
				_basePattern.MessageKey = key;
				if (_basePattern.Match(mp))
					return true;
			}

			// Also reached at once when the key array is empty.
			return false;
		}

		public void Load(string stConfig)
		{
			// Loading is not intended, as this message pattern is only temporarily created
			throw new InvalidOperationException("This message pattern is only temporary and can't be loaded from the configuration!");
		}

		public string Save()
		{
			// Saving is not intended, as this message pattern is only temporarily created
			throw new InvalidOperationException("This message pattern is only temporary and must not be saved!");
		}

		#endregion
		#region helper methods
		public bool HasMessageKey(string stMsgKey)
		{
			// Compares whole elements with default string equality, so case and surrounding spaces
			// matter and a comma-joined string never matches.
			return Array.IndexOf(_msgKeys, stMsgKey) >= 0;
		}
		#endregion
	}

	static class LoginMessagePattern
	{
		#region internal methods
		internal static void AddMessages(List<PELTELOR.ElreVia.TestManager.MessageService.IMessagePattern> msgPatterns, MessageType type, string[] asMessageKeys,
			PELTELOR.ElreVia.Core.PromptResult result, PromptSelection selection, bool isOptional = false, int nMultipleChoiceResult = 0)
		{
			// No MessageKey is set on the inner pattern; the wrapper assigns one key at a time
			// while matching.
			IMessagePattern tmpMsgPat = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
			tmpMsgPat.Type = type;
			tmpMsgPat.Result = result;
			tmpMsgPat.MultipleChoiceResult = nMultipleChoiceResult;
			tmpMsgPat.IsOptional = isOptional;
			// With Forward false, a service that receives this pattern from CheckMessage returns
			// its Result or MultipleChoiceResult instead of calling the original service.
			tmpMsgPat.Forward = false;
			tmpMsgPat.AllowMoreThenOnce = true;
			msgPatterns.Add(new MultiKeyMessagePattern(tmpMsgPat, asMessageKeys));
		}

		internal static void AddMessage(List<IMessagePattern> msgPatterns, MessageType type, string msgKey,
			PromptResult result, PromptSelection selection, bool isOptional = false, int nMultipleChoiceResult = 0)
		{
			IMessagePattern tmpMsgPat = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
			tmpMsgPat.Type = type;
			// Single-key variant: the key goes straight onto the pattern, which is added without a
			// wrapper.
			tmpMsgPat.MessageKey = msgKey;
			tmpMsgPat.Result = result;
			tmpMsgPat.MultipleChoiceResult = nMultipleChoiceResult;
			tmpMsgPat.IsOptional = isOptional;
			tmpMsgPat.Forward = false;
			tmpMsgPat.AllowMoreThenOnce = true;
			msgPatterns.Add(tmpMsgPat);
		}
		#endregion
	}

}
