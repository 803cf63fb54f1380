/*
 * Decodes one safety code instruction from its opcode word, a flag word and an argument, all
 * inside the constructor; the properties only hand back the stored results. Bit 31 of the opcode
 * marks the instruction as commented out: UncommentedOpcode has it cleared, while Opcode keeps it.
 * For conversion operators the argument carries two type classes in its low two bytes, and the
 * extended flag decides which one is the input and which the output.
 */
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Representation of an instruction of a safety code network (network is undefined here)
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    public class Instruction
    {
        private const uint EXTENDED_FLAG = 0x10000;  //  bit 16
        private const int ARITY_RSHIFT = 16;  //  right shift for conversion operator input arity bits
        private const uint TYPE_MASK = 0xFF;
        private const int TYPE1_RSHIFT = 8;  //  right shift converting the compound operator's argument to a type class


        //  fields

        private SafetyOpCodes _opcode;
        private int _nArg;

        private bool _bOutCommented;
        private bool _bViewOnlySpecial;
        private SafetyOpCodes _uncommentedOpcode;

        private bool _bOpIsExtended;
        private int _nErrOpArity;
        private TypeClass _tcConversionInType;
        private TypeClass _tcConversionOutType;


        //  constructors

        internal Instruction(SafetyOpCodes opcode, uint nFlags, int nArg)
        {
            _opcode = opcode;
            _nArg = nArg;


            _bOutCommented = (0 != (_opcode & (SafetyOpCodes)0x80000000));  //  bit 31
            // True only when every bit of Crc is also set in the opcode, whatever other bits are
            // present.
            _bViewOnlySpecial = (_opcode & SafetyOpCodes.Crc) == SafetyOpCodes.Crc;


            _uncommentedOpcode = _opcode & (SafetyOpCodes)0x7FFFFFFF;


            //  bits of section with flags for safety code that are relevant for conversion operators
            _bOpIsExtended = (0 != (nFlags & EXTENDED_FLAG));
            // Takes every bit from 16 upward and shifts it down so that it starts at bit 0.
            _nErrOpArity = (int)(nFlags >> ARITY_RSHIFT);


            //  Read both types:
            TypeClass TypesTmp1 = (TypeClass)(int)(TYPE_MASK & (_nArg >> TYPE1_RSHIFT));
            TypeClass TypesTmp2 = (TypeClass)(int)(TYPE_MASK & _nArg);


            // Example: the argument 0x0312 gives 0x03 from bits 8 to 15 and 0x12 from bits 0 to 7.
            // Without the extended flag 0x03 is the input and 0x12 the output; with the flag the
            // two swap.
            _tcConversionInType = _bOpIsExtended ? TypesTmp2 : TypesTmp1;
            _tcConversionOutType = _bOpIsExtended ? TypesTmp1 : TypesTmp2;
        }


        //  properties (all withot the set opeator, no access from the outside)
        //

        internal SafetyOpCodes Opcode
        {
            get
            {
                SafetyOpCodes eOpCode = _opcode;
                return eOpCode;
            }
        }


        internal int OpArg
        {
            get
            {
                int nArg = _nArg;
                return nArg;
            }
        }


        internal bool OutCommented
        {
            get
            {
                bool bOutCom = _bOutCommented;
                return bOutCom;
            }
        }


        internal bool ViewOnlySpecial
        {
            get
            {
                bool bOnlySpecial = _bViewOnlySpecial;
                return bOnlySpecial;
            }
        }


        internal SafetyOpCodes UncommentedOpcode
        {
            get
            {
                SafetyOpCodes eUncommOpCode = _uncommentedOpcode;
                return eUncommOpCode;
            }
        }


        internal bool OpIsExtended
        {
            get
            {
                bool bExtended = _bOpIsExtended;
                return bExtended;
            }
        }


        internal int ErrOpArity
        {
            get
            {
                int nArity = _nErrOpArity;
                return nArity;
            }
        }


        internal TypeClass ConversionInType
        {
            get
            {
                TypeClass TcInType = _tcConversionInType;
                return TcInType;
            }
        }


        internal TypeClass ConversionOutType
        {
            get
            {
                TypeClass TcOutType = _tcConversionOutType;
                return TcOutType;
            }
        }


        internal string ConversionName
        {
            get
            {
                // Builds the name from the enum names of both types, so an input named A and an
                // output named B give "A_TO_B"; a TypeClass value with no enum name prints as its
                // number.
                string sConversionName = ConversionInType.ToString() + "_TO_" + ConversionOutType.ToString();
                return sConversionName;
            }
        }
    }
}
