// Missing code of part 146 (not shipped): the exception when no documentation program is installed, written for this build from its caller.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>No library documentation program is installed (no plug-in provides one).</summary>
    public class DocumentationScriptingNotInstalledException : ApplicationException
    {
        public override string Message
        {
            get { return Strings.DocScriptingNotInstalled; }
        }
    }
}
