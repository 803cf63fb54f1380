// Stand-in of the host (IDE core) type ISignature2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU, type or variable list with its kind and parent.</summary>
    public interface ISignature2 : ISignature
    {
        /// <summary>The kind of POU (program, function block, SFC, ...).</summary>
        Operator POUType { get; }

        Guid ParentObjectGuid { get; }

        /// <summary>The expression naming the type this POU extends; null when it extends none.</summary>
        IExpression BaseExpression { get; }

        /// <summary>The expression naming the POU (its qualified name as text).</summary>
        IExpression NameExpression { get; }

        /// <summary>The interfaces the POU implements; null or empty when none.</summary>
        IExpression[] InterfaceExpressions { get; }

        /// <summary>The messages of parsing the signature's declaration.</summary>
        PELTELOR.ElreVia.Core.Messages.IMessage[] Messages { get; }
    }
}
