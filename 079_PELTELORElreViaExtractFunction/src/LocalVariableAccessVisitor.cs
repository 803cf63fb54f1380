/*
 * Collects accesses to variables declared in the local POU's own signature, filtered by the kind
 * of POU and by variable flags. For each variable expression it receives, the visitor resolves the
 * name through the given scope and keeps it only when the declaration belongs to the local
 * signature. Each kept use is appended to Accesses as an Access holding the variable, its access
 * flag and the expression.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// Holds one recorded use of a local variable: the resolved declaration, the access flag
    /// (possibly widened with ACCESS_WRITEADDRESS), and the expression where the use occurs.
    /// </summary>
    public class Access
    {
        public readonly IVariable5 Variable;
        public readonly AccessFlag AccessFlag;
        public readonly IVariableExpression Expression;

        public Access(AccessFlag access, ISignature baseSig, IVariable5 baseVar, IVariableExpression expression)
        {
            Expression = expression;
            AccessFlag = access;
            Variable = baseVar;
        }
    }

    /// <summary>
    ///     Usage Example for IVariableVisitor, checks if variable is local, and not a constant
    /// </summary>
    public partial class LocalVariableAccessVisitor : IVariableVisitor
    {
        private ISignature6 _localSignature;
        List<Access> Accesses = new List<Access>();

        /// <summary>
        /// For a class POU, the parent signature looked up by its precompile ID is used for
        /// comparison, so variables declared there count as local.
        /// </summary>
        private LocalVariableAccessVisitor(ISignature6 localSignature)
        {
            if (localSignature.POUType == Operator.OP_CLASS)
                _localSignature = ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).GetSignatureForPrecompileID(localSignature.PrecompileParentId);
            else
                _localSignature = localSignature;
        }

        #region IVariableVisitor Members

        public void visit(
            IVariableExpression variable,
            AccessFlag access,
            IPrecompileScope5 scope)


        {
            if (scope.FindDeclaration(variable.Name, out IVariable baseVar, out ISignature baseSig, out IPrecompileScope foundScope))
            {
                // Only declarations whose signature is the very same object as the local one pass;
                // all others are skipped.
                if (baseVar != null && _localSignature == baseSig)
                {
                    bool add = false;
                    // Methods and property setters keep every variable. Property getters keep only
                    // variables flagged VAR_FLAG_READONLY. Any other POU keeps every variable not
                    // flagged VAR_FLAG_CONSTANT.
                    if (baseSig.POUType == Operator.OP_METHOD || baseSig.POUType == Operator.OP_PROPERTY_SET)
                    {
                        add = true;
                    }
                    else if (baseSig.POUType == Operator.OP_PROPERTY_GET)
                    {
                        add = baseVar.GetFlag(VarFlag.VAR_FLAG_READONLY);
                    }
                    else
                    {
                        add = !baseVar.GetFlag(VarFlag.VAR_FLAG_CONSTANT);
                    }
                    // A variable carrying the property attribute is dropped whatever the POU kind.
                    if (baseVar.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        add = false;

                    // For RPOINTER-typed variables the recorded flag also gains
                    // ACCESS_WRITEADDRESS, so, for example, a plain read is stored as a read plus
                    // a write-address.
                    if (baseVar.Type.Class == TypeClass.RPOINTER)
                        access |= AccessFlag.ACCESS_WRITEADDRESS;

                    if (add)
                        Accesses.Add(new Access(access, baseSig, (IVariable5)baseVar, variable));
                }
            }

        }
        #endregion




    }


}
