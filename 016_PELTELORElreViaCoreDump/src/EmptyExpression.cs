using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary> Class describes an empty expression. </summary>
    internal partial class EmptyExpression : IExpression5
    {
        #region Contructor

        /// <summary> Initializes a new instance of the expression class. </summary>
        public EmptyExpression()
        {
            // The builder is fetched on every construction and the `as` cast yields null if the
            // manager returns a builder without ILanguageModelBuilder5, so the next line would
            // then throw NullReferenceException.
            ILanguageModelBuilder5 lbuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
            // The void type marks this expression as carrying no value, so consumers that check
            // the type can tell it apart from a real expression.
            Type = lbuilder.CreateSimpleType(TypeClass.VOID) as ICompiledType; // t_void
        }
        #endregion

        #region IExpression5 Members

        /// <summary> The type of the expression (void). </summary>
        public ICompiledType Type { get; private set; }

        /// <summary> Gets the signature of the variable. </summary>
        public ISignature GetSignatureEx(IScope scope)
        {
            // No signature exists because the expression refers to no variable, so callers must
            // handle null.
            return null;
        }

        /// <summary> Checks whether the expression is constant. </summary>
        public bool IsConstant(IScope scope, bool bAllocatedOK)
        {
            // Reports constant even though there is no literal, so callers treating constants as
            // side-effect free can skip this expression without evaluating it.
            return true;
        }

        /// <summary> Gets variable description. </summary>
        public IVariable GetVariable(IScope scope)
        {
            return null;
        }
        #endregion

        #region IExpression2 Members

        /// <summary> Gets the signature of the variable. </summary>
        public ISignature GetSignature(IScope scope)
        {
            return null;
        }

        /// <summary> Gets the literal for the given scope. </summary>
        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }
        #endregion

        #region IExpression Members

        /// <summary> Gets the scratch offset of this expression. </summary>
        public int ScratchOffset
        {
            // Zero because the expression reserves no scratch space.
            get { return 0; }
        }

        /// <summary> Checks whether the expression is a statement. </summary>
        public bool IsStatement => false;

        /// <summary> Checks whether the expression is literal. </summary>
        public bool IsLiteral => false;

        /// <summary> Gets the literal for the given scope. </summary>
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        /// <summary> Gets the position of the data of the given scope. </summary>
        public IDataLocation DataLocation(IScope scope)
        {
            // There is no data location, so the expression never maps to memory in the dump.
            return null;
        }

        /// <summary> Gets the position of this expression in the source text. </summary>
        public ISourcePosition Position
        {
            get { return null; }
        }

        /// <summary> Sets a new breakpoint at the given offset. </summary>
        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            // Setting a breakpoint never succeeds and keeps no state, so the Breakpoint getter
            // stays null afterwards.
            return null;
        }

        /// <summary> Gets the breakpoint. </summary>
        public IBreakpoint Breakpoint
        {
            get { return null; }
        }

        /// <summary> Gets or sets code generator attributes. </summary>
        public ICodeGeneratorAttributes CGAttributes { get; set; }

        /// <summary> Adds an error message. </summary>
        public void AddError(string stError)
        {
        }

        /// <summary> Adds a warning. </summary>
        public void AddWarning(string stWarning)
        {
        }

        /// <summary> Visits the expression. </summary>
        public void AcceptVisitor(IExprVisitor visitor)
        {
        }
        #endregion
    }
}
