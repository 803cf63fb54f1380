/*
 * Bit-style values where Constant, 6, equals NonReplacedConstant 2 plus ReplacedConstant 4.
 */
namespace CodeBase.Mappings
{
    public enum VarConstant
    {
        NoConstant = 1,

        NonReplacedConstant = 2,

        ReplacedConstant = 4,

        Constant = 6
    }
}
