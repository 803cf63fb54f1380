using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Works on repository URLs directly and needs no working copy.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnRemoteServices
	{
		void SetRevisionPropertyValue (Uri url, ISvnRevision revision, string stPropertyName, ISvnPropertyValue propertyValue, ISvnReporter reporter);

		ISvnRemotePSNode CreateRemoteNode (Uri url, ISvnRevision revision, ISvnReporter reporter);

		IMetaObjectStub GetObjectAtRevision (Guid objectRevisionContext, Uri url, ISvnRevision revision, SvnObjectRevisionMode mode, ISvnReporter reporter);

		/// <summary>
		/// With bSwallowNonExistingException set, a missing URL does not raise the non-existence
		/// exception.
		/// </summary>
		IList<ISvnDirEntry> List (Uri url, ISvnRevision revision, SvnDepth depth, SvnDirEntryItems entryTypes, bool bRetrieveLocks, bool bSwallowNonExistingException, ISvnReporter reporter);
       
		IList<ISvnLogInfo> GetLog ( Uri url, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, ISvnReporter reporter );

		/// <summary>
		/// The three CheckUrl methods report their results through the args object and return
		/// nothing.
		/// </summary>
		void CheckUrlForNewProject (ISvnUrlAcceptFilterArgs args);

		void CheckUrlForCopyDestination ( ISvnUrlAcceptFilterArgs args );

		void CheckUrlForExistingProject ( ISvnUrlAcceptFilterArgs args );

		/// <summary>
		/// Returns a callback, so checks can be passed to UI url controls and combined.
		/// </summary>
		Action<ISvnUrlAcceptFilterArgs> CheckUrlByParentFactory ( ISvnObjectId parent );
	}

	[ReleasedInterface]
	public interface ISvnRemoteServices2 : ISvnRemoteServices
	{
		void DeleteRevisionPropertyValue ( Uri url, ISvnRevision revision, string stPropertyName, ISvnReporter reporter );

		IList<ISvnLogInfo> GetLog (Uri url, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnRemoteServices3 : ISvnRemoteServices2
	{
		void CreateRemoteDirectory ( Uri url, string stCommitMessage, ISvnReporter reporter );

		IList<ISvnLogInfo> GetLog(Uri url, IEnumerable<ISvnRevisionRange> revisionRanges, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnRemoteServices4 : ISvnRemoteServices3
	{
		void Delete (Uri url, string logMessage, ISvnReporter reporter);

		void Rename (Uri url, string newName, string logMessage, ISvnReporter reporter);

		void Copy (Uri sourceUrl, Uri destinationUrl, string logMessage, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnRemoteServices5 : ISvnRemoteServices4
	{
		/// <summary>
		/// Finds equivalent <see cref="ISvnObjectId"/>s in the PSTree of the project in charge for <paramref name="nProjectHandle"/> for <paramref name="url"/> 
		/// whose remote url equals <paramref name="url" />. Checks if the remote <paramref name="url" /> is committable w.r.t. the url of the element <paramref name="nProjectHandle"/> 
		/// is resident in.
		/// </summary>
		Action<ISvnUrlAcceptFilterArgs> CheckUrlByObjectUniqueness (int nProjectHandle);

		/// <summary>
		/// Acts as adapter for a list of <see cref="ISvnUrlAcceptFilterArgs"/> to call them one after the other. This way 
		/// UI facilities can only check one callback, whereas the client side logic may comprise many.
		/// </summary>
		Action<ISvnUrlAcceptFilterArgs> CheckUrlByAggregatedUrlCheckers (Action<ISvnUrlAcceptFilterArgs>[] urlCheckers);
	}

	/// <summary>
	/// Disposable: callers must dispose the session to release it.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnRemoteSession : IDisposable
	{
		Uri Url { get; }

		/// <summary>
		/// Moves the session to another URL, which changes the base that relative paths are
		/// resolved against.
		/// </summary>
		void Reparent(Uri url);

		Uri Root { get; }

		string MakeRelativePath (Uri url);

		/// <summary>
		/// Paths are relative to the session; MakeRelativePath produces them from absolute URLs.
		/// </summary>
		IList<ISvnDirEntry> List(string stRelDir, ISvnRevision revision, SvnDirEntryItems entryTypes, bool bSwallowNonExistingException);
		SvnNodeKind GetNodeKind (string stRelPath, ISvnRevision revision, bool bSwallowNonExistingException);
	}

	[ReleasedInterface]
	public interface ISvnRemoteSession2 : ISvnRemoteSession
	{
		/// <summary>
		/// Converts a symbolic revision to a numeric one.
		/// </summary>
		long ResolveRevision(ISvnRevision revision);

		ISvnDirEntry Stat(string stRelPath, ISvnRevision revision, bool bSwallowNonExistingException);
	}

	[ReleasedInterface]
	public interface ISvnRemoteSession3 : ISvnRemoteSession2
	{
		IPropDictWithException GetProperties(Uri url, ISvnRevision revision, string stPropName = null);

		void Validate();

		/// <summary>
		/// Reports that the session is connection-less.
		/// </summary>
		bool IsConnectionLess { get; }
	}
}
