/*
 * Gives empty replies their own subtype of SrtsCommunicationException, so callers can catch them
 * apart from other communication failures.
 */
using System;

namespace PELTELOR.ElreVia.SafetyOnline
{
    using SK1.Internal;


    ///<summary>
    /// Exception thrown when an empty reply is received.
    ///</summary>
    internal class SrtsEmptyReplyException : SrtsCommunicationException
    {
        internal SrtsEmptyReplyException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
