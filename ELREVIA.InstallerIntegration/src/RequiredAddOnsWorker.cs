using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// The add-ons that the primary project needs and this installation lacks: the add-ons that provide the types of
    /// its objects that no loaded plug-in holds. Worked out again when asked after the project or its objects changed.
    /// </summary>
    internal class RequiredAddOnsWorker
    {
        readonly object _lock = new object();
        IProject _project;
        IProjectStructure6 _structure;
        IList<IAddOnInformation> _requiredAddOns = new IAddOnInformation[0];
        bool _bOutdated;

        internal IEnumerable<IAddOnInformation> RequiredAddOns
        {
            get
            {
                lock (_lock)
                {
                    if (_bOutdated)
                    {
                        _requiredAddOns = Calculate(_project);
                        _bOutdated = false;
                    }
                    return _requiredAddOns;
                }
            }
        }

        internal void SetProject(IProject project)
        {
            lock (_lock)
            {
                if (_structure != null)
                    _structure.Changed -= OnStructureChanged;
                _project = project;
                _structure = project == null ? null : APEnvironment.ObjectMgr.GetProjectStructure(project.Handle) as IProjectStructure6;
                if (_structure != null)
                    _structure.Changed += OnStructureChanged;
                _bOutdated = true;
            }
        }

        void OnStructureChanged(object sender, PSChangedEventArgs e)
        {
            lock (_lock)
            {
                _bOutdated = true;
            }
        }

        static IList<IAddOnInformation> Calculate(IProject project)
        {
            if (project == null || !InstallerAPI.InstallerService.IsInstallerAvailable)
                return new IAddOnInformation[0];
            var missingTypes = new LHashSet<Guid>();
            var allTypes = new LHashSet<Guid>();
            Common.CollectTypeGuids(project.Handle, missingTypes, allTypes, null);
            if (missingTypes.Count == 0)
                return new IAddOnInformation[0];
            return InstallerAPI.GetRequiredAddOns(missingTypes.Select(t => new GuidAndVersion(t, Common.VersionEmpty)), allTypes.Select(t => new GuidAndVersion(t, null)), null)
                ?? new IAddOnInformation[0];
        }
    }
}
