// Written for this build: the members of the LD body (LD) that the ladder export visitor of part 123 (a piece of this
// plug-in, compiled into it) calls: the type checks without a mode, which take the modes this part's own export uses.
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    partial class LD
    {
        public bool IsBoolean(IOperand operand)
        {
            return IsBoolean(operand, TypeHandlingMode.OperandCompileType);
        }

        public bool IsWired(IBoxTreeBox ibtb)
        {
            return IsWired(ibtb, TypeHandlingMode.CompileType);
        }

        public bool IsWiredOr(IBoxTreeBox ibtb)
        {
            return IsWiredOr(ibtb, TypeHandlingMode.CompileType);
        }

        public bool IsWiredAnd(IBoxTreeBox ibtb)
        {
            return IsWiredAnd(ibtb, TypeHandlingMode.CompileType);
        }
    }
}
