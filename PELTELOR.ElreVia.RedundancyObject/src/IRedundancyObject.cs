// Written for this build: IRedundancyObject (levels 1 to 5), the interface of the redundancy object (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RedundancyObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// The redundancy configuration of a controller's application: its settings, the device it belongs to, the areas
    /// synchronized or not, the registered areas in order, and what the device description allows to show.
    /// </summary>
    public interface IRedundancyObject : IObject
    {
        IRedundancySettings Settings { get; set; }

        /// <summary>The device (controller) the redundancy configuration belongs to.</summary>
        Guid DeviceObjectGuid { get; set; }

        string LibraryName { get; set; }

        List<Guid> OrderedRegisteredAreas { get; set; }

        List<IRedundantArea> RedundantAreas { get; }

        List<IRedundantArea> DefaultRedundantAreas { get; }

        List<INonRedundantArea> NonRedundantAreas { get; set; }

        List<INonRedundantArea> DefaultNonRedundantAreas { get; }

        string[] AllowedPages { get; set; }

        string[] AllowedSettingsTabs { get; set; }

        bool LocatedReadonly { get; set; }

        bool LocatedHidden { get; set; }

        /// <summary>Adds a synchronized area of that start address and size (in bytes).</summary>
        void RegisterRedundantArea(string start, long size);

        void RegisterNonRedundantArea(Guid objectGuid);

        void UnregisterNonRedundantArea(Guid objectGuid);

        /// <summary>Raised when the default (by name) non-redundant areas change.</summary>
        event EventHandler DefaultNonRedundantAreasChanged;

        bool IsDefaultNonRedundantArea(string stName, ObjectType objectType);

        void RegisterDefaultNonRedundantArea(string stName, ObjectType objectType);

        void UnregisterDefaultNonRedundantArea(string stName, ObjectType objectType);

        void UnregisterAllDefaultNonRedundantAreas();

        /// <summary>The programs below the application of the redundancy object.</summary>
        Guid[] GetLocalPrograms();

        /// <summary>The programs of the project's POU pool.</summary>
        Guid[] GetGlobalPrograms();

        Guid[] GetLocalGVLs();

        Guid[] GetGlobalGVLs();
    }

    public interface IRedundancyObject2 : IRedundancyObject
    {
        /// <summary>The subsequent flag of the POUs and GVLs is written only right before a compile.</summary>
        bool WriteSubsequentFlagOnlyBeforeCompile { get; }
    }

    public interface IRedundancyObject3 : IRedundancyObject2
    {
    }

    public interface IRedundancyObject4 : IRedundancyObject3
    {
        bool DisablePointerChecks { get; set; }
    }

    public interface IRedundancyObject5 : IRedundancyObject4
    {
    }
}
