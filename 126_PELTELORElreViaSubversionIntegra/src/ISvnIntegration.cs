using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	#region Integration services
	/// <summary>
	/// Entry point to the plugin; the service properties return the base interface levels, so
	/// callers cast to the higher numbers they need.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Accessor object for SVN integration.
	/// </summary>
	public interface ISvnIntegration
	{
		/// <summary>
		/// Provides common operations
		/// </summary>
		ISvnCommonServices CommonServices { get; }
		/// <summary>
		/// Provides services to handle SVN events
		/// </summary>
		ISvnEventServices EventServices { get; }
		/// <summary>
		/// Provides services for project management
		/// </summary>
		ISvnProjectServices ProjectServices { get; }
		/// <summary>
		/// Provides services for remote sessions
		/// </summary>
		ISvnRemoteServices RemoteServices { get; }
		/// <summary>
		/// Provides services for SVN UI management
		/// </summary>
		ISvnUIServices UIServices { get; }
		/// <summary>
		/// Provides access to the reporter interface for SVN operations and hooks, connection status
		/// </summary>
		ISvnStatusCache StatusCache { get; }
		/// <summary>
		/// Does a consistency check for the working copy, debug mode only
		/// </summary>
		void CheckConsistency(ISvnCheckReporter reporter);
	}
	/// <summary>
	/// The session must target the same repository as the working copy and must be disposed after
	/// use.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration2 : ISvnIntegration
	{
		#region Remote sessions
		/// <summary>
		/// Create a remote session that can be used.
		/// </summary>
		/// <param name="url">Repository URL, must point to the same repository as the working copy does.</param>
		/// <param name="reporter">The reporter for the remote session</param>
		/// <returns>The remote session. Dispose the session after usage.</returns>
		ISvnRemoteSession CreateRemoteSession(Uri url, ISvnReporter reporter);
		#endregion
	}
	/// <summary>
	/// Its signature matches EventHandler, so it can be attached directly as a handler.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration3 : ISvnIntegration2
	{
		#region Remote cache clearing
		/// <summary>
		/// Can be provided as event handler to remote replacements or file saving actions to clear remote caches if a working copy action has been issued.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="args">Nothing</param>
		void ClearRemoteCaches(object sender, EventArgs args);
		#endregion
	}
	/// <summary>
	/// Adds a switch for automatic consistency checking; its getter and setter are both part of the
	/// contract.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration4 : ISvnIntegration3
	{ 
		#region Consitency checking
		/// <summary>
		/// When set, consistency checks run without an explicit CheckConsistency call.
		/// </summary>
		bool AutoCheckConsistency { get; set; }
		#endregion
	}
	/// <summary>
	/// Defaults apply only to newly loaded projects whose own mode is GlobalDefault.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration5 : ISvnIntegration4
	{
		#region Project configuration Q4.1
		/// <summary>
		/// The default/project conflict resolution mode for which, when set to e.g. <see cref="SvnConflictResolutionMode.Manual"/>, you make preset the mode for a newly loaded project
		/// whose mode has been set to <see cref="SvnConflictResolutionMode.GlobalDefault"/> 
		/// </summary>
		SvnConflictResolutionMode DefaultConflictResolutionMode { get; set; } 
		/// <summary>
		/// The default/project switch for marker files while conflict resolution, when set to e.g. <see cref="SvnConflictUseMarkerMode.UseMarkers"/>, you make preset the mode
		/// for a newly loaded project whose mode has been set to <see cref="SvnConflictUseMarkerMode.GlobalDefault"/>
		/// </summary>
		SvnConflictUseMarkerMode DefaultConflictResolutionUseMarkers { get; set; }
		/// <summary>
		/// The default automatic locking operation mode. Can be set to <see cref="SvnAutoLockingMode.GlobalDefault"/> to suppress automatic locking for new loaded projects by default.
		/// </summary>
		SvnAutoLockingMode DefaultAutoLockingMode { get; set; }
		#endregion
	}
	/// <summary>
	/// A found session is returned unopened and read-only; the caller closes it after use.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration6 : ISvnIntegration5
	{
		#region Cached remote sessions
		/// <summary>
		/// Try to find a remote session that is already open and can be used. If there is a remote session that is directly below the provided url in the url hierarchy without taking read-only connections into account,
		/// the remote session with the most specific url is returned. If there is no non-read-only session, return the most specific session.
		/// 
		/// The specificity check does not imply convert to canonical url in a textual sense! If there is a session for the url x and you request for an url x/y/z, you will
		/// get the remote session for url x, but if that location is already initialized (that is not gruaranteed for all project types), there still might be a negative response whether
		/// or not an object with that url can be accessed, but its value can be queried with the methods of the remote session.
		/// </summary>
		/// <param name="url">The subject URL after canonicalization</param>
		/// <returns>A remote session or <c>null</c> if there is no remote session that can be used for accessing any location below the url. The remote session is not open. Close it after usage.</returns>
		/// <remarks>The returned remote session is read-only - if you try whether or not you are authorized to write into the repository, an exception fill come next time but one.</remarks>
		ISvnRemoteSession3 GetCachedRemoteSession(Uri url);

		/// <summary>
		/// Tells whether the URL belongs to a repository that needs no connection.
		/// </summary>
		bool IsConnectionlessRepository(Uri url);
		#endregion
	}

	/// <summary>
	/// Both values are nullable; null selects the default, and setting a value equal to the default
	/// clears the cached decision.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration7 : ISvnIntegration6
	{
		#region Error handling on automatic lock failures
		/// <summary>
		/// The current mode when if automatic locking failed. Can be <c>null</c>, <c>true</c>, <c>false</c>. If <c>null</c>, the default mode is chosen. If <c>True</c>, the failure
		/// queru is shown each time the failure happens. If <c>false</c>, a predefined reaction is executed without any user query.
		/// </summary>
		/// <remarks>Setting the mode to anything that is the same as the default (i.e. <c>null</c> results in<c>null</c>, <c>false</c> results in the predefined
		/// reaction) clears the data cache respectively, so queries can occur again next time.
		/// </remarks>
		bool? AutoLockFailureQueryUser { get; set; }
		/// <summary>
		/// The mode of the automatic reaction used if <see cref="AutoLockFailureQueryUser"/> is <c>false</c>, wheras a predefined reaction is applied. Can be <c>null</c>, one of the
		/// values of <see cref="SvnAutoLockFailureReaction"/> is used.
		/// </summary>
		/// <remarks>Setting the mode to anything that is the same as the default (i.e. <c>null</c> results in<c>null</c>, <c>false</c> results in the predefined
		/// reaction) clears the data cache respectively, so queries can occur again next time.
		/// </remarks>
		SvnAutoLockFailureReaction? AutoLockFailureReaction { get; set; }

		#endregion
	}

	/// <summary>
	/// Both parameters are optional; with both null only the password prompt is forced.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration8 : ISvnIntegration7
	{
		#region (Re-)Authort credentials
		/// <summary>
		/// Force re-authentification even if credentials are set.
		/// </summary>
		/// <param name="userName">The user name. If <c>null</c>, still the old credentials are used, only the password is forced to be prompted to the user.</param>
		/// <param name="password">The password that should be used next time. If <c>null</c>, the password is prompted if necessary</param>
		void ForceCredentials(string userName = null, string password = null);
		#endregion
	}

	/// <summary>
	/// Default applies to newly loaded projects whose mode is Deactivate.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegration9 : ISvnIntegration8
	{
		#region Name change management
		/// <summary>
		/// The default/project svn version version info mode for which, when set to e.g. <see cref="SvnVersionInfoMode.Activate"/>, you make preset the mode for a newly loaded project
		/// whose mode has been set to <see cref="SvnVersionInfoMode.Deactivate"/>, i.e. that is disabled on default when a project is loaded.
		/// </summary>
		SvnVersionInfoMode DefaultSvnVersionInfoMode { get; set; }
		#endregion
	}

	/// <summary>
	/// Turns revisions and object ids into strings for command parameters.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegrationCommandHelper
	{
		/// <summary>
		/// The result can be read back with RevisionFromCommandParameterRepresentation on the
		/// second interface level.
		/// </summary>
		string ToCommandParameterRepresentation(ISvnRevision revision);
		/// <summary>
		/// Object id form for command parameters; no reverse parser for ids is declared here.
		/// </summary>
		string ToCommandParameterRepresentation(ISvnObjectId objectId);
	}
	/// <summary>
	/// Adds the reverse conversion for revisions only.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnIntegrationCommandHelper2 : ISvnIntegrationCommandHelper
	{ 
		/// <summary>
		/// Parses text produced by ToCommandParameterRepresentation for a revision.
		/// </summary>
		ISvnRevision RevisionFromCommandParameterRepresentation(string stRepresentation);
	}
	#endregion
}
