/*
 * Condenses a batch of project-structure changes into one net change per node, keyed by node type,
 * name and parent guid. Each IPSChange becomes a ConsolidatedPSChange with an add counter and a
 * modify counter. Changes with the same key are merged by summing those counters, and a key whose
 * counters both return to zero is dropped. As a result, an Add followed by a Remove of the same
 * node cancels out, while any Modify keeps the entry alive and takes precedence in
 * ConsolidatedAction. HasChange then asks about the net action for a given node type.
 */
namespace PELTELOR.ElreVia.TaskObject
{
	using System;
	using System.Diagnostics;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.TaskObject.LicensedSoftwareMetrics;

	#region class ConsolidatedPSChange
	[DebuggerDisplay("ConsolidatedPSChange: {GetStringRepresentation()}")]
	sealed class ConsolidatedPSChange
	{
		internal static ConsolidatedPSChange CreateInstance(IPSChange psChange)
		{
            IPSNode node = psChange.AffectedNode;
            Guid parent = Guid.Empty;
            IPSNode parentNode = node.ParentNode;
            if(parentNode != null)
                parent = parentNode.ObjectGuid;
            // The parent guid stays Guid.Empty for a node without a parent, so all root nodes of
            // the same type and name share one key.
            return new ConsolidatedPSChange(node.ObjectType, node.GetName(false), parent, psChange.Action);
		}

		ConsolidatedPSChange(Type type, string stName, Guid gdParentObject, PSChangeAction eAction)
		{
			_type = type;
			_stName = stName;
			_gdParentObject = gdParentObject;

			// Remove counts as a negative add. Any other action leaves both counters at zero.
			switch(eAction)
			{
				case PSChangeAction.Add:
					_iCountAdd++;
					break;
				case PSChangeAction.Remove:
					_iCountAdd--;
					break;
				case PSChangeAction.Modified:
					_iCountModify++;
					break;
			}
		}
		internal void Merge(ConsolidatedPSChange other)
		{
			_iCountModify += other._iCountModify;
			_iCountAdd += other._iCountAdd;
		}

		internal bool Existent
		{
			get
			{
				return _iCountAdd != 0 || _iCountModify != 0;
			}
		}
		/// <summary>
		/// Example: Add, Modify, then Remove of one node gives add 0 and modify 1, so the result is
		/// Modified. Two Adds give Add. All counters at zero give the cast value -1.
		/// </summary>
		internal PSChangeAction ConsolidatedAction
		{
			get
			{
				PSChangeAction eResult = (PSChangeAction)(-1);
				if (_iCountModify > 0)
				{
					eResult = PSChangeAction.Modified;
				}
				else if (_iCountAdd > 0)
				{
					eResult = PSChangeAction.Add;
				}
				else if (_iCountAdd < 0)
				{
					eResult = PSChangeAction.Remove;
				}
				return eResult;
			}
		}

		internal Type Type { get { return _type; } }

		#region Equals/GetHashCode
		/// <summary>
		/// Equality and hash use only the type, name and parent string, never the counters. That
		/// lets the dictionary find the stored entry for a node whatever its counts are.
		/// </summary>
		public override bool Equals(object obj)
		{
			ConsolidatedPSChange other = obj as ConsolidatedPSChange;
			if (other == null)
				return false;
			return GetStringRepresentation().Equals(other.GetStringRepresentation());
		}
		public override int GetHashCode()
		{
			return GetStringRepresentation().GetHashCode();
		}
		#endregion

		private string GetStringRepresentation()
		{
			LStringBuilder lbResult = new LStringBuilder();
			lbResult.Append(_type.ToString()).Append("\t");
			lbResult.Append(_stName).Append("\t");
			lbResult.Append(_gdParentObject).Append("\t");
			return lbResult.ToString();
		}

		private Type _type;
		private string _stName;
		private Guid _gdParentObject;

		int _iCountAdd;
		int _iCountModify;
	}
	#endregion

	#region class ConsolidatedPSChanges
	sealed class ConsolidatedPSChanges
	{
		internal ConsolidatedPSChanges(IPSChange[] changes)
		{
			_htChanges = new Dictionary<ConsolidatedPSChange, ConsolidatedPSChange>();
			for (int i = 0; i < changes.Length; ++i)
			{
				ConsolidatedPSChange psChange = ConsolidatedPSChange.CreateInstance(changes[i]);
				ConsolidatedPSChange cachedPSChange = null;
				if (_htChanges.TryGetValue(psChange, out cachedPSChange))
				{
					cachedPSChange.Merge(psChange);
					// Once the counts cancel, the entry is removed, and a later change for the
					// same key starts a fresh entry.
					if (!cachedPSChange.Existent)
					{
						_htChanges.Remove(cachedPSChange);
					}
				}
				else
				{
					// Key and value are the same instance, so TryGetValue hands back the stored
					// object to merge into. An entry whose only change had another action is
					// stored even though it is not Existent, because Existent is checked only
					// after a merge.
					_htChanges.Add(psChange, psChange);
				}
			}
		}

		internal int CountChanges
		{ get { return _htChanges.Count; } }

		/// <summary>
		/// Returns at the first entry of the given type, even if another entry of that type would
		/// match eAction. Dictionary enumeration order is unspecified.
		/// </summary>
		internal bool HasChange(Type type, PSChangeAction eAction)
		{
			foreach(ConsolidatedPSChange psChange in _htChanges.Keys)
			{
				if (psChange.Type == type)
					return eAction == psChange.ConsolidatedAction;
			}
			return false;
		}
		private Dictionary<ConsolidatedPSChange, ConsolidatedPSChange> _htChanges;
	}
	#endregion
}
