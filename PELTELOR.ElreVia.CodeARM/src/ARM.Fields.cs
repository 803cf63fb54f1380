// Written for this build: the register field positions 174's ARM generator encodes with (not shipped with the part).
namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM
    {
        /// <summary>The position of the first operand register (Rn) in an A32 data processing instruction.</summary>
        private const int REG1_OFFSET = 16;

        /// <summary>The position of the destination register (Rd) in an A32 data processing instruction.</summary>
        private const int REG3_OFFSET = 12;
    }
}
