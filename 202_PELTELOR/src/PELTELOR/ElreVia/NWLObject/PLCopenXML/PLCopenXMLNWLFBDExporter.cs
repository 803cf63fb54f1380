/*
 * Declares enums for the PLCopenXML network code: where an operand sits on a box, position
 * markers, and how an element relates to OR branches, branches, networks or direct assignments.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeclarationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal enum OperandPosition
    {
        None = 0,
        BoxInput = 1,
        BoxOutput = 2,
        BoxInstance = 3
    }

    /// <summary>
    /// Each value is its own bit, so values can be combined, e.g. Left | Up is 0x5, though the enum
    /// has no Flags attribute.
    /// </summary>
    public enum Pos
    {
        None = 0x0,
        Left = 0x1,
        Right = 0x2,
        Up = 0x4,
        Down = 0x8,
        Begin = 0x10,
        End = 0x20,
        Inside = 0x40
    }

    public enum Membership
    {
        PartOfOr,
        PartOfBranch,
        PartOfNewNetwork,
        PartOfDirectAssignment,
        PartOfCommonOr
    }
}
