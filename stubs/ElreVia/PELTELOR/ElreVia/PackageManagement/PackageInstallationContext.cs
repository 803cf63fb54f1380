// Stand-in of the host (IDE core) type PackageInstallationContext: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// The installation of one package by the stand-in's package engine. A package of the stand-in
    /// has no components to choose from (the whole package is installed); the target profiles are
    /// the installed profiles of the program.
    /// </summary>
    internal class PackageInstallationContext : IPackageInstallationContext7
    {
        readonly HashSet<int> _components = new HashSet<int>();
        readonly List<string> _targetProfiles = new List<string>();

        public PackageInstallationContext(IPackage package)
        {
            Package = package;
        }

        public IPackage Package { get; }

        public event EventHandler<ComponentProgressEventArgs> ComponentProgress;

        /// <summary>The stand-in installs no single items: never raised.</summary>
        public event EventHandler<ItemProgressEventArgs> ItemProgress { add { } remove { } }

        /// <summary>The stand-in handles no item errors: never raised.</summary>
        public event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException { add { } remove { } }

        public event EventHandler<LogItemEventArgs> LogItem;

        public event EventHandler<LogItemExceptionEventArgs> LogItemException;

        /// <summary>Not raised by the stand-in.</summary>
        public event EventHandler<LogItemInfoEventArgs> LogItemInfo { add { } remove { } }

        /// <summary>The package has no components: nothing to select.</summary>
        public void SelectComplete()
        {
        }

        /// <summary>The package has no components: nothing to select.</summary>
        public void SelectTypical()
        {
        }

        public IEnumerable<int> GetSelectedComponents()
        {
            return _components.ToArray();
        }

        public void SelectComponent(int componentId, bool bSelected)
        {
            if (bSelected)
                _components.Add(componentId);
            else
                _components.Remove(componentId);
        }

        public IEnumerable<string> CalculatePossibleTargetProfiles()
        {
            return ComponentManager.Singleton.ProfileList.GetProfiles();
        }

        public void SelectTargetProfile(string stProfileName, bool bSelected)
        {
            _targetProfiles.Remove(stProfileName);
            if (bSelected)
                _targetProfiles.Add(stProfileName);
        }

        /// <summary>The profiles selected, in the order they were selected.</summary>
        public IList<string> SelectedTargetProfiles
        {
            get { return _targetProfiles.AsReadOnly(); }
        }

        internal void OnComponentProgress(int nFinished)
        {
            ComponentProgress?.Invoke(this, new ComponentProgressEventArgs(1, nFinished, Package.Name));
        }

        internal void OnLogItem(string stTargetProfile)
        {
            LogItem?.Invoke(this, new LogItemEventArgs(Package.Name, stTargetProfile));
        }

        internal void OnLogItemException(Exception exception)
        {
            LogItemException?.Invoke(this, new LogItemExceptionEventArgs(exception));
        }
    }
}
