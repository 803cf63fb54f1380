/*
 * Describes a device's place in the scan tree as a list of guids and a list of indices.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces
{
    internal interface IHierarchyInfo
    {
        IList<Guid> HierarchyGuid { get; }
        IList<int> HierarchyIndex { get; }
    }
}
