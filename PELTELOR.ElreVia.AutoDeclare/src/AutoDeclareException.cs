// Written for this build: 173's own exception, thrown when a field of the declaration fails its check.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class AutoDeclareException : Exception
    {
        public AutoDeclareException(string stMessage) : base(stMessage)
        {
        }
    }
}
