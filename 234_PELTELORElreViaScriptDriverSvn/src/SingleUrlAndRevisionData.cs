/*
 * Lookup of URL and revision that knows exactly one object id; asking about any other id throws
 * KeyNotFoundException. IncludeExternal passes it to ValidateObjects as the starting data.
 */
using System;
using PELTELOR.ElreVia.SubversionIntegration;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    internal class SingleUrlAndRevisionData : ISvnSelectionVerificationUrlAndRevisionData
    {
        public SingleUrlAndRevisionData( ISvnObjectId ObjectId, Uri url, ISvnRevision svnRevision )
        {
            _objectId = ObjectId;
            _url = url;
            _svnRevision = svnRevision;
        }

        #region ISvnSelectionVerificationUrlAndRevisionData Members

        public Uri GetUrlFor( ISvnObjectId id )
        {
            // ISvnObjectId is an interface, so != compares references; an equal but distinct id
            // instance still throws.
            if ( id != _objectId )
            {
                throw new System.Collections.Generic.KeyNotFoundException();
            }
            return _url;
        }

        public ISvnRevision GetRevisionFor( ISvnObjectId id )
        {
            if ( id != _objectId )
            {
                throw new System.Collections.Generic.KeyNotFoundException();
            }
            return _svnRevision;
        }

        #endregion

        private readonly ISvnObjectId _objectId;
        private readonly Uri _url;
        private readonly ISvnRevision _svnRevision;
    }
}
