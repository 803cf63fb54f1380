/*
 * Operand pushed for an operator's result, holding the opcode, a display name, an extension flag
 * and the result type class chosen by the checker. The instruction constructor derives the name
 * from the opcode enum in upper case (IecAnd gives IECAND, Eq gives EQ) and copies the
 * instruction's extension flag. The second constructor takes an explicit name such as ADD, MUX or
 * a conversion name and is never marked extended. Every instance starts as UseableMustUse.
 */
using System;


using PELTELOR.ElreVia.ElreviaDataModel;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal
    class OperatorOperand : AbstractOperand, IOperand
    {
        private SafetyOpCodes   _opcode;
        private bool            _isExtended;
        private string          _stOpname;

        private TypeClass       _tcResult;


        internal
        OperatorOperand (IPositionProvider pp, Instruction instr, TypeClass result)
            : base (pp, OpUse.UseableMustUse)
        {
            this._opcode        = instr.Opcode;
            this._isExtended    = instr.OpIsExtended;
            this._stOpname      = instr.Opcode.ToString ().ToUpperInvariant ();

            this._tcResult      = result;
        }

        internal
        OperatorOperand (IPositionProvider pp, SafetyOpCodes opcode, string stOpname, TypeClass result)
            : base (pp, OpUse.UseableMustUse)
        {
            // A null name is refused, because Display formats it directly.
            if (stOpname == null)
            {
                throw new ArgumentNullException ("stOpname");
            }

            this._opcode        = opcode;
            this._isExtended    = false;
            this._stOpname      = stOpname;

            this._tcResult      = result;
        }


        public
        string Display
        {
            get
            {
                // Shows only the name followed by (...), without operands: the named constructor
                // with ADD gives ADD(...).
                return string.Format("{0}(...)", this._stOpname);
            }
        }

        public
        string PTypename
        {
            get
            {
                return this._tcResult.ToString ();
            }
        }

        public
        TypeClass PTypeclass
        {
            get
            {
                return this._tcResult;
            }
        }


        internal
        bool IsExtended
        {
            get
            {
                return this._isExtended;
            }
        }
    }
}
