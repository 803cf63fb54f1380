/*
 * Base for every operand on the checker's stack. It records the position of the creating
 * instruction, a usage state that can be changed after creation, and a flag saying an error has
 * already been reported for it. Type-specific queries are virtual. PInsttype and PIsElementary
 * throw an internal error unless overridden, and only VarOperand here overrides them.
 * IsReferenceToVar and IsConstantValue default to false, and subclasses turn them on where they
 * apply.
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
    abstract class AbstractOperand
    {
        private SCCOutputPosition   _pos;
        private OpUse               _usage;

        /// <summary>
        /// Starts false. InstructionChecker.OperandError sets it, and VarOperand presets it when
        /// its declaration is missing.
        /// </summary>
        private bool                _reported = false;

        /// <summary>
        /// A position provider is required because the position is read from it at once.
        /// </summary>
        protected
        AbstractOperand (IPositionProvider pp, OpUse u)
        {
            if (pp == null)
            {
                throw new ArgumentNullException ("pp");
            }

            this._usage     = u;
            this._pos = pp.PPosition;
        }

        public
        SCCOutputPosition PPosition
        {
            get
            {
                return this._pos;
            }
        }

        public
        OpUse Usage
        {
            get
            {
                return this._usage;
            }
            set
            {
                this._usage = value;
            }
        }

        //  OpReported significance: errors reported by OPERAND ERROR don't need re-reporting
        public
        bool OpReported
        {
            get
            {
                return this._reported;
            }
            set
            {
                this._reported = value;
            }
        }


        /// <summary>
        /// Throws unless overridden, so callers may ask for it only on operands that supply an
        /// instance type.
        /// </summary>
        public
        virtual
        AbstractObjectProvider PInsttype
        {
            get
            {
                throw new InternalLogicErrorException ();
            }
        }

        public
        virtual
        bool PIsElementary
        {
            get
            {
                throw new InternalLogicErrorException ();
            }
        }

        //  relation to write value access: assign := onlyfuncref := asynctarget :=
        public
        virtual
        bool IsReferenceToVar
        {
            get
            {
                return false;
            }
        }

        //  exclusively for VarDecl::{FillReader,CheckLValueRestrictionsAndRead}
        public
        virtual
        bool IsConstantValue
        {
            get
            {
                return false;
            }
        }
    }
}
