using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Bodies left empty on purpose are kept out of code coverage figures.
    /// </summary>
    [ExcludeFromCodeCoverage]
    abstract class LastSourcePositionNotVisitedExpressions
    {
        /// <summary>
        /// Visiting a whole POU does nothing, so passing a POU root records no statement.
        /// </summary>
        public void visit(_ICompiledPOU cpou)
        {
        }

        /// <summary>
        /// A sequence whose last element is an error or null statement ends at one of these
        /// handlers. LastFound then stays null, and the caller gets -1 and no position.
        /// </summary>
        public void visit(_IErrorStatement errorst)
        {
        }

        public void visit(_INullStatement errorst)
        {
        }

        /// <summary>
        /// Expression handlers do not descend, so no statement nested inside an expression is ever
        /// recorded.
        /// </summary>
        public void visit(_IAssignmentExpression assign)
        {
        }

        public void visit(_ICallExpression call)
        {
        }

        public void visit(_IOperatorExpression op)
        {
        }

        public void visit(_IConversionExpression conv)
        {
        }

        public void visit(_IThisExpression thisexp)
        {
        }

        public void visit(_IBaseExpression baseexp)
        {
        }

        public void visit(_ILiteralExpression literal)
        {
        }

        public void visit(_IAddressExpression address)
        {
        }

        public void visit(_IVariableExpression variable)
        {
        }

        public void visit(_IIndexAccessExpression indexaccess)
        {
        }

        public void visit(_ICompoAccessExpression compo)
        {
        }

        public void visit(_IDeRefAccessExpression deref)
        {
        }

        public void visit(_ICopyScopeExpression copyexp)
        {
        }

        public void visit(_IGlobalScopeExpression globexp)
        {
        }

        public void visit(_ISystemScopeExpression systemscope)
        {
        }

        public void visit(_ICaseRangeExpression caserange)
        {
        }

        public void visit(_IErrorExpression errorexp)
        {
        }

        public void visit(_INullExpression errorexp)
        {
        }

        public void visit(_IQualifiedNameExpression qne)
        {
        }

        /// <summary>
        /// Declaration statements are treated as holding no executable statement, so they never
        /// become the last found one.
        /// </summary>
        public void visit(_IVariableDeclarationStatement vds)
        {
        }

        public void visit(_IVariableDeclarationListStatement vdls)
        {
        }

        public void visit(_IPOUDeclarationStatement pds)
        {
        }

        public void visit(_ITypeDeclarationStatement tds)
        {
        }

        public void visit(_IEnumDeclarationStatement eds)
        {
        }

        public void visit(_IEnumDeclarationListStatement eds)
        {
        }

        /// <summary>
        /// Initializers are part of declarations and are ignored for the same reason.
        /// </summary>
        public void visit(_IMultipleIndexInitialization errorst)
        {
        }

        public void visit(_IArrayInitialization errorexp)
        {
        }

        public void visit(_IStructureInitialization errorst)
        {
        }

        /// <summary>
        /// Reference nodes carry no statement and leave the result untouched.
        /// </summary>
        public void visit(_IDefineReference defref)
        {
        }

        public void visit(_IVariableReference varref)
        {
        }

        public void visit(_ITypeReference typeref)
        {
        }

        public void visit(_IPouReference pouref)
        {
        }

        public void visit(_ITaskReference taskref)
        {
        }

        public void visit(_IResourceReference resref)
        {
        }

        public void visit(_IDefinedExpression defexp)
        {
        }

        public void visit(_IPragmaOperatorExpression popexp)
        {
        }

        public void visit(_IXRefExpression xref)
        {
        }

        public void visit(_IHasTypeExpression hastype)
        {
        }

        public void visit(_IIsEnumTypeExpression isenumtype)
        {
        }

        public void visit(_IHasAttributeExpression hasattribute)
        {
        }

        public void visit(_IHasValueExpression hasvalue)
        {
        }

        public void visit(_IHasConstantValueExpression hasvalue)
        {
        }

        public void visit(_ICompilerVersionExpression compiversionexp)
        {
        }

        /// <summary>
        /// Cast, new and type expressions are ignored like all other expressions.
        /// </summary>
        public void visit(_ICastExpression castexp)
        {
        }

        public void visit(_INewExpression typeref)
        {
        }

        public void visit(_ITypeExpression typeexp)
        {
        }

	}
}
