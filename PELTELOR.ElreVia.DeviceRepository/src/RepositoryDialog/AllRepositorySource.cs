// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the "all locations" entry of the repository dialog).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The entry of the location list that stands for all repository sources together; it has no location of its own.</summary>
    internal class AllRepositorySource : IRepositorySource
    {
        public string RepositoryName
        {
            get { return Strings.EntryAllLocations; }
            set { throw new System.InvalidOperationException("The entry of all locations cannot be renamed"); }
        }

        public string LocationUrl
        {
            get { return string.Empty; }
            set { throw new System.InvalidOperationException("The entry of all locations has no location"); }
        }

        /// <summary>The entry is the program's own.</summary>
        public bool Internal
        {
            get { return true; }
        }

        public override string ToString()
        {
            return RepositoryName;
        }
    }
}
