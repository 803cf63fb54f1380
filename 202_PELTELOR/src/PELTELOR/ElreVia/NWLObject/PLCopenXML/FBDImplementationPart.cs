/*
 * Pairs a box tree with the existing network it connects to; both references are set at
 * construction and cannot be reassigned.
 */
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    class FBDImplementationPart
    {
        internal readonly IBoxTree BoxTree;
        internal readonly INetwork ConnectedToExistingNetwork;

        internal FBDImplementationPart(IBoxTree boxTree, INetwork connectedToExistingNetwork)
        {
            BoxTree = boxTree;
            ConnectedToExistingNetwork = connectedToExistingNetwork;
        }
    }
}
