// Stand-in of the host (IDE core) type TVFocusType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.DeclarationEditor
{
    /// <summary>
    /// What part of a network element has the focus in the graphical network editor: the type part of a position id
    /// (the bits above the element id), as the network object's element positions use them.
    /// </summary>
    public enum TVFocusType : ulong
    {
        None = 0,
        BoxTree = 17592186044416,
        SelectionFrame = 35184372088832,
        Diagram = 70368744177664,
        Box = 105553116266496,
        VarIdChip = 123145302310912,
        OutputItemChip = 158329674399744,
        OutputConnection = 193514046488576
    }
}
