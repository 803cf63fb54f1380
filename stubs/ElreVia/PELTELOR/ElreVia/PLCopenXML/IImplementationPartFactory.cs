// Stand-in of the host (IDE core) type IImplementationPartFactory of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>Makes the part of an implementation (T) that an element of a graphical body stands for; one method per element type.</summary>
    public interface IImplementationPartFactory<T>
    {
        T CreateImplementationPart(Comment comment);
        T CreateImplementationPart(Error error);
        T CreateImplementationPart(Connector connector);
        T CreateImplementationPart(Continuation continuation);
        T CreateImplementationPart(ActionBlock actionBlock);
        T CreateImplementationPart(VendorElement vendorElement);
        T CreateImplementationPart(Block block);
        T CreateImplementationPart(InVariable inVariable);
        T CreateImplementationPart(OutVariable outVariable);
        T CreateImplementationPart(InOutVariable inOutVariable);
        T CreateImplementationPart(Label label);
        T CreateImplementationPart(Jump jump);
        T CreateImplementationPart(Return ret);
        T CreateImplementationPart(Coil coil);
        T CreateImplementationPart(Contact contact);
        T CreateImplementationPart(LeftPowerRail leftPowerRail);
        T CreateImplementationPart(RightPowerRail rightPowerRail);
        T CreateImplementationPart(Step step);
        T CreateImplementationPart(JumpStep jumpStep);
        T CreateImplementationPart(Transition transition);
        T CreateImplementationPart(Divergence divergence);
        T CreateImplementationPart(Convergence convergence);
        T CreateImplementationPart(global::ELREVIA.PLCopenXMLCommon.Action action);
    }
}
