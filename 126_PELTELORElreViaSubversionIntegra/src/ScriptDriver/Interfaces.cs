#pragma warning disable 1591, 1587, 108
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Path = System.IO.Path;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	#region Interfaces
	
	/// <summary>
	/// This interface describes the Subversion Systray-Symbol that shows the Repository connection status and gives notifications
	/// </summary>
	/// <since>3.5.15.0</since>
	[ReleasedInterface]
	public interface ISubversion
	{
		#region Repository Management
			
		/// <summary>
		/// Imports a project from a remote repository URL into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		/// <example><h5>Example 1</h5>
		/// <code language="CDS">
		/// def_extended_object scriptobject;
		/// scriptobject := createcheckout('https://repository.example/Examples/Colorruler', 'C:\Projects\MyProject', 'Test', FALSE, FALSE);
		/// if (scriptobject &lt;> NULL) then
		///		(* import successfully completed, do something with the just checked-out project *)
		///		scriptobject.close_all_others();
		/// end_if;
		/// </code>
		/// </example>
		/// <example><h5>Example 2 (will not work)</h5>
		/// <code language="CDS">
		///  (* this example will not work as you have to specify the project file (*.project) as project_name argument (and not the name it should have after the successfull import *)
		///  scriptProject := createcheckout('https://repository.example/Examples/Colorruler', 'Demonstration/Testproj' , FALSE);
		/// if scriptProject &lt;> NULL then
		///		(* import successfully completed, do something with the just checked-out project *)
		///		scriptProject.close_all_others();
		/// end_if;
		/// </code>
		/// </example>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, bool as_primary_project = true, bool omit_externals = false);
		
		/// <summary>
		/// Imports a project from a remote repository URL into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, bool as_primary_project = true, bool omit_externals = false);
		
		
		/// <summary>
		/// Imports a project from a remote repository URL at the specified revision into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="revision">The revision to check out</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		/// <example><h5>Example 1</h5>
		/// <code language="CDS">
		///  var
		/// 	_scriptObj : IExtendedObject<IScriptProject>;
		/// end_var
		/// &lt;#
		///	_scriptObj := subversion.checkout('http://127.0.0.1/Examples/Colorruler', 'C:\Projects\MyProject', 'Test', 3, FALSE, FALSE);
		/// if _scriptObj &lt;> NULL then
		///		(* import successfully completed, do something with the just checked-out project *)
		///		_scriptObj.close_all_others();
		/// end_if;
		/// #>
		/// </code>
		/// </example>
		/// <example><h5>Example 2 (will not work)</h5>
		/// <code language="CDS">
		/// (* this example will not work as you have to specify the project file (*.project) as project_name argument (and not the name it should have after the successfull import *)
		/// scriptProject := createcheckout('https://repository.example/Examples/Colorruler', 'Demonstration/Testproj' , 1, FALSE);
		/// if scriptProject &lt;> NULL then
		///		(* import successfully completed, do something with the just checked-out project *)
		///		scriptProject.close_all_others();
		/// end_if;
		/// </code>
		/// </example>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, long revision, bool as_primary_project = true, bool omit_externals = false);
		
		/// <summary>
		/// Imports a project from a remote repository URL at the specified revision into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="revision">The revision to check out</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, long revision, bool as_primary_project = true, bool omit_externals = false);
		
		/// <summary>
		/// Imports a project from a remote repository URL at the specified revision time into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="revision">The revision time to check out</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, DateTime revision, bool as_primary_project = true, bool omit_externals = false);
		
		/// <summary>
		/// Imports a project from a remote repository URL at the specified revision time into the local project system using version info mode None.
		/// </summary>
		/// <param name="url">The URL to check out</param>
		/// <param name="project_path">The path (excluding project name) where the project should be place into (Should be the same as the repository structure. Do not specify the project filename)</param>
		/// <param name="project_name">The project name where the project should be palce into</param>
		/// <param name="revision">The revision time to check out</param>
		/// <param name="as_primary_project">True if it should be made the primary project, false otherwise</param>
		/// <param name="omit_externals">True if externals should be ommited, false otherwise</param>
		/// <return>The extended script object for the just created and imported project</return>
		/// <since>3.5.15.40</since>
		IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, DateTime revision, bool as_primary_project = true, bool omit_externals = false);
		#endregion
		#region Offline Mode
		/// <summary>
		/// Indicates whether the currently checked-out repository is in offline mode. (Read Only)
		/// </summary>
		/// <since>3.5.17.0</since>
		/// <example>
		/// <code language="CDS">
		/// (* in offline mode, it is useless to try to determine whether a specific repository object is locked *)
		/// if recentScriptObject.svn.is_locked AND recentScriptObject.svn.is_versioned AND subversion.offline_mode = FALSE then
		///		recentScriptObject.svn.unlock();
		/// end_if;
		///</code>
		///</example>
		bool offline_mode
		{
			// This is read-only here. Switching goes through set_offline_mode, which can also
			// revalidate the locks of every open project.
			get;
		}
		
		/// <summary>
		/// Changes the offline mode of the currently checked-out repositories. 
		/// </summary>
		/// <param name="mode">True for transition to offline mode, false for re-switching to online mode.</param>
		/// <param name="revalidate_locks">Indicates whether all locks currently present in all open projects shall be revalidated.</param>
		/// <since>3.5.17.0</since>
		/// <example>
		/// <code language="CDS">
		/// subversion.set_offline_mode(TRUE,TRUE);
		/// </code>
		/// </example>
		void set_offline_mode(bool mode, bool revalidate_locks = true); 
		#endregion
	}


	/// <summary>
	/// This interface describes the Version Compatibility Manager / Subversion Systray-Symbol that shows the Repository connection status and gives notifications.
	/// This interface extends the <see cref="ISubversion"/> interface by adding authentication callbacks to the scripting environment.
	/// </summary>
	/// <since>3.5.15.21</since>
	[ReleasedInterface]
	public interface ISubversion3 : ISubversion2
	{
		#region Repository Management
		
			/// <summary>
		/// Returns the revision log for subversion connected objects
		/// </summary>
		/// <param name="remote_uri">The target to retrieve the log from. Valid values are the currently checked-out repository (<see cref="IVersionedProject"/> or <see cref="IDeletedVersionedObject"/> object) or an URL (string or System.Uri objects)</param>
		/// <param name="revisions">The revisions to retrieve the log for. This argument is expected to be a <see cref="List{T}"/> object with two <see cref="System.UInt64"/> elements representing a revision range or an object of type <see cref="System.UInt64"/> indicating the revision id or <see cref="System.DateTime"/>object representing the date and time to retrieve the logfor. (Default: If omitted, the working copy's revision will be used. If there's no such revision (as e.g. the requested object is not versioned) zero will be indicating HEAD))</param>
		/// <param name="limit">Maximum number of log entries to be returned. Set this 0 to retrieve all log entries.</param>
		/// <param name="stop_on_copy">Congigures whether log operation iteration shall be stopped when hitting a copy (rename or move) operation.</param>
		/// <param name="retrieve_all_properties">Sets whether all revision properties (aside of log message, author and commit date) shall be fetched.</param>
		/// <returns>List of <see cref="ILogInfo"/> structures describing a certain log entry.</returns>
		/// <since>3.5.15.21</since>
		IList<ILogInfo> get_log(object remote_uri, object revisions = null, int limit = 0, bool stop_on_copy = true, bool retrieve_all_properties = false);
		
		#endregion
		#region Authentication Handling
		/// <summary>
		/// Called when the repository requests username and password.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///    eid := subversion.set_auth_username_password(subversion_auth_username_password);	
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_username_password(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_username_password( args : IAuthenticationRequest ) : boolean
		/// var
		/// 	auth : IUsernamePasswordAuthenticationRequest;
		/// end_var
		/// begin
		/// 	auth := args;
		///	auth.username := 'myusername'; (* you may instead prompt the script operator for the username *)
		///	auth.password := 'mypassword'; (* you may oinstead prompt the script operator for the password *)
		///	auth.may_save := false; (* modifications to this field have no effect here. Fully handling the may_save property requires having authentication request implemented in the native code host and passing back the result. *)
		/// 	auth.cancel := false;
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_username_password := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_username_password( RRF(SUB(subversion_auth_username_password_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_auth_username_password(eid);
		/// END_PROGRAM
		///
		/// function subversion_auth_username_password_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<IUsernamePasswordAuthenticationRequest> auth_username_password;
		
		/// <summary>
		/// Called when the repository requests the username.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_username(subversion_auth_username);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_username(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_username( args : IAuthenticationRequest ) : boolean
		/// var
		///	auth : IUserNameAuthenticationRequest;
		/// end_var
		/// begin
		///	auth := args;
		///	auth.username := 'myusername'; (* you may instead prompt the script operator for the username *)
		/// 	auth.cancel := false;
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_username := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_username( RRF(SUB(subversion_auth_username_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_auth_username(eid);
		/// END_PROGRAM
		///
		/// function subversion_auth_username_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<IUserNameAuthenticationRequest> auth_username;
		
		/// <summary>
		/// Called when the repository requests the password.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_password(subversion_auth_password);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_password(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_password( args : IAuthenticationRequest ) : boolean
		/// var
		///	auth : IPasswordAuthenticationRequest;
		/// end_var
		/// begin
		///	auth := args;
		///	auth.password := 'mypassword'; (* you may instead prompt the script operator for the password *)
		/// 	auth.cancel := false;
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_password := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_password( RRF(SUB(subversion_auth_password_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_auth_password(eid);
		/// END_PROGRAM
		///
		/// function subversion_auth_password_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<IPasswordAuthenticationRequest> auth_password;
		
		/// <summary>
		/// Called when the repository requests a client certificate.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_certificate(subversion_auth_certificate);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_certificate(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_certificate( args : IAuthenticationRequest ) : boolean
		/// var
		///	auth : IClientCertificateRequest;
		/// end_var
		/// begin
		///	auth := args;
		///	auth.certificatefile := 'C:\myClientCertificate.crt';
		/// 	args.cancel := false;
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_certificate := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_certificate( RRF(SUB(subversion_auth_certificate_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_auth_certificate(eid);
		/// END_PROGRAM
		///
		/// function subversion_auth_certificate_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<IClientCertificateRequest> auth_certificate;
		
		/// <summary>
		/// Called when the the repository requests to prompt the ServerTrust menu.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_servertrust(subversion_auth_servertrust);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_servertrust(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_servertrust( args : IAuthenticationRequest ) : boolean
		/// var
		///     auth : IServerTrustRequest;
		///     info : CDS;
		/// end_var
		/// begin
		/// 	auth := args;
		///	auth.accepted := true; (* we accept unconditionally here. This is the way to go only in exceptional situations. *)
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_servertrust := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		///
		///<#	//retrieve additional eror information
		///	if auth.common_name <> NULL OR auth.fingerprint <> NULL OR auth.issuer <> NULL OR auth.certificate_value <> NULL then
		///		if (SVN_FAILURES_OTHER AND auth.failures) <> 0 then
		///			info := '\n\nOther error condition on server: '+auth.explanations["OTHER_EXPLANATION"];
		///		end_if;
		///		if (SVN_FAILURES_EXPIRED AND auth.failures) <> 0 then
		///			info := info+'\n\nThe certificate validity period has expired. Valid from time: '+auth.explanations["DATE_FROM"]+'; valid to time: '+auth.explanations["DATE_UNTIL"];
		///		end_if;
		///		if (SVN_FAILURES_CN AND auth.failures) <> 0 then
		///			info := info+'\n\nThe certificate hostname common name '''+auth.explanations["CN_EXPLANATION"]+''' does not match the requested hostname';
		///		end_if;
		///		if (SVN_FAILURES_UNKNOWN AND auth.failures) <> 0 then
		///			info := info+'\n\nThe certificate issuer common name '''+auth.explanations["CN_EXPLANATION"]+''' is unknown to subversion.';
		///		end_if;
		///		if (SVN_FAILURES_REJECT AND auth.failures) <> 0 then
		///			info := info+'\n\nThe certificate has been rejected by the hostname validation.';
		///		end_if;
		///		if (SVN_FAILURES_NOTYETVALID AND auth.failures) <> 0 then
		///			info := info+'\n\nThe certificate validity period is currently invalid. Valid from time: '+auth.explanations["DATE_FROM"]+'; valid to time: '+auth.explanations["DATE_UNTIL"];
		///		end_if;
		///		if auth.failures <> 0 then
		///			'The CDS-implemented ServerTrust event handler does not offer accepting a certificate with invalid authenticity. It has been rejected. '+info
		///	 		auth.accepted=false;
		///		end_if;
		///	end_if;#>
		/// end_function
		/// </code>
		/// </example>
		event Action<IServerTrustRequest> auth_servertrust;

		#endregion
	}


	/// <summary>
	/// This interface describes the Version Compatibility Manager / Subversion Systray-Symbol that shows the Repository connection status and gives notifications.
	/// This interface extends the <see cref="ISubversion"/> interface by adding the explicit verification of selections.
	/// </summary>
	/// <since>3.5.15.21</since>
	[ReleasedInterface]
	public interface ISubversion4 : ISubversion3
	{
		#region User Interaction
		
		/// <summary>
		/// Called when the working set of the engine (in this case the selection of objects in Object Organizer) has been Modified
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_working_set_modified(subversion_working_set_modified);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_working_set_modified(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_working_set_modified( args : ISelectionModificationArgs ) : boolean
		/// var
		///	wsModArgs : ISelectionModificationArgs;
		/// end_var
		/// begin
		///	wsModArgs := args;
		///
		///	(* default implementation will return selection as it will be returned *)
		///	wsModArgs.result := args.result;
		/// 	subversion_working_set_modified := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_working_set_modified( RRF(SUB(subversion_working_set_modified_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_working_set_modified(eid);
		/// END_PROGRAM
		///
		/// function subversion_working_set_modified_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<ISelectionModificationArgs> working_set_modified;
		
		/// <summary>
		/// Called when the working set of the engine (in this case the selection of objects in Object Organizer) has been Modified.
		/// Note: The event can also be invoked asynchronously (just to have every pending event informed.)
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_working_set_modification_conflict(subversion_working_set_modification_conflict);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_working_set_modification_conflict(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_working_set_modification_conflict( args : ISelectionModificationConflictArgs ) : boolean
		/// var
		///	conflict	 : ISelectionModificationConflictArgs;
		/// end_var
		/// begin
		///	conflict := args;
		///	subversion_working_set_modification_conflict := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		/// end_function
		/// </code>
		/// </example>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation wrapper *)
		/// PROGRAM _INIT
		///	eid := subversion.set_working_set_modification_conflict( RRF(SUB(subversion_working_set_modification_conflict_wrapper)) ); (* wrap the handler method with a native function in order to support legacy callbacks. RRF (reverse referencing) can be omitted if the event handler reference assignment is to occur within an object. *)
		/// END_PROGRAM
		///
		/// PROGRAM _EXIT
		///	subversion.remove_working_set_modification_conflict(eid);
		/// END_PROGRAM
		///
		/// function subversion_working_set_modification_conflict_wrapper() : boolean
		/// begin
		/// (* implement wrapper here *)
		/// end_function
		/// </code>
		/// </example>
		event Action<ISelectionModificationConflictArgs> working_set_modification_conflict;
		#endregion
	}
	
	/// <summary>
	/// This interface describes the Version Compatibility Manager / Subversion Systray-Symbol that shows the Repository connection status and gives notifications.
	/// This interface extends the <see cref="ISubversion"/> interface by adding default conflict resolution and auto locking settings.
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion5 : ISubversion4
	{
		#region Conflict Resolution

		/// <summary>
		/// Set or get the default conflict resolution mode. (Read/Write).
		/// </summary>
		/// <example>
		/// <code language="CDS">
		/// subversion.default_conflict_resolution_mode := SvnConflictResolutionMode.UpdateConflicting;
		/// </code>
		/// </example>
		SvnConflictResolutionMode default_conflict_resolution_mode
		{
			// The per-project values on IVersionedProject2 are project_conflict_resolution_mode,
			// which is writable, and effective_conflict_resolution_mode, which is read-only. This
			// property holds the default that applies across projects.
			get; 
			set;
		}
		
		/// <summary>
		/// Set or get the default conflict resolution use marker option. (Read/Write).
		/// </summary>
		/// <example>
		/// <code language="CDS">
		/// subversion.default_conflict_resolution_use_markers := SvnConflictUseMarkerMode.EditConflictingContent;
		/// </code>
		/// </example>
		SvnConflictUseMarkerMode default_conflict_resolution_use_markers
		{
			// This is paired with project_conflict_resolution_use_markers and the read-only
			// effective_conflict_resolution_use_markers on IVersionedProject2.
			get; 
			set;
		}
		
		/// <summary>
		/// Set or get the default auto locking mode. (Read/Write).
		/// <remarks>The aNone auto locking mode indicates to do deactivate automatic locking (equivalent to setting object's property <see cref="IVersionedProject2.project_auto_locking_mode" /> to NULL).</remarks>
		/// </summary>
		/// <example>
		/// <code language="CDS">
		/// subversion.default_auto_locking_mode := SvnAutoLockingMode.Mandatory;
		/// </code>
		/// </example>
		SvnAutoLockingMode default_auto_locking_mode
		{
			// Per-project values are kept in project_auto_locking_mode, with a read-only
			// effective_auto_locking_mode beside it.
			get; 
			set;
		}
		#endregion
	}
	
	/// <summary>
	/// This interface describes the Version Compatibility Manager / Subversion Systray-Symbol that shows the Repository connection status and gives notifications.
	/// This interface extends the <see cref="ISubversion"/> interface by adding the forcing of credentials.
	/// </summary>
	[ReleasedInterface]
	public interface ISubversion6 : ISubversion5
	{
		#region Authentication handling
		/// <summary>
		/// Lets you set arbitrary credentials before SubversionIntegration actually requests them.
		/// You may either
		/// <list type="bullet">
		///		<item><description>set only username or password explicitly to NULL in order to let SubversionIntegration propmt you for the (missing) credentials.</description></item>
		///		<item><description>set both username and password to NULL in order to clear all credentials</description></item>
		///		<item><description>omit both arguments in order to forward authentication handling back to SubversionIntegration</description></item>
		///		<item><description>leave one argument empty and have the other one set in order to only set the username or the password.</description></item>
		/// </list>
		/// </summary>
		/// <param name="username">Optional: The username to be forced or NULL in order to clear the current username</param>
		/// <param name="password">Optional: The password to be forced or NULL in order to clear the current password</param>
		/// <exception cref="System.Runtime.InteropServices.COMException">Throws a COM exception when omitting one or both of the arguments and calling this method outside of a ServerTrust event handler callback scope.</exception>
		/// <since>3.5.15.41</since>
		void force_credentials(string username = null, string password = null);
		#endregion
	}

	/// <summary>
	/// This interface describes the Version Compatibility Manager / Subversion Systray-Symbol that shows the Repository connection status and gives notifications.
	/// This interface extends the <see cref="ISubversion"/> interface by adding the ssh trust authentication callback.
	/// </summary>
	/// <since>3.5.16.10</since>
	[ReleasedInterface]
	public interface ISubversion7 : ISubversion6
	{
		#region Authentication Handling
		/// <summary>
		/// Called when the repository is trying to access a remote repository via ssh and requests to establish a trust to that ssh account.
		/// </summary>
		/// <exception cref="ArgumentNullException">Throws an exception when attempting to set the event handler to a value of NULL.</exception>
		/// <example>
		/// <code language="CDS">
		/// (* event handler implementation straight to CDS *)
		/// PROGRAM _INIT
		///	eid := subversion.set_auth_sshtrust(subversion_auth_sshtrust);
		/// END_PROGRAM
		/// 
		/// PROGRAM _EXIT
		///	subversion.remove_auth_sshtrust(eid);
		/// END_PROGRAM
		/// 
		/// function subversion_auth_sshtrust( args : IAuthenticationRequest ) : boolean
		/// var
		///     auth : ISshTrustRequest;
		///     info : STRING;
		/// end_var
		/// begin
		/// 	auth := args;
		///	auth.accepted := true; (* we accept unconditionally here. This is the way to go only in exceptional situations. *)
		/// 	args.handled := true; (* the IAuthenticationRequest object does implement transparent callback support. *)
		/// 	subversion_auth_sshtrust := true; (* the return type does not describe the return content. You may return anything. Returning TRUE will return from the callback *)
		///
		///<#	//retrieve additional eror information
		///	if auth.fingerprint <> NULL OR auth.explanations <> NULL then
		///		if (SVN_SSH_OTHER AND auth.failures) <> 0 then
		///			info := '\n\nOther error condition on server: '+auth.explanations["OTHER_EXPLANATION"];
		///		end_if;
		///		if (SVN_SSH_FINGERPRINT_MISMATCH AND auth.failures) <> 0 then
		///			info := '\n\nOther error condition on server: '+auth.explanations["FINGERPRINT_MISMATCH_EXPLANATION"];
		///		end_if;
		///		if (SVN_SSH_UNKNOWN_FINGERPRINT AND auth.failures) <> 0 then
		///			info := '\n\nOther error condition on server: '+auth.explanations["UNKNOWN_FINGERPRINT_EXPLANATION"];
		///		end_if;
		///		if (SVN_SSH_UNKNOWN_FINGERPRINT AND auth.failures) <> 0 then
		///			'The CDS-implemented sshTrust event handler does not offer accepting a ssh server signing key with invalid authenticity. The ssh key '+auth.explanations["UNKNOWN_FINGERPRINT_EXPLANATION"]+' has been rejected. '+info
		///	 		auth.accepted=false;
		///		end_if;
		///	    (* can be used for retrieving the SSH key signature *)
		///			 'SSH Key signature value: '+auth.fingerprint+'\n\n  SSH server key type: '+auth.server_key_type_display_string(auth.server_key_type)+'\n  Key bits: '+auth.key_bits;
		///	end_if;#>
		/// end_function
		/// </code>
		/// </example>
		event Action<ISshTrustRequest> auth_sshtrust;
		#endregion
	}

	/// <summary>
	/// This is the common part of the credential and ssh-trust requests passed to the auth events.
	/// IClientCertificateRequest and IServerTrustRequest do not derive from it, so handled and
	/// cancel cannot be reached through those two types.
	/// </summary>
	[ReleasedInterface]
	public interface IAuthenticationRequest
	{
		/// <summary>
		/// A script handler sets this to report that it answered the request. The documented
		/// handlers set it together with their answer.
		/// </summary>
		bool handled
		{
			get;
			set;
		}

		/// <summary>
		/// The handler can write this. The documented handlers leave it false when they supply an
		/// answer.
		/// </summary>
		bool cancel
		{
			get;
			set;
		}

		SvnAuthenticationType type
		{
			get;
		}

		string realm
		{
			get;
		}

		Uri realm_url
		{
			get;
		}

		/// <summary>
		/// This is read-only, so a script cannot change it. The writable choice about storing is
		/// save.
		/// </summary>
		bool may_save
		{
			get;
		}

		bool save
		{
			get;
			set;
		}
	}

	/// <summary>
	/// One path touched by a log entry, as listed in ILogInfo.changes.
	/// </summary>
	[ReleasedInterface]
	public interface IChangeItem
	{
		string path
		{
			get;
		}

		Uri url
		{
			get;
		}

		SvnChangeAction action
		{
			get;
		}

		string copy_from_path
		{
			get;
		}

		long copy_from_revision
		{
			get;
		}
	}

	/// <summary>
	/// Answered through the auth_certificate event. certificatefile is its only member, so the type
	/// itself carries neither handled nor cancel.
	/// </summary>
	[ReleasedInterface]
	public interface IClientCertificateRequest
	{
		string certificatefile
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Equality is declared against both the plain and the IExtendedObject-wrapped form, so either
	/// form can be compared.
	/// </summary>
	[ReleasedInterface]
	public interface IDeletedScriptObject : IBaseObject<IDeletedScriptObject>, IEquatable<IDeletedScriptObject>, IEquatable<IExtendedObject<IDeletedScriptObject>>
	{
		IDeletedVersionedObject svn
		{
			get;
		}

		bool is_root
		{
			get;
		}

		Guid type
		{
			get;
		}

		Guid guid
		{
			get;
		}

		IList<Guid> embedded_object_types
		{
			get;
		}

		/// <summary>
		/// In C#, an [Optional] bool without a default value is passed as false when omitted.
		/// </summary>
		string get_name([System.Runtime.InteropServices.Optional] bool resolve_localized_display_name);

		int index
		{
			get;
		}

		bool is_folder
		{
			get;
		}

		/// <summary>
		/// This is typed object, so callers must test the runtime type before using it.
		/// </summary>
		object parent
		{
			get;
		}

		IExtendedObject<IScriptProject> project
		{
			get;
		}

		int handle
		{
			get;
		}

		/// <summary>
		/// In C#, a call with a single string binds to the (string, bool) overload, because that
		/// overload applies without params expansion. Only calls with two or more names reach this
		/// one.
		/// </summary>
		IList<object> find(params string[] names);
		IList<object> find(string name, bool recursive = false);
		IList<object> get_children(bool recursive = false);
	}

	/// <summary>
	/// This also inherits IVersionedObject3, so copied_to and the lock and commit members apply
	/// here too. moved_to is typed object.
	/// </summary>
	[ReleasedInterface]
	public interface IDeletedVersionedObject2 : IDeletedVersionedObject, IVersionedObject3
	{
		object moved_to
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IExistingVersionedObject : IVersionedObject
	{
		void resolve_conflict(SvnResolution resolution);
		void mark_as_resolved();
		void include_external(string url);
		void include_external(Uri url);
		void include_external(string url, long revision);
		void include_external(Uri url, long revision);
		void include_external(string url, DateTime revision);
		void include_external(Uri url, DateTime revision);
		/// <summary>
		/// recursive defaults to true here, unlike IVersionedObject.revert, which defaults to
		/// false.
		/// </summary>
		void update(bool recursive = true, bool omit_externals = false);
		void update_to(long revision, bool recursive = true, bool omit_externals = false);
		void update_to(DateTime revision, bool recursive = true, bool omit_externals = false);
	}

	[ReleasedInterface]
	public interface IExistingVersionedObject2 : IExistingVersionedObject, IVersionedObject3
	{
		/// <summary>
		/// Both members are typed object. The signature does not fix the shape of the value they
		/// return.
		/// </summary>
		object copied_from
		{
			get;
		}

		object moved_from
		{
			get;
		}
	}

	/// <summary>
	/// One entry of the list returned by get_log.
	/// </summary>
	[ReleasedInterface]
	public interface ILogInfo
	{
		Uri url
		{
			get;
		}

		string author
		{
			get;
		}

		string message
		{
			get;
		}

		long revision
		{
			get;
		}

		DateTime time
		{
			get;
		}

		IList<IChangeItem> changes
		{
			get;
		}

		/// <summary>
		/// Keys and values are object. What this holds beyond the message, author and date depends
		/// on get_log's retrieve_all_properties argument.
		/// </summary>
		IDictionary<object, object> properties
		{
			get;
		}
	}

	/// <summary>
	/// IObjectInVersionedProject2 adds is_added. IUnversionedObjectInVersionedProject and
	/// IVersionedObject build on this interface.
	/// </summary>
	[ReleasedInterface]
	public interface IObjectInVersionedProject : IProvidesIsVersioned
	{
		bool is_deleted
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IObjectInVersionedProject2 : IObjectInVersionedProject
	{
		bool is_added
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IPasswordAuthenticationRequest : IAuthenticationRequest
	{
		string password
		{
			get;
			set;
		}
	}

	[ReleasedInterface]
	public interface IProvidesIsVersioned
	{
		bool is_versioned
		{
			get;
		}
	}

	/// <summary>
	/// Passed to working_set_modified handlers.
	/// </summary>
	[ReleasedInterface]
	public interface ISelectionModificationArgs
	{
		SvnSelectionVerificationAction action
		{
			get;
		}

		/// <summary>
		/// These are summary flags. The matching lists are removed_objects and added_objects.
		/// </summary>
		bool objects_were_removed
		{
			get;
		}

		bool objects_were_added
		{
			get;
		}

		/// <summary>
		/// There is no setter, so a handler can affect the selection only through the list object
		/// returned here.
		/// </summary>
		IList<object> result
		{
			get;
		}

		IList<object> original_objects
		{
			get;
		}

		IList<object> removed_objects
		{
			get;
		}

		IList<object> added_objects
		{
			get;
		}
	}

	/// <summary>
	/// Passed to working_set_modification_conflict handlers, which that event's summary says may
	/// also be invoked asynchronously.
	/// </summary>
	[ReleasedInterface]
	public interface ISelectionModificationConflictArgs
	{
		SvnSelectionVerificationAction action
		{
			get;
		}

		object conflicting_candidate
		{
			get;
		}

		string reason_for_selection
		{
			get;
		}

		object object_causing_selection
		{
			get;
		}

		string reason_for_deselection
		{
			get;
		}

		object object_causing_deselection
		{
			get;
		}

		/// <summary>
		/// This is the only writable member of these args.
		/// </summary>
		bool handled
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The argument of auth_servertrust. Unlike ISshTrustRequest, it does not derive from
	/// IAuthenticationRequest.
	/// </summary>
	[ReleasedInterface]
	public interface IServerTrustRequest
	{
		string certificate_value
		{
			get;
		}

		string issuer
		{
			get;
		}

		/// <summary>
		/// valid_from and valid_until are plain strings. Parse them before comparing them as dates.
		/// </summary>
		string valid_until
		{
			get;
		}

		string valid_from
		{
			get;
		}

		string fingerprint
		{
			get;
		}

		string common_name
		{
			get;
		}

		/// <summary>
		/// This is a bit set. Test each failure with a bitwise AND against its constant, as the
		/// auth_servertrust example does. Any non-zero value means at least one failure.
		/// </summary>
		SvnCertificateTrustFailures failures
		{
			get;
		}

		/// <summary>
		/// Keyed by object. The auth_servertrust example reads string keys such as "DATE_FROM" and
		/// "CN_EXPLANATION".
		/// </summary>
		IDictionary<object, object> explanations
		{
			get;
		}

		bool accepted
		{
			get;
			set;
		}
	}

	/// <summary>
	/// The argument of auth_sshtrust. It derives from IAuthenticationRequest, so handled and cancel
	/// are available here.
	/// </summary>
	[ReleasedInterface]
	public interface ISshTrustRequest : IAuthenticationRequest
	{
		string fingerprint
		{
			get;
		}

		int key_bits
		{
			get;
		}

		SvnSshServerKeyType server_key_type
		{
			get;
		}

		/// <summary>
		/// The key type is a parameter rather than being read from server_key_type, so any
		/// SvnSshServerKeyType value can be rendered. The example passes server_key_type.
		/// </summary>
		string server_key_type_display_string(SvnSshServerKeyType keyType);

		/// <summary>
		/// Flags from SvnSshTrustFailures. MaskAllFailures covers both defined reasons, so
		/// (failures &amp; MaskAllFailures) != 0 tests for either of them.
		/// </summary>
		SvnSshTrustFailures failures
		{
			get;
		}

		IDictionary<object, object> explanations
		{
			get;
		}

		bool accepted
		{
			get;
			set;
		}
	}

	/// <summary>
	/// svn is declared as the base IProvidesIsVersioned. Anything beyond is_versioned needs a cast
	/// to a richer interface.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnExtension
	{
		IProvidesIsVersioned svn
		{
			get;
		}
	}

	/// <summary>
	/// Working-copy information for one object, exposed through IVersionedObject4.info.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnInfo
	{
		Uri url
		{
			get;
		}

		long revision
		{
			get;
		}

		Uri repository_root
		{
			get;
		}

		/// <summary>
		/// A repository's identity can be compared through this Guid instead of through URL text,
		/// which differs between url and repository_root.
		/// </summary>
		Guid repository_id
		{
			get;
		}

		long last_change_revision
		{
			get;
		}

		DateTime last_change_time
		{
			get;
		}

		string last_change_author
		{
			get;
		}

		SvnSchedule schedule
		{
			get;
		}

		DateTime content_time
		{
			get;
		}

		string checksum
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface ISvnVersionSummary
	{
		long min_version
		{
			get;
		}

		long max_version
		{
			get;
		}

		bool is_incomplete_working_copy
		{
			get;
		}

		bool is_modified
		{
			get;
		}

		bool is_switched
		{
			get;
		}

		bool is_clean_version
		{
			get;
		}

		string version_summary
		{
			get;
		}

		DateTime last_change_utc
		{
			get;
		}

		string last_change_author
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IUnversionedObjectInVersionedProject : IObjectInVersionedProject
	{
		/// <summary>
		/// add is only a contextual keyword in C#, so the @ is optional here. Script callers see
		/// the name add.
		/// </summary>
		void @add();
	}

	/// <summary>
	/// import takes a message. IUnversionedProject2 and IUnversionedProject3 add import_project,
	/// and the latter takes an explicit SvnVersionInfoMode.
	/// </summary>
	[ReleasedInterface]
	public interface IUnversionedProject : IProvidesIsVersioned
	{
		void import(string url, string message);
		void import(Uri url, string message);
	}

	[ReleasedInterface]
	public interface IUnversionedProject2 : IUnversionedProject
	{
		void import_project(string url, string message);
		void import_project(Uri url, string message);
	}

	[ReleasedInterface]
	public interface IUnversionedProject3 : IUnversionedProject2
	{
		void import_project(string url, string message, SvnVersionInfoMode version_info_mode);
		void import_project(Uri url, string message, SvnVersionInfoMode version_info_mode);
	}

	[ReleasedInterface]
	public interface IUserNameAuthenticationRequest : IAuthenticationRequest
	{
		string username
		{
			get;
			set;
		}
	}

	/// <summary>
	/// username and password are the writable answers. initialusername is read-only.
	/// </summary>
	[ReleasedInterface]
	public interface IUsernamePasswordAuthenticationRequest : IAuthenticationRequest
	{
		string username
		{
			get;
			set;
		}

		string password
		{
			get;
			set;
		}

		string initialusername
		{
			get;
		}
	}

	/// <summary>
	/// This is the base of the chain IVersionedObject through IVersionedObject5. Each level adds
	/// members and keeps the earlier ones.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedObject : IObjectInVersionedProject
	{
		bool ignore_on_commit
		{
			get;
			set;
		}

		bool is_locked
		{
			get;
		}

		bool has_modifications
		{
			get;
		}

		bool has_deleted_children
		{
			get;
		}

		bool is_external
		{
			get;
		}

		/// <summary>
		/// revert is non-recursive by default, while commit below defaults to recursive. Scripts
		/// that rely on the defaults therefore get different scopes for the two calls.
		/// </summary>
		void revert(bool recursive = false);
		IList<object> get_deleted_children(bool recursive = false);
		IList<object> get_children(bool recursive = false);
		/// <summary>
		/// In Subversion, a commit releases the locks on committed items unless keep_locks is true.
		/// keep_changelists likewise keeps changelist membership.
		/// </summary>
		void commit(string message, bool recursive = true, bool keep_locks = false, bool keep_changelists = false);
		/// <summary>
		/// lock is a C# keyword, so the @ is required, and callers use the name lock. steal_lock
		/// defaults to false.
		/// </summary>
		void @lock(string message = "script lock", bool steal_lock = false);
		void unlock();
		/// <summary>
		/// The same overload rule as on IDeletedScriptObject applies: a single string goes to
		/// find(string, bool).
		/// </summary>
		IList<object> find(params string[] names);
		IList<object> find(string name, bool recursive = false);
	}

	/// <summary>
	/// This adds recursive variants. The one-level lock and unlock of IVersionedObject remain
	/// inherited beside them.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedObject2 : IVersionedObject
	{
		void @lock(string message = "script lock", bool steal_lock = false, bool recursive = false);
		void unlock(bool recursive = false);
	}

	[ReleasedInterface]
	public interface IVersionedObject3 : IVersionedObject2
	{
		IList<object> copied_to
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IVersionedObject4 : IVersionedObject3, IObjectInVersionedProject2
	{
		ISvnInfo info
		{
			get;
		}

		bool has_conflict
		{
			get;
		}
	}

	/// <summary>
	/// recursive has no default here, unlike revert.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedObject5 : IVersionedObject4
	{
		void revert_to_revision(long revision, bool recursive);
		void revert_to_revision(DateTime revision, bool recursive);
	}

	/// <summary>
	/// In C#, omitting an [Optional] IEnumerable&lt;object&gt; parameter passes null. This applies
	/// to the objects argument of commit, update, update_to, lock and unlock.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedProject : IProvidesIsVersioned
	{
		void commit(string message, [System.Runtime.InteropServices.Optional] IEnumerable<object> objects, bool keep_locks = false, bool keep_changelists = false);
		void disconnect();
		void include_external(string url);
		void include_external(Uri url);
		void include_external(string url, long revision);
		void include_external(Uri url, long revision);
		void include_external(string url, DateTime revision);
		void include_external(Uri url, DateTime revision);
		void mark_as_resolved();
		/// <summary>
		/// revert is non-recursive by default, whereas update and update_to below default to
		/// recursive.
		/// </summary>
		void revert(bool recursive = false);
		void update([System.Runtime.InteropServices.Optional] IEnumerable<object> objects, bool recursive = true, bool omit_externals = false);
		void update_to(long revision, [System.Runtime.InteropServices.Optional] IEnumerable<object> objects, bool recursive = true, bool omit_externals = false);
		void update_to(DateTime revision, [System.Runtime.InteropServices.Optional] IEnumerable<object> objects, bool recursive = true, bool omit_externals = false);
		/// <summary>
		/// switch is a C# keyword, hence the @. Script callers see the name switch.
		/// </summary>
		void @switch(string url);
		void @switch(Uri url);
		void @switch(string url, long revision);
		void @switch(Uri url, long revision);
		void @switch(string url, DateTime revision);
		void @switch(Uri url, DateTime revision);
		IList<object> get_deleted_children(bool recursive = false);
		IList<object> get_children(bool recursive = false);
		IList<object> find(params string[] names);
		IList<object> find(string name, bool recursive = false);
		/// <summary>
		/// This is the per-project counterpart of set_offline_mode's revalidate_locks option, which
		/// covers all open projects.
		/// </summary>
		void revalidate_locks();
	}

	[ReleasedInterface]
	public interface IVersionedProject2 : IVersionedProject
	{
		/// <summary>
		/// revision_ranges is typed object, like get_log's revisions. The signature does not fix
		/// which shapes are accepted.
		/// </summary>
		void merge(Uri url, SvnMergeFlags flags, object revision_ranges);
		void merge(string url, SvnMergeFlags flags, object revision_ranges);

		/// <summary>
		/// The effective_* members have no setter. The writable settings are the project_*
		/// properties here and the default_* ones on ISubversion5.
		/// </summary>
		SvnConflictResolutionMode effective_conflict_resolution_mode
		{
			get;
		}

		SvnConflictResolutionMode project_conflict_resolution_mode
		{
			get;
			set;
		}

		SvnAutoLockingMode effective_auto_locking_mode
		{
			get;
		}

		SvnAutoLockingMode project_auto_locking_mode
		{
			get;
			set;
		}

		SvnConflictUseMarkerMode project_conflict_resolution_use_markers
		{
			get;
			set;
		}

		SvnConflictUseMarkerMode effective_conflict_resolution_use_markers
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IVersionedProject3 : IVersionedProject2
	{
		/// <summary>
		/// objects comes first and is optional only by attribute. In C#, a message can therefore be
		/// given alone only by name; a bare string does not convert to IEnumerable&lt;object&gt;.
		/// </summary>
		void @lock([System.Runtime.InteropServices.Optional] IEnumerable<object> objects, string message = "script lock", bool steal_lock = false);
		void unlock([System.Runtime.InteropServices.Optional] IEnumerable<object> objects);
	}

	[ReleasedInterface]
	public interface IVersionedProject4 : IVersionedProject3
	{
		/// <summary>
		/// switch_to_new_location defaults to false, so the caller must opt in to move the working
		/// copy to the new location.
		/// </summary>
		void copy(Uri newLocation, string commit_message, bool switch_to_new_location = false);
		void copy(string newLocation, string commit_message, bool switch_to_new_location = false);
	}

	[ReleasedInterface]
	public interface IVersionedProject5 : IVersionedProject4
	{
		/// <summary>
		/// overwrite_local_changes defaults to false, so local changes are overwritten only when
		/// the caller opts in.
		/// </summary>
		void revert_project_to_revision(long revision, bool overwrite_local_changes = false);
		void revert_project_to_revision(DateTime revision, bool overwrite_local_changes = false);
	}
	#endregion
}
