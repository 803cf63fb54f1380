/*
 * Defines two serializable exception types and the ICoEOnlineService interface, which extends
 * ICoEOnlineReadService with a connector-based InitService overload and online reads and writes of
 * object-dictionary item objects. Reads and writes report progress through an IProgressCallback2
 * and return a bool result.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    /// <summary>
    /// Adds no fields of its own, so message, inner exception and serialized state all live in the
    /// base Exception.
    /// </summary>
    [Serializable]
    public class NoGateWayException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public NoGateWayException()
        {
        }

        public NoGateWayException( string message )
            : base( message )
        {
        }

        public NoGateWayException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// Deserialization constructor, which a [Serializable] exception needs so it can be rebuilt
        /// from a SerializationInfo.
        /// </summary>
        protected NoGateWayException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }

    /// <summary>
    /// Same shape as NoGateWayException: it adds no state and passes every constructor through to
    /// Exception.
    /// </summary>
    [Serializable]
    public class CommunicationFailedException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public CommunicationFailedException()
        {
        }

        public CommunicationFailedException( string message )
            : base( message )
        {
        }

        public CommunicationFailedException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        protected CommunicationFailedException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}

namespace PelreLin.FenlaRex.CoEParameterEditor
{
    public interface ICoEOnlineService : ICoEOnlineReadService
    {
        /// <summary>
        /// Overloads the inherited InitService, which takes master and slave GUIDs plus a slave
        /// address, with a frame and connector id.
        /// </summary>
        void InitService( IConnectorEditorFrame parentFrame, int connectorId );
        /// <summary>
        /// Because the list is passed by ref, an implementation may replace the caller's list
        /// instance, not only change its items.
        /// </summary>
        bool ReadOnlineValues( ref IList<Tuple<IODItemObject, string>> odObjects, IProgressCallback2 progressCallback );
        /// <summary>
        /// Only this single-item write hands back an abort code; the list write reports nothing
        /// beyond its bool.
        /// </summary>
        bool WriteOnlineValue( IODItemObject odObject, IProgressCallback2 progressCallback, out string abortCode );
        bool WriteOnlineValues( IList<Tuple<IODItemObject, string>> odObjects, IProgressCallback2 progressCallback );
    }
}
