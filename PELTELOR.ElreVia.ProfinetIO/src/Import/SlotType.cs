// Written for this build: the PROFINET IO plug-in's kind of a run of slots in a slot configuration.
namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal enum SlotType
    {
        /// <summary>Slots a user fills with one of the allowed (sub)modules.</summary>
        Slot,
        /// <summary>Slots holding a fixed (sub)module.</summary>
        Fixed,
        /// <summary>The last run of slots, taking a variable number of (sub)modules.</summary>
        Var
    }
}
