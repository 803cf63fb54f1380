/*
 * Base for script-visible objects tied to a Subversion object id and a script project, exposing
 * members called from Python. The include_external overloads turn a string into a Uri and a
 * revision argument into an ISvnRevision, then meet in IncludeExternal. IncludeExternal filters
 * the URL, creates a remote node, validates the selection through Svn.CurrentContext and includes
 * each validated object under this owner. The child and find queries all read from GetChildren,
 * which asks the integration's common services for direct or recursively gathered children.
 * Deleted nodes are wrapped as DeletedScriptObject and other nodes are built by
 * ScriptDriverProjects.CreateScriptObject.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
	internal abstract class AbstractObjectIdOwner
	{
		internal readonly ISvnObjectId ObjectId;
		protected readonly IScriptProject _project;

        /// <summary>
        /// Builds the id from the project handle with Guid.Empty as the object part; it
        /// dereferences SvnIntegrationOrNull directly, so the integration must be present.
        /// </summary>
        internal AbstractObjectIdOwner( IScriptProject project )
        {
            ObjectId = APEnvironment.SvnIntegrationOrNull.CommonServices.CreateObjectId( project.handle, Guid.Empty );
            _project = project;
        }

        /// <summary>
        /// Reuses an existing id and unwraps the plain project from its script-side extended
        /// wrapper.
        /// </summary>
        internal AbstractObjectIdOwner( ISvnObjectId objectId, IExtendedObject<IScriptProject> project )
        {
            ObjectId = objectId;
            _project = project.BaseObject;
        }

		/// <summary>
		/// new Uri(string) throws UriFormatException for malformed or relative strings before any
		/// Subversion work starts.
		/// </summary>
		public void include_external( String stUrl )
		{
            // called directly from Python.
			Uri url = new Uri(stUrl);
			this.include_external(url);
		}

		public void include_external( String stUrl, long revision )
		{
            // called directly from Python.
			Uri url = new Uri(stUrl);
			this.include_external(url, revision);
		}
	
		public void include_external( String stUrl, DateTime revision )
		{
            // called directly from Python.
			Uri url = new Uri(stUrl);
			this.include_external(url, revision);
		}

		/// <summary>
		/// Without a revision argument the external is taken at HEAD.
		/// </summary>
		public void include_external( Uri url )
        {
            ISvnRevision rev = Common.HeadRevision;
            this.IncludeExternal(url, rev);
		}

		/// <summary>
		/// The number is turned into an ISvnRevision by Common.ConvertRevision; the DateTime
		/// overload below goes through the same helper.
		/// </summary>
		public void include_external( Uri url, long revision )
        {
            ISvnRevision rev = Common.ConvertRevision(revision);
            this.IncludeExternal(url, rev);
		}

		public void include_external( Uri url, DateTime revision )
        {
            ISvnRevision rev = Common.ConvertRevision(revision);
            this.IncludeExternal(url, rev);
		}

        private void IncludeExternal( Uri url, ISvnRevision svnRevision )
        {
            // A data-file URL is swapped for its parent URL, and that parent URL is what gets
            // filtered, resolved and included.
            if ( Common.UrlIsDataFileUrl( url ) )
            {
                url = APEnvironment.SvnIntegrationOrNull.CommonServices.GetParentUrl( url );
            }

            // The args start out not accepted, so a filter chain that never calls Accept leads to
            // the ArgumentException below.
            SvnUrlAcceptFilterArgs args = new SvnUrlAcceptFilterArgs( url, svnRevision );
            // When the remote services support ISvnRemoteServices5, the parent-factory check for
            // this owner's id is combined with the project-wide object-uniqueness check; otherwise
            // only the parent-factory check runs.
            var remoteServices = APEnvironment.SvnIntegrationOrNull.RemoteServices as ISvnRemoteServices5;
            if (remoteServices != null)
            {
                var filter1 = remoteServices.CheckUrlByParentFactory( ObjectId );
                var filter2 = remoteServices.CheckUrlByObjectUniqueness( _project.handle );
                var filterAll = remoteServices.CheckUrlByAggregatedUrlCheckers( new[] { filter1, filter2 } );
                filterAll( args );
            }
            else
            {
                APEnvironment.SvnIntegrationOrNull.RemoteServices.CheckUrlByParentFactory( ObjectId )( args );
            }
            // A denial becomes an ArgumentException carrying the filter's diagnostics, which is
            // the empty string if no reason was given.
            if ( !args.Accepted )
            {
                throw new ArgumentException( args.Diagnostics );
            }

            // The ISvnRemotePSNode2 cast is needed for node.ObjectId; any other node type ends in
            // NotSupportedException naming the service's runtime type.
            var node = Common.RemoteServices.CreateRemoteNode(url, svnRevision, Common.Reporter) as ISvnRemotePSNode2;
            if ( node == null )
            {
                throw new NotSupportedException( Common.RemoteServices.GetType() + ".CreateRemoteNode() did not return an object implementing ISvnRemotePSNode2." );
            }
            // The data is passed by ref, so ValidateObjects can replace it; the single-entry start
            // value answers only for node.ObjectId and throws KeyNotFoundException for any other
            // id.
            ISvnSelectionVerificationUrlAndRevisionData urlAndRevisionData = new SingleUrlAndRevisionData( node.ObjectId, url, svnRevision );
            var selectionResult = Svn.CurrentContext.ValidateObjects( SvnSelectionVerificationAction.Finish, new[] { node.ObjectId }, ref urlAndRevisionData );
            // Each id in the validated selection is included under this owner with the URL and
            // revision read from the data that ValidateObjects left in place.
            foreach ( ISvnObjectId objectId in selectionResult )
            {
                Common.ProjectServices.IncludeExternals( ObjectId, urlAndRevisionData.GetUrlFor( objectId ), urlAndRevisionData.GetRevisionFor( objectId ), Common.Reporter );
            }
        }

        /// <summary>
        /// Keeps only deleted children and wraps each one through
        /// ScriptEngine.CreateExtendedObject, unlike get_children, which uses the object's own
        /// Extender.
        /// </summary>
        public IList<Object> get_deleted_children( bool recursive )
		{
            // called directly from Python.
            var children = GetChildren( ObjectId, recursive );
			var result = APEnvironment.ScriptEngine.CreatePythonList();
			foreach ( ISvnObjectInfo info in children )
			{
				IPSNode node = info.Node;
                if (node is ISvnDeletedPSNode)
                {
                    IDeletedScriptObject scriptObject = new DeletedScriptObject(node as ISvnDeletedPSNode, this._project);
                    result.Add(APEnvironment.ScriptEngine.CreateExtendedObject(scriptObject));
                }
			}
			return result;
		}

        /// <summary>
        /// Returns every child in GetChildren order; deleted nodes cannot be resolved by guid, so
        /// they are wrapped separately before the loop moves on.
        /// </summary>
        public IList<Object> get_children( bool recursive )
		{
            // called directly from Python.
            List<ISvnObjectInfo> children = GetChildren( ObjectId, recursive );
			IList<Object> result = APEnvironment.ScriptEngine.CreatePythonList();
			foreach ( ISvnObjectInfo info in children )
			{
				IPSNode node = info.Node;
                if (node is ISvnDeletedPSNode)
                {
                    IDeletedScriptObject scriptObject = new DeletedScriptObject(node as ISvnDeletedPSNode, this._project);
                    result.Add(scriptObject.Extender);
                    continue;
                }
				result.Add( APEnvironment.ScriptDriverProjects.CreateScriptObject( _project.Extender, node.ObjectGuid ) );
			}
			return result;
		}

		/// <summary>
		/// Depth-first pre-order: each child is appended before its own descendants. For example, A
		/// with children B and D, where B has child C, yields B, C, D.
		/// </summary>
		internal static void AddChildren( ISvnObjectId parentId, List<ISvnObjectInfo> result )
        {
            IList<ISvnObjectInfo> resultFromPlugin = APEnvironment.SvnIntegrationOrNull.CommonServices.GetChildren( parentId );

            foreach ( ISvnObjectInfo info in resultFromPlugin )
            {
                result.Add( info );
                AddChildren( info.ObjectId, result );
            }
        }

        /// <summary>
        /// With bRecursive false, a plugin result that is already a List is returned as the same
        /// instance; any other IList is copied into a new List.
        /// </summary>
        internal static List<ISvnObjectInfo> GetChildren( ISvnObjectId parentId, bool bRecursive )
        {
            if ( bRecursive )
            {
                List<ISvnObjectInfo> resultRecursive = new List<ISvnObjectInfo>();
                AddChildren( parentId, resultRecursive );

                return resultRecursive;
            }

            IList<ISvnObjectInfo> resultFromPlugin = APEnvironment.SvnIntegrationOrNull.CommonServices.GetChildren( parentId );
            List<ISvnObjectInfo> result = resultFromPlugin as List<ISvnObjectInfo>;
            if ( result == null ) // convert to List since was IList returned.
            {
                result = new List<ISvnObjectInfo>( resultFromPlugin );
            }

            return result;
        }

        internal static ISvnObjectId GetId( ISvnObjectInfo info )
        {
            return info.ObjectId;
        }

        /// <summary>
        /// The match is string.Equals on GetName(false), so it is case-sensitive and exact; a null
        /// name matches nothing.
        /// </summary>
        public IList<Object> find( String name, bool recursive )
		{
            // called directly from Python.
            var children = GetChildren( ObjectId, recursive );
            var result = APEnvironment.ScriptEngine.CreatePythonList();
			foreach ( ISvnObjectInfo info in children )
			{
				IPSNode node = info.Node;
                if ( node.GetName( false ).Equals( name ) )
                {
                    if ( node is ISvnDeletedPSNode )
                    {
                        IDeletedScriptObject scriptObject = new DeletedScriptObject( node as ISvnDeletedPSNode, this._project );
                        result.Add( scriptObject.Extender );
                    }
                    else
                    {
                        result.Add( APEnvironment.ScriptDriverProjects.CreateScriptObject( this._project.Extender, node.ObjectGuid ) );
                    }
                }
            }
			return result;
		}

        /// <summary>
        /// The names form a path, one name per level. For example, find("A", "B") returns every
        /// child named B under every child of this object named A. An empty or null argument list
        /// throws.
        /// </summary>
        public IList<Object> find( params String[] names )
		{
            // called directly from Python.
            if ( names == null || names.Length == 0 )
            {
                throw new ArgumentException("names");
            }
            var result = APEnvironment.ScriptEngine.CreatePythonList();
			FindRecursive(result, this.ObjectId, names, 0);
			return result;
		}

        /// <summary>
        /// At each level only direct children are read. A match on names[iIndex] is returned when
        /// iIndex is the last index and is descended into otherwise, so duplicate names along the
        /// path can give several results.
        /// </summary>
        private void FindRecursive( IList<Object> result, ISvnObjectId id, String[] names, int iIndex )
        {
            var children = GetChildren( id, false );
			foreach ( ISvnObjectInfo info in children )
			{
				IPSNode node = info.Node;
                if ( node.GetName(false).Equals( names[iIndex] ) )
                {
                    if (iIndex == names.Length-1)
                    {
                        if ( node is ISvnDeletedPSNode )
                        {
                            IDeletedScriptObject scriptObject = new DeletedScriptObject( node as ISvnDeletedPSNode, this._project );
                            result.Add( scriptObject.Extender );
                        }
                        else
                        {
                            result.Add( APEnvironment.ScriptDriverProjects.CreateScriptObject( this._project.Extender, node.ObjectGuid ) );
                        }
                    }
                    else
                    {
                        FindRecursive( result, info.ObjectId, names, iIndex + 1 );
                    }
                }
            }
        }
	}
}
