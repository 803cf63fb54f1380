/*
 * Intermediate operand of a MUX chain. Each MuxIf pushes one carrying the case type derived so far
 * and its case number, and the next MuxIf, or the closing MuxEnd, pops it again through
 * PopMuxOutput. It always displays as MUX(...) and gives the accumulated case type as its type.
 */
using PELTELOR.ElreVia.ElreviaDataModel;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal
    class PartialMux : AbstractOperand, IOperand
    {
        private TypeClass   _tcOfMuxCases;
        private int         _nCaseNr;

        internal
        PartialMux (IPositionProvider pp, TypeClass tcOfMuxCases, int nCaseNr)
            : base (pp, OpUse.UseableMustUse)
        {
            this._tcOfMuxCases  = tcOfMuxCases;
            this._nCaseNr       = nCaseNr;
        }

        /// <summary>
        /// Case number taken from the argument of the MuxIf instruction that created it.
        /// </summary>
        internal
        int CaseNr
        {
            get
            {
                return this._nCaseNr;
            }
        }

        public
        string Display
        {
            get
            {
                return "MUX(...)";
            }
        }

        public
        string PTypename
        {
            get
            {
                return this._tcOfMuxCases.ToString ();
            }
        }

        public
        TypeClass PTypeclass
        {
            get
            {
                return this._tcOfMuxCases;
            }
        }
    }
}
