using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// event source to be stored in the event stack
    /// </summary>
    public interface IEventSource : IDisposable
    {

        /// <summary>
        /// confirm event registration
        /// </summary>
        void PublishEvents();

        /// <summary>
        /// revoke event registration
        /// </summary>
        void RevokeEvents();

        /// <summary>
        /// category of current source 
        /// </summary>
        PelreLin.FenlaRex.Core.Interface.EventCategory Category { get; }
    }
}
