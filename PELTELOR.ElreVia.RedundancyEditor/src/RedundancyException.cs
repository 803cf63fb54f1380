// Written for this build: an error of a redundancy operation (e.g. a seamless download that can't go on), shown to the user.
using System;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RedundancyException : Exception
    {
        public RedundancyException(string stMessage) : base(stMessage)
        {
        }

        public RedundancyException(string stMessage, Exception inner) : base(stMessage, inner)
        {
        }
    }
}
