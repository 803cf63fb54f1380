/*
 * Bounds a range of revisions by its start and end revisions.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnRevisionRange
	{
		ISvnRevision StartRevision { get; }

		ISvnRevision EndRevision { get; }
	}
}
