// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    ///<summary>
    /// Exception thrown when the communication with the safety runtime fails.
    ///</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class SrtsCommunicationException : Exception
    {
        internal SrtsCommunicationException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
