// Stand-in of the host (IDE core) type PermissionNotGrantedException: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
    public class PermissionNotGrantedException : Exception
    {
        /// <summary>An action was refused: the user has not the permission.</summary>
        public PermissionNotGrantedException(string stMessage) : base(stMessage) { }
    }
}
