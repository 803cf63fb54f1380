/*
 * Event arguments carrying the new ServerStatus value (ConnectionLost, Connected or Connecting),
 * set once at construction and read-only afterwards.
 */
using System;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    public class ServerStatusChangedEventArgs : EventArgs
    {
        public ServerStatusChangedEventArgs(ServerStatus status)
        {
            Status = status;
        }
        
        public ServerStatus Status { get;}
    }
}
