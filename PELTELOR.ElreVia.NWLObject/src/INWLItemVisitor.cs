// Written for this build: the network object plug-in's own INWLItemVisitor (not shipped), with only the members its callers use.
namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Visits the items of a network list: the implementation, its networks, IL lines and operands, and the box trees.</summary>
    public interface INWLItemVisitor : IBoxTreeVisitor4
    {
        void Visit(INWLImplementationObject impl);

        void Visit(INetwork inw);

        void Visit(IILStatement iILStatement);

        void Visit(IOperand iop);
    }
}
