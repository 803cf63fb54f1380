// Stand-in of the host (IDE core) type CrossRefOccurence: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Which occurrences of a symbol a cross-reference search reports (combinable).</summary>
    [Flags]
    public enum CrossRefOccurence
    {
        None = 0,
        /// <summary>Where the symbol is defined.</summary>
        Definition = 0x1,
        /// <summary>Further places that use the symbol.</summary>
        AlsoUsed = 0x2,
        /// <summary>Places that name the symbol itself.</summary>
        Direct = 0x4,
        /// <summary>Places that name it through an interface.</summary>
        InterfaceReference = 0x8,
        /// <summary>Places in its actions.</summary>
        ActionReference = 0x10,
        /// <summary>Places in a variable expression of another language (a CNC program's; added for this build, for 119).</summary>
        VariableExpression = 0x20
    }
}
