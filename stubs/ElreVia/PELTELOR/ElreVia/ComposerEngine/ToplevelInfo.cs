// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ToplevelInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>What makes a module instance a toplevel instance: the application it generates into.</summary>
    public class ToplevelInfo : IToplevelInfo
    {
        readonly string[] _taskNames;

        public ToplevelInfo(Guid application)
            : this(application, null)
        {
        }

        /// <param name="taskNames">The names the instance gives the standard tasks HIGH, MEDIUM, LOW (empty: none); null: none.</param>
        public ToplevelInfo(Guid application, string[] taskNames)
        {
            Application = application;
            _taskNames = taskNames;
        }

        public string GetTaskName(EStandardTask task)
        {
            return _taskNames == null || _taskNames[(int)task] == null ? string.Empty : _taskNames[(int)task];
        }

        /// <summary>The application the instance generates into (its home); Guid.Empty when none is set.</summary>
        public Guid Application { get; }

        /// <summary>The name of the application (the object's name); null when the instance has none or it is gone.</summary>
        public string HomeLocation
        {
            get
            {
                var objectMgr = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr;
                int nProj = Project;
                return Application == Guid.Empty || nProj < 0 || !objectMgr.ExistsObject(nProj, Application) ? null
                    : objectMgr.GetMetaObjectStub(nProj, Application).Name;
            }
        }

        /// <summary>The project of the instance (-1: unknown).</summary>
        public int Project { get; set; } = -1;
    }
}
