using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// The range is half-open: End is the first revision after it, so the number of revisions is
	/// End minus Start, for example Start 5 and End 8 give revisions 5, 6 and 7.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnMergeRange
	{
		/// <summary>
		/// Start is inclusive.
		/// </summary>
		long Start { get; } // [start, end) i.e. the first rev after the range!
		/// <summary>
		/// End is exclusive, the first revision after the range.
		/// </summary>
		long End { get; }
		/// <summary>
		/// Tells whether the range also applies to children.
		/// </summary>
		bool Inheritable { get; }
	}
}
