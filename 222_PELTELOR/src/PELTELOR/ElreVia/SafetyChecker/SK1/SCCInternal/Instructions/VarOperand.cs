/*
 * Operand for a named variable, pushed by PushVar as a read and by PushAdr as a reference. It
 * keeps the declaration found for the name, which is null when the lookup failed. Type queries
 * then fall back to placeholders ("?", UserdefType, no instance type, elementary), so checking can
 * go on. The read type sets the initial usage: CallOutPin operands must be used, and OperandTree
 * ones start as unusable blanks.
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
    class VarOperand : AbstractOperand, IOperand
    {
        private IStringTable                    _stringtab;
        private AbstractDeclarationProvider     _dproIfFound;
        private int                             _nID;
        private bool                            _bRef;

        private
        ReadType                 _readtype;


        internal
        VarOperand (IPositionProvider pp, ReadType readtype, bool bRef
                    , AbstractDeclarationProvider dproIfFound
                    , IStringTable strtab
                    , int nID)
            : base (pp, readtype == ReadType.CallOutPin ? OpUse.UseableMustUse : OpUse.UnuseableBlank)
        {
            if (strtab == null)
            {
                throw new ArgumentNullException ("strtab");
            }

            // An unresolved name is marked as already reported from the start.
            OpReported              = (dproIfFound == null);

            this._readtype          = readtype;

            this._stringtab         = strtab;
            this._dproIfFound       = dproIfFound;
            // _nID indexes the string table for the name shown by Display.
            this._nID               = nID; // strtab ids for VarName
            this._bRef              = bRef;

            // Whatever the read type, an id of 65535 forces the usage back to UnuseableBlank.
            if (this._nID == 65535)
            {
                Usage = OpUse.UnuseableBlank;
            }
        }


        internal
        AbstractDeclarationProvider DeclarationIfFound
        {
            get
            {
                return this._dproIfFound;
            }
        }

        internal
        ReadType Readtype
        {
            get
            {
                return this._readtype;
            }
        }


        public
        override
        bool IsReferenceToVar
        {
            get
            {
                return this._bRef;
            }
        }


        public
        override
        bool IsConstantValue
        {
            get
            {
                return this._dproIfFound == null
                        // e.g. C_bRef_Undefined_Pou
                    || this._dproIfFound.PDefn.Modifier == ScopeModifier.CONSTANT;
                        // e.g. VAR_CONFIG x:INT:=1; END_VAR
            }
        }


        public
        string Display
        {
            get
            {
                // Shows the name from the string table even when no declaration was found.
                return this._stringtab.GetString (this._nID);
            }
        }

        public
        string PTypename
        {
            get
            {
                return (this._dproIfFound != null) ? this._dproIfFound.PTypename : "?";
            }
        }

        public
        TypeClass PTypeclass
        {
            get
            {
                // Unresolved names report UserdefType, and PTypename gives "?" for the same case.
                return (this._dproIfFound != null) ? this._dproIfFound.PTypeclass : TypeClass.UserdefType;
            }
        }

        public
        override
        AbstractObjectProvider PInsttype
        {
            get
            {
                return (this._dproIfFound != null) ? this._dproIfFound.PInsttype : null;
            }
        }

        public
        override
        bool PIsElementary
        {
            get
            {
                // An unresolved variable counts as elementary.
                return (this._dproIfFound == null) || this._dproIfFound.PIsElementary;
            }
        }
    }
}
