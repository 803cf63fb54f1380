using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Effective values combine the project settings with the global defaults; set the Project
	/// properties, read the Effective ones.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Interface for accessing the working copy configuration
	/// </summary>
	public interface ISvnProjectConfiguration
	{
		/// <summary>
		/// The resulting conflict resolution mode
		/// </summary>
		SvnConflictResolutionMode EffectiveConflictResolutionMode { get; }
		/// <summary>
		/// The conflict resolution mode
		/// </summary>
		SvnConflictResolutionMode ProjectConflictResolutionMode { get; set; }
		/// <summary>
		/// The conflict resolution marker file mode
		/// </summary>
		SvnConflictUseMarkerMode ProjectConflictResolutionUseMarkers { get; set; }
		/// <summary>
		/// The resulting conflict resolution marker file mode
		/// </summary>
		SvnConflictUseMarkerMode EffectiveConflictResolutionUseMarkers { get; }
		/// <summary>
		/// The resulting <see cref="SvnAutoLockingMode">auto locking mode</see>
		/// </summary>
		SvnAutoLockingMode EffectiveAutoLockingMode { get; }
		/// <summary>
		/// The <see cref="SvnAutoLockingMode">auto locking mode</see>
		/// </summary>
		SvnAutoLockingMode ProjectAutoLockingMode { get; set; }
	}
	/// <summary>
	/// A null VersionInfoMode follows the trunk setting, and SaveThrough writes to the trunk even
	/// for a virtual revision.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Interface for accessing the working copy configuration. The revision version specific configuration will use the new extension container introduced with ElreVia 3.5 SP3
	/// </summary>
	public interface ISvnProjectConfiguration2 : ISvnProjectConfiguration
	{
		/// <summary>
		/// Project version info mode override or <c>null</c> if it should follow <see cref="Trunk"/>'s setting
		/// </summary>
		SvnVersionInfoMode? VersionInfoMode { get; set; }
		/// <summary>
		/// The effective version info mode
		/// </summary>
		SvnVersionInfoMode EffectiveVersionInfoMode { get; }
		/// <summary>
		/// Save the given setting to the trunk revision even if in principal the revision is virtual (e.g. <see cref="SvnRevisionType.Next"/>
		/// </summary>
		void SaveThrough();
	}
}
