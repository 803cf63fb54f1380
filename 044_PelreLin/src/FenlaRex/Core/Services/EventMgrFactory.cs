using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{44E674A1-9CC5-4B80-AC6B-5276882C25B0}")]
    public class EventMgrFactory : IEventMgrFactory
    {
        /// <summary>
        /// Returns the shared instance of event Manager
        /// </summary>
        public IEventManager Create()
        {
            // Every caller gets the same manager, so publishers and the event stack are shared
            // across the plug-in.
            return EventManager.Instance;
        }
    }
}
