// Written for this build: part of the script driver (part 234) that its callers use but that was not shipped.
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>The versioning side ("svn") of a project that is no working copy: it can be imported into a repository, which makes it one.</summary>
    internal sealed class UnversionedProject : IUnversionedProject3
    {
        readonly IScriptProject _project;

        internal UnversionedProject(IScriptProject project)
        {
            _project = project;
        }

        public bool is_versioned => false;

        public void import(string url, string message)
        {
            import(new Uri(url), message);
        }

        public void import(Uri url, string message)
        {
            Common.ProjectServices.ImportProject(_project.handle, url, message, Common.Reporter);
        }

        public void import_project(string url, string message)
        {
            import_project(new Uri(url), message);
        }

        public void import_project(Uri url, string message)
        {
            import(url, message);
        }

        public void import_project(string url, string message, SvnVersionInfoMode version_info_mode)
        {
            import_project(new Uri(url), message, version_info_mode);
        }

        public void import_project(Uri url, string message, SvnVersionInfoMode version_info_mode)
        {
            Common.ProjectServices.ImportProject(_project.handle, url, message, version_info_mode, Common.Reporter);
        }
    }
}
