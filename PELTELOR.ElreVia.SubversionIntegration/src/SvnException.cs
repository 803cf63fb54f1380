// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>An error of a repository operation.</summary>
    public class SvnException : Exception
    {
        public SvnException(string stMessage) : base(stMessage) { }

        public SvnException(string stMessage, Exception inner) : base(stMessage, inner) { }
    }
}
