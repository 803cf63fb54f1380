// Stand-in of the host (IDE core) type OnlineUIServices: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The online services of the stand-in's user interface: the preselected online states, innermost last.</summary>
    [TypeGuid("{C3B81F47-0E6A-4D29-8F5B-A14D7E9C2036}")]
    [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
    public class OnlineUIServices : IOnlineUIServices3
    {
        /// <summary>The stand-in's user interface logs in no application: never raised.</summary>
        public event EventHandler<OnlineUIServicesEventArgs> AfterLogin { add { } remove { } }

        public event EventHandler<OnlineUIServicesEventArgs> AfterLogout { add { } remove { } }

        readonly Stack<OnlineState> _preselected = new Stack<OnlineState>();

        public void BeginPreselectOnlineState(OnlineState onlineState)
        {
            lock (_preselected)
            {
                _preselected.Push(onlineState);
            }
        }

        public void EndPreselectOnlineState()
        {
            lock (_preselected)
            {
                if (_preselected.Count == 0)
                    throw new InvalidOperationException("EndPreselectOnlineState without BeginPreselectOnlineState.");
                _preselected.Pop();
            }
        }

        /// <summary>The stand-in asks no user: the innermost preselected online state is chosen; false when none is preselected.</summary>
        public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, ref OnlineState onlineState)
        {
            lock (_preselected)
            {
                if (_preselected.Count == 0)
                    return false;
                onlineState = _preselected.Peek();
                return true;
            }
        }
    }
}
