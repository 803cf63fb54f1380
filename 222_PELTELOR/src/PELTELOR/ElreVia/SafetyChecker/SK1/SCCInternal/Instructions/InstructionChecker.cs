/*
 * Concrete instruction checker that ties the shared checking logic to one Reporter and one
 * application context. CheckInstruction stores the instruction cursor as the current position and
 * then runs the shared check, so instruction-level diagnoses land on that instruction. Object
 * lookups are passed through to the application context. Errors always reach the reporter, but
 * every warning path is silenced for objects whose code level is Implicit.
 */
using PELTELOR.ElreVia.ElreviaDataModel;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;


namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
    [ConditionalActivateMessages ("AP.Safety")]
    internal
    class InstructionChecker : AbstractInstructionChecker
    {
        private IAppContextProvider     _appcontext;
        private Reporter            _rep;
        /// <summary>
        /// Null until the first CheckInstruction call. InstructionError, InstructionWarning and
        /// InstructionPosition read it, so they are meaningful only while a check is running.
        /// </summary>
        private IPositionProvider   _ppInstr;
        private bool                _bImplicitCode = false;


        internal
        InstructionChecker (CheckerParams conf
            , AbstractObjectProvider oproContext
            , Reporter rep
            , IAppContextProvider appcontext)
            : base (conf, oproContext)
        {
            this._rep       = rep;
            this._appcontext    = appcontext;

            ICodeObject    codeobj

                    = oproContext.PObject;

            // Computed once from the object's level; it controls the three warning overrides
            // below.
            this._bImplicitCode = codeobj.ObjectMetaInfo.Level == SafetyCodeLevel.Implicit;
        }

        internal
        void
        CheckInstruction (InstructionCursor icur, DeclarationCursor dcurAttributed)
        {
            // Must be set before the shared check runs, because instruction-level diagnoses raised
            // inside it read _ppInstr.
            this._ppInstr   = icur;

            InternalCheckInstruction (icur, dcurAttributed, this._rep);
        }


        public override
        ObjectCursor AllObjects
        {
            get
            {
                return this._appcontext.AllObjects;
            }
        }

        public override
        AbstractObjectProvider FindFirstObjectExact (string stObj, bool bAlsoOutcommented)
        {
            return this._appcontext.FindFirstObjectExact (stObj, bAlsoOutcommented);
        }

        protected override
        IPositionProvider InstructionPosition
        {
            get
            {
                return this._ppInstr;
            }
        }

        /// <summary>
        /// Used where a failed lookup must already have produced a user error. If the reporter is
        /// still Ok, an internal error is thrown.
        /// </summary>
        protected override
        void AssertAlreadyNotOk ()
        {
            #pragma warning disable 162, 429
            if (this._rep.Ok == true)
            {
                throw new InternalLogicErrorException ();
            }
            #pragma warning restore 162, 429
        }

        /// <summary>
        /// Marks the operand as reported before passing the error on, so later checks can tell that
        /// this operand already has an error.
        /// </summary>
        protected override
        void OperandError (IOperand op, string errkey, params object [] ast)
        {
            op.OpReported   = true;
            this._rep.UserError (op, errkey, ast);
        }

        protected override
        void OperandWarning (Warn warn, IOperand op, string errkey, params object [] ast)
        {
            #pragma warning disable 162, 429
            // Implicit-level code gets no warnings; errors are not filtered this way.
            if (this._bImplicitCode)
            {
                // nothing, will be okay
            }
            else
            {
                this._rep.UserWarning (warn, op, errkey, ast);
            }
            #pragma warning restore 162, 429
        }

        /// <summary>
        /// Passes to the reporter's AddDetails with its own position, separate from the current
        /// instruction.
        /// </summary>
        protected override
        void ReportRelatedPos (IPositionProvider pp, string errkey, params object [] ast)
        {
            this._rep.AddDetails (pp, errkey, ast);
        }

        protected override
        void InstructionError (string errkey, params object [] ast)
        {
            _rep.UserError (this._ppInstr, errkey, ast);
        }

        protected override
        void InstructionWarning (Warn warn, string errkey, params object [] ast)
        {
            #pragma warning disable 162, 429
            if (this._bImplicitCode)
            {
                // nothing, will be okay
            }
            else
            {
                this._rep.UserWarning (warn, this._ppInstr, errkey, ast);
            }
            #pragma warning restore 162, 429
        }


        public override
        void UserError (IPositionProvider pp, string errkey, params object[] ast)
        {
            this._rep.UserError (pp, errkey, ast);
        }

        public override
        void UserWarning (Warn warn, IPositionProvider pp, string errkey, params object[] ast)
        {
            #pragma warning disable 162, 429
            if (this._bImplicitCode)
            {
                // nothing, will be okay
            }
            else
            {
                this._rep.UserWarning (warn, pp, errkey, ast);
            }
            #pragma warning restore 162, 429
        }
    }
}
