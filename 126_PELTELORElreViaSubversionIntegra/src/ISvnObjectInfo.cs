using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{	
	/// <summary>
	/// Object info; Node must not be used for Command or File items.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information operational type about an SVN object
	/// </summary>
	public interface ISvnObjectInfo
	{
		/// <summary>
		/// The virtual node that is associated with the provided id, illegal for <see cref="SvnItemType.Command"/> and <see cref="SvnItemType.File"/>
		/// </summary>
		IPSNode Node { get; }
		/// <summary>
		/// The project id where to find the object by default
		/// </summary>
		int ProjectHandle { get; }
		/// <summary>
		/// The id of the object in the domain model
		/// </summary>
		ISvnObjectId ObjectId { get; }
		/// <summary>
		/// A representation that is suitable to show the object id to the user in a meaningful manner
		/// </summary>
		string DisplayString { get; }
		/// <summary>
		/// Check if the objects refer to the same location in the remote or local repository (not necessarily equivalent, because one of the two may be read-only)
		/// </summary>
		/// <param name="other">The other SVN core information</param>
		/// <returns><c>true</c> if they refer to the same location, <c>false</c> otherwise</returns>
		bool IsForSameLocation(ISvnObjectInfo other);
		/// <summary>
		/// Check if the objects refers to the current object id
		/// </summary>
		/// <param name="other">The object id</param>
		/// <returns><c>true</c> if it is the case, <c>false</c> otherwise</returns>
		/// <remarks>The actual location is pre-determined by the values of the project ID and the object GUID, so only those two elements (so not internal
		/// state) is compatible.</remarks>
		bool IsForSameLocation(ISvnObjectId other);
	}
}
