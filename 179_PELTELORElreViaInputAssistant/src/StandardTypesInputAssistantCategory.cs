/*
 * Supplies the standard-types category of the input assistant by building its item list once with
 * Common.CollectStandardTypes and reusing it. The list does not depend on project, object or view.
 * Flags, formatter and view options are fixed.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	[TypeGuid("{6922267C-ED90-4ab7-B273-8DA493EA6541}")]
	public class StandardTypesInputAssistantCategory : IStandardTypesInputAssistantCategory
	{
		/// <summary>
		/// Set this through CallbackOperator before the first GetItems or IsEmpty call, because the
		/// cached items keep the callback they were built with.
		/// </summary>
		private AcceptOperatorEventHandler _callback = null;

		private IInputAssistantItem[] _items = null;

		#region IInputAssistantCategory2 Members

		public IInputAssistantArgumentsFormatter ArgumentsFormatter
		{
			get { return null; }
			// The assigned value is dropped, so the getter still returns null.
			set { }
		}

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The items are collected on first use and then reused. A null result is not cached,
			// so the next call collects again.
			if (_items == null)
				_items = Common.CollectStandardTypes(_callback);
			return _items;
		}

		private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardTypesInputAssistantCategory");

		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		public bool GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}

		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
		}


		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			if (_items == null)
				_items = Common.CollectStandardTypes(_callback);
			if (_items == null || _items.Length == 0)
				return true;
			return false;
		}

		public bool Sorted { get { return false; } }
		public bool EnableWithArguments { get { return false; } }
		public bool EnableStructuredView { get { return false; } }
		#endregion

		#region IStandardTypesInputAssistantCategory Members

		public AcceptOperatorEventHandler CallbackOperator
		{
			set { _callback = value; }
		}

		#endregion
	}
}
