// Written for this build: the member of the network implementation object that the host's implementation-object contract
// (IImplementationObject, an IObject) asks for and that the shipped class does not hold: its place in the project.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public partial class NWLImplementationObject
    {
        /// <summary>Set by the object manager when the implementation is itself an object of a project; null while it is part of a POU.</summary>
        public IMetaObject MetaObject { get; set; }
    }
}
