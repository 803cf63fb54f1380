using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	// Hints for usage:
	// - In most cases you can use the data that is considered to be the "WorkingCopy"
	//   You get an instance of the object that is in the "WorkingCopy" by using the IProjectStructure interface with the method GetObject().
	//   This is handled by the SVN plugin, so no changes are necessary in other code.
	// - In all other cases you have to be carefull, because other modules can tread the1 data as fix data, that is not alterable.
	//   E.g. everything that is related to a meta object has to be cloned first by yourself.

	[ReleasedInterface]
	/// <summary>
	/// Interface for common SVN operations
	/// </summary>
	public interface ISvnCommonServices
	{
		#region Factory functions - create identifications
		/// <summary>
		/// Create a identification of an object that is addressed symbolic
		/// </summary>
		/// <param name="type">The symbolic name</param>
		/// <returns>A identification of the given object at its <see cref="SvnRevisionType.Committed"/> revision</returns>
		ISvnRevision CreateRevision(SvnRevisionType type);
		/// <summary>
		/// Create a identification of an object that is addressed by a revision number
		/// </summary>
		/// <param name="nRevision">The number of the revision. It must be a positive number.</param>
		/// <returns>A identification of the given object at the given revision</returns>
		ISvnRevision CreateRevision(long nRevision);
		/// <summary>
		/// Create a identification of an object that is addressed by a time specification
		/// </summary>
		/// <param name="time">The time. Can be given in a local or in a UTC reference.</param>
		/// <returns>A identification of the given object at the given revision</returns>
		ISvnRevision CreateRevision(DateTime time);
		/// <summary>
		/// Create a revision range specification
		/// </summary>
		/// <param name="startRevision">The start revision (inclusive). Must not be <c>null</c> and addressed by number.</param>
		/// <param name="endRevision">The end revision (inclusive). Must not be <c>null</c>. If given by a number, it must be greater than or the same as the start revision.</param>
		/// <returns>The revision range.</returns>
		ISvnRevisionRange CreateRevisionRange(ISvnRevision startRevision, ISvnRevision endRevision);
		/// <summary>
		/// Create a identification of an object that is managed by the SVN plugin
		/// </summary>
		/// <param name="nProjectHandle">The project handle where the object is located in.</param>
		/// <param name="objectGuid">The guid of the object. It must be a valid guid of an <see cref="IPSNode"/> object (virtual or not). Can be omitted in case of the project itself.</param>
		/// <returns>The identification of the given object</returns>
		ISvnObjectId CreateObjectId(int nProjectHandle, 
			[Optional] Guid objectGuid);
		/// <summary>
		/// Overload taking the node itself; unlike the handle-and-guid form it needs no separate
		/// project handle, since the node is passed directly.
		/// </summary>
		ISvnObjectId CreateObjectId(IPSNode node);

		/// <summary>
		/// Get information about the object that is identified by the given <paramref name="id"/>. The object must exist in the working copy.
		/// </summary>
		/// <param name="id">The object id that also contains the project, where the object is supposed to be.</param>
		/// <returns>The information</returns>
		ISvnObjectInfo GetObjectInfo(ISvnObjectId id);
		#endregion

		#region Factory functions - create property values
		/// <summary>
		/// Create property value data
		/// </summary>
		/// <param name="stValue">The property to interpret as an UTF-8 string</param>
		/// <returns>The encapsulated data</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="stValue"/> is <c>null</c></exception>
		ISvnPropertyValue CreatePropertyValue(string stValue);

		/// <summary>
		/// Create property value data
		/// </summary>
		/// <param name="value">The property to interpret as a byte array of any type</param>
		/// <returns>The encapsulated data</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="value"/> is <c>null</c></exception>
		ISvnPropertyValue CreatePropertyValue(byte[] value);
		#endregion

		#region Authentication stuff
		/// <summary>
		/// Checks if some cached authentication data is known at the moment
		/// </summary>
		bool IsAuthenticationDataExisting {
			// Only reports whether cached credentials exist at this moment;
			// ClearAuthenticationData makes it false until new data is cached.
			get;
		}
		/// <summary>
		/// Clears all cached authentication data
		/// </summary>
		void ClearAuthenticationData();
		#endregion

		#region Status
		/// <summary>
		/// Evaluates a multitude of status infos and converts them to an overall format
		/// </summary>
		/// <param name="infos">The infos to consolidate</param>
		/// <returns>The consolidated infos. A single object will be represented only once.</returns>
		IList<ISvnStatusInfo> ConsolidateStatusInfos(IEnumerable<ISvnStatusInfo> infos);
		#endregion
		#region Working Mode
		/// <summary>
		/// Gets the SVN working mode. If the SVN server is connected, there is no offline mode. But restricted svn is possible.
		/// </summary>
		bool OfflineMode {
			// Read-only here; the mode changes only through SetOfflineMode, so callers cannot flip
			// it by assignment.
			get; 
		}
		/// <summary>
		/// Sets the SVN working mode
		/// </summary>
		/// <param name="bOffline">Offline mode (true / false)</param>
		void SetOfflineMode(bool bOffline);
		#endregion

		#region Simple queries
		/// <summary>
		/// Lists all other objects on the same level in the project's object hierarchy
		/// </summary>
		/// <param name="id">The source object</param>
		/// <returns>Information about all siblings</returns>
		IList<ISvnObjectInfo> GetSiblings(ISvnObjectId id);
		/// <summary>
		/// Counterpart of GetSiblings one level down: lists the direct children of the given id
		/// rather than the objects beside it.
		/// </summary>
		IList<ISvnObjectInfo> GetChildren(ISvnObjectId parentId);
		#endregion
		#region Helpers
		/// <summary>
		/// Pure URL helper that yields the URL one level up; it takes no project handle or
		/// revision, so it works on the URL alone.
		/// </summary>
		Uri GetParentUrl(Uri url);
		#endregion
		/// <summary>
		/// Instructs the SVN plugin to clean all states that relate to the given revision context.
		/// If you use SVN objects with a specific revision context, you have to make sure you destruct all arond
		/// those objects and then call this function for cleaning up the internal state if you want to avoid memory
		/// leakages.
		/// This function is automatically called when disconnecting from a project with a working copy
		/// </summary>
		/// <param name="objectRevisionContext">The revision context</param>
		void CleanObjectAtRevisionContext(Guid objectRevisionContext);
	}

	/// <summary>
	/// Each numbered interface extends the previous one, so an implementation of a higher number
	/// also serves every lower one; members are only ever added in a new number.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnCommonServices2 : ISvnCommonServices
	{
		#region Identifications
		/// <summary>
		/// Get the type of a SVN object id
		/// </summary>
		/// <param name="id">The id</param>
		/// <returns>The object id type</returns>
		SvnItemType GetObjectIdType(ISvnObjectId id);

		/// <summary>
		/// Gets the anchor type
		/// </summary>
		/// <param name="id">The id</param>
		/// <returns>The anchor type</returns>
		SvnObjectIdAnchorType GetAnchorType(ISvnObjectId id);

		/// <summary>
		/// Extracts the object guid of a SVN object id.
		/// If the id is a file object and the object is located in an archive, then the meta object guid will be returned.
		/// The timestamp in the SVN info will never be taken into account.
		/// </summary>
		/// <param name="id">The identification of an object (or links onto objects)</param>
		/// <param name="bResolve"><c>True</c> if the reference should be resolved, must not be set of the caller doesn't know the best due which is the default usage</param>
		/// <returns>The extracted object guid if available, none if the object guid can not be extracted (e.g. the node has never been commited)</returns>
		Guid? GetObjectGuid(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Gets the node from a SVN object id.
		/// If the svn object id doesn't contain any information about its physical cached node, the necessary cached revision node will be read from the SVN server.
		/// </summary>
		/// <param name="id">The SVN object id</param>
		/// <param name="bResolve"><c>True</c> if the reference should be resolved, must not be set of the caller doesn't know the best due which is the default usage</param>
		/// <returns>A cached revision node</returns>
		IPSNode GetPsNode(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Get the repository path of the provided id
		/// </summary>
		/// <param name="id">The id</param>
		/// <param name="bResolve"><c>True</c> if the reference should be resolved, must not be set of the caller doesn't know the best due which is the default usage</param>
		/// <returns>The repository path</returns>
		string GetObjectPath(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Return the on-disk object path and extracted archive path, if available
		/// </summary>
		/// <param name="id">The id</param>
		/// <param name="bResolve"><c>True</c> if the reference should be resolved, must not be set of the caller doesn't know the best due which is the default usage</param>
		/// <returns>List of on-disk path(s), can be empty</returns>
		IEnumerable<string> GetOnDiskPathes(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Create a identification of an object that is managed by the SVN plugin knowing its project handle and its repository relative path.
		/// </summary>
		/// <param name="nProjectHandle">The project handle where the object is located in.</param>
		/// <param name="stRelPath">The repository path relative to the project. It must start with a '/'.</param>
		/// <param name="type">The type of the item</param>
		/// <returns>The identification of the given object</returns>
		/// <exception cref="ArgumentException">If the repository path is syntatically not correct, or the type is not a file or a folder</exception>
		ISvnObjectId CreateObjectId(int nProjectHandle, string stRelPath, SvnItemType type);

		/// <summary>
		/// Checks if the given identification refers to a local item, i.e. it is part of the working copy and has the a valid SVN identity.
		/// </summary>
		/// <param name="id">The identification</param>
		/// <returns><c>true</c> if it is local, <c>false</c> otherwise</returns>
		bool IsLocal(ISvnObjectId id);

		/// <summary>
		/// Get the parent id
		/// </summary>
		/// <param name="id">The id to check</param>
		/// <returns>The id of the parent node in the same conceptual revision</returns>
		ISvnObjectId GetParent(ISvnObjectId id);

		/// <summary>
		/// Gets the item type
		/// </summary>
		/// <param name="id">The id to check</param>
		/// <returns>The item type</returns>
		SvnItemType GetItemType(ISvnObjectId id);

		/// <summary>
		/// Gets the types of the single links that identify an object
		/// </summary>
		/// <param name="id">The id to check</param>
		/// <returns>The object anchor types</returns>
		SvnObjectIdAnchorType GetAnchorTypes(ISvnObjectId id);
		#endregion

		#region Status
		/// <summary>
		/// Generic form of ConsolidateStatusInfos that returns the richer ISvnStatusInfo3;
		/// bKeepOriginalInfos defaults to false, so unless asked the inputs are merged and not
		/// kept.
		/// </summary>
		IList<ISvnStatusInfo3> ConsolidateStatusInfos<TStatusInfo>(IEnumerable<TStatusInfo> infos, bool bKeepOriginalInfos = false) where TStatusInfo : ISvnStatusInfo;
		#endregion
		#region Synthetisation
		/// <summary>
		/// Creates a copy of the given id all its link and revision information replaced by a synthesized variant.
		/// Synthesized meens that actual knowledge about object revisions and object states are replaced by a suggested virtual state.
		/// </summary>
		/// <param name="id">The base id</param>
		/// <returns>The synthesized copy</returns>
		/// <remarks>Has no effect to already synththesized ids and to non-remote ids, only the anchor information is taken over in the latter case.</remarks>
		ISvnObjectId CreateSynthesized(ISvnObjectId id);
		#endregion
		#region Url targets
		/// <summary>
		/// Create an url target for commands that operate on urls.
		/// </summary>
		/// <param name="urlWithoutPeg">An URL to the remote object</param>
		/// <param name="revision">A revision number of the remote repository (not of the local working copy)</param>
		/// <returns>The target object</returns>
		/// <remarks>Take care when you initialize the revision to <see cref="SvnRevisionType.Working"/> because there is no working copy, therefore use the following semantic:
		/// <list type="bullet">
		/// <item>If you set the revision to committed, then the object will be accessed with the revision committed to the repository,
		/// if not it *may* lead to another object (the other one in the graph of copyies by history), who is commited last at the URL</item>
		/// <item>If you set the revision to working, it will be interpreted as the current value on the repository at the time of the access</item>
		/// </list>
		/// </remarks>
		ISvnUrlTarget CreateSvnTarget(Uri urlWithoutPeg, ISvnRevision revision = null);
		/// <summary>
		/// Parse an url that contains a revision of an object
		/// </summary>
		/// <param name="urlWithPeg">The url + @ + peg revision string</param>
		/// <returns>Both information as object</returns>
		ISvnUrlTarget ParseUrlWithPegRevision(Uri urlWithPeg);
		/// <summary>
		/// Parse an url that contains a revision of an object
		/// </summary>
		/// <param name="stUrlWithPeg">The url + @ + peg revision string</param>
		/// <returns>Both information as object</returns>
		ISvnUrlTarget ParseUrlWithPegRevision(string stUrlWithPeg);
		#endregion
	}
	/// <summary>
	/// Location-aware variant of the authentication members; ClearAuthenticationData here takes the
	/// locations to clear instead of clearing every cache.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnCommonServices3 : ISvnCommonServices2
	{
		#region Authentication data
		/// <summary>
		/// Clear the authentication data cache at the specified location
		/// </summary>
		/// <param name="locations">locations</param>
		void ClearAuthenticationData(AuthenticationDataCacheLocations locations);
		/// <summary>
		/// Get the locations where credentials are found at the moment
		/// </summary>
		AuthenticationDataCacheLocations ExistingAuthenticationDataLocations { get; }
		#endregion
	}


}
