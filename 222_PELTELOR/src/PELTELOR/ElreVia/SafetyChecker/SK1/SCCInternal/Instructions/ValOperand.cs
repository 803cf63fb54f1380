/*
 * Literal operand pushed by PushVal, identified by its index in the object's value table. Display
 * text, type class and binary value are looked up in the table on each access instead of being
 * stored. The operand always counts as a constant value.
 */
using System;

using PELTELOR.ElreVia.ElreviaDataModel;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal
    class ValOperand : AbstractOperand, IOperand
    {
        private IValueTable _valtab;
        private int _nID;

        internal
        ValOperand (IPositionProvider pp, IValueTable valtab, int nID)
            : base (pp, OpUse.UseableMustUse)
        {
            // The table is required because every property reads from it.
            if (valtab == null)
            {
                throw new ArgumentNullException ("valtab");
            }

            this._valtab    = valtab;
            this._nID       = nID;
        }


        public
        override
        bool IsConstantValue
        {
            get
            {
                return true;
            }
        }


        public
        string Display
        {
            get
            {
                return this._valtab.GetValueStringRepresentation (this._nID);
            }
        }

        public
        string PTypename
        {
            get
            {
                return this._valtab.GetValueType (this._nID).ToString ();
            }
        }

        public
        TypeClass PTypeclass
        {
            get
            {
                return this._valtab.GetValueType (this._nID);
            }
        }


        /// <summary>
        /// The literal's binary form as an int, read from the value table by index.
        /// </summary>
        internal
        int BinaryValue
        {
            get
            {
                return this._valtab.GetValueBinary (this._nID);
            }
        }
    }
}
