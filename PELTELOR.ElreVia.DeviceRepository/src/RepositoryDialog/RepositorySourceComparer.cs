// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the order of the repository dialog's location list).
using System;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Orders repository sources by name (ignoring case).</summary>
    internal class RepositorySourceComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((IRepositorySource)x).RepositoryName, ((IRepositorySource)y).RepositoryName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
