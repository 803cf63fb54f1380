// Written for this build: the members of the plug-in's host access (APEnvironment) that the ladder import and export
// visitors of part 123 call (a piece of this plug-in, compiled into it): new network items of the plug-in's own types.
namespace PELTELOR.ElreVia.NWLObject
{
    internal static partial class APEnvironment
    {
        public static INetwork CreateNetwork()
        {
            return new Network();
        }

        public static IBoxTreeBox CreateBoxTreeBox()
        {
            return new BoxTreeBox();
        }

        public static IBoxTreeAssign CreateBoxTreeAssign()
        {
            return new BoxTreeAssign();
        }

        public static IBoxTreeDemux CreateBoxTreeDemux()
        {
            return new BoxTreeDemux();
        }

        public static IBoxTreeOperand CreateBoxTreeOperand()
        {
            return new BoxTreeOperand();
        }

        public static IBoxTreeTerminator CreateBoxTreeTerminator()
        {
            return new BoxTreeTerminator();
        }

        public static IOperand CreateOperand()
        {
            return new Operand();
        }

        public static ISTSnippet CreateSTSnippet()
        {
            return new STSnippet();
        }

        public static INWLImplementationObject CreateNWLImplementationObject()
        {
            return new NWLImplementationObject();
        }

        public static INWLElementExplorer CreateElementExplorer()
        {
            return new ElementExplorer();
        }
    }
}
