/*
 * Provides empty, overridable visit handlers for compiled POUs, copy-scope expressions, null
 * statements, qualified names and cross-references, so a subclass inherits no-op behaviour and
 * overrides only the ones it needs.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.CloneDetection
{
    [ExcludeFromCodeCoverage]
    abstract class StandardTraverserNotVisited
    {
        public virtual void visit(_ICompiledPOU cpou)
        {
        }

        public virtual void visit(_ICopyScopeExpression copyexp)
        {
        }

        public virtual void visit(_INullStatement errorst)
        {
        }

        public virtual void visit(_IQualifiedNameExpression qne)
        {
        }

        public virtual void visit(_IXRefExpression xref)
        {
        }
    }
}
