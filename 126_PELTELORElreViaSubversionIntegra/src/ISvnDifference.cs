using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Describes a remote change; ObjectInfo carries the revision, so DiffKind and
	/// PropertiesChanged are relative to it.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides information about a remote change of an object (a remote change object).
	/// </summary>
	public interface ISvnDifference
	{
		/// <summary>
		/// Information about the subject including the revision
		/// </summary>
		ISvnObjectInfo ObjectInfo { get; }
		/// <summary>
		/// The difference kind
		/// </summary>
		SvnDiffKind DiffKind { get; }
		/// <summary>
		/// <c>true</c> if the properties of the subject have been modified, <c>false</c> otherwise
		/// </summary>
		bool PropertiesChanged { get; }
	}
}
