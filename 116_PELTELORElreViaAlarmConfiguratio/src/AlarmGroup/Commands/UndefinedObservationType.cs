/*
 * Placeholder observation type that keeps only the name of a type it cannot resolve. Its type is
 * NONE, its details and content strings are empty, and its search blocks and replacements are
 * null.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	/// <summary>
	/// Will be used to show a undefined observation type and shall be 
	/// used within the context of a missing UDT-Factory
	/// </summary>
	sealed class UndefinedObservationType :
		IObservationType, IConfigurable
	{
		private string _stUnknownObservationType;

		#region constructors

		/// <summary>
		/// Leaves the name null. NewInstance uses this constructor, so its copies carry no name.
		/// </summary>
		internal UndefinedObservationType()
		{
		}

		/// <param name="stUnknownObservationType"></param>
		internal UndefinedObservationType(string stUnknownObservationType)
		{
			_stUnknownObservationType = stUnknownObservationType;
		}
		#endregion

		#region IConfigurable Members
		public string Name
		{
			get { return _stUnknownObservationType; }
		}


		public string Details 
		{
			get { return string.Empty; }
		}

		#endregion

		#region IObservationType Members
		public ObservationType Type
		{
			get { return ObservationType.NONE; }
		}

		public IObservationType NewInstance
		{
			get { return new UndefinedObservationType(); }
		}

		public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
		{
			// Returns null rather than an empty array, so callers must handle null.
			return null;
		}

		public string GetContentString(EditorPosition position)
		{
			return string.Empty;
		}
		
		public IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
		{
			// Replace changes nothing and reports no message.
			return null;
		}
		#endregion
	}
}
