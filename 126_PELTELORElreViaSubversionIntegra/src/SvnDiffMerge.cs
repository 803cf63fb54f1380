using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Obsolete hook kept for compatibility; its LocalOnlyProperties enumeration is live, so
	/// callers should not cache its result.
	/// </summary>
	[Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsObjectSerializationCustomizationHook (in the RevisionControlSystemHooks) instead.")]
	[ReleasedInterface]
	/// <summary>
	/// An hook for diff merge tools that want to control the set of local only properties
	/// </summary>
	public interface ISvnDiffMergeCustomizationHook
	{
		/// <summary>
		/// Get all properties that are local only, see <see cref="SvnPropertyInfo.IsLocal"/>.
		/// The enumerable output is live, so the available information can change dynamically
		/// </summary>
		IEnumerable<Guid> LocalOnlyProperties { get; }
	}
}
