// Written for this build: part of 004's own code that was not shipped (the type of the editor's lists of names).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The definition type of a list of names in brackets ([a, b]): the parameters, slots, I/Os or variables a cell shows.</summary>
    internal static class DTVarList
    {
        public static readonly IDefType Instance = new DTList<string>("list of names", PH.ParseId);
    }
}
