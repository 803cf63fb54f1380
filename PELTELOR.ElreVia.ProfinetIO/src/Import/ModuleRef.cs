// Written for this build: the PROFINET IO plug-in's reference of a slot configuration to a (sub)module a GSDML module takes, with the slots it may, must or does use.
using System;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class ModuleRef
    {
        internal string moduleItemTarget;
        internal ValueList<ushort> allowedInSlots;
        internal ValueList<ushort> usedInSlots;
        internal ValueList<ushort> fixedInSlots;

        public ModuleRef(UseableSubmodulesTSubmoduleItemRef item)
        {
            moduleItemTarget = item.SubmoduleItemTarget;
            allowedInSlots = ValueList<ushort>.Create(item.AllowedInSubslots, TypeCode.UInt16);
            usedInSlots = ValueList<ushort>.Create(item.UsedInSubslots, TypeCode.UInt16);
            fixedInSlots = ValueList<ushort>.Create(item.FixedInSubslots, TypeCode.UInt16);
        }
    }
}
