// Stand-in of the host (IDE core) type ILanguageModelManager3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Adds look-ups by name and expression text.</summary>
    public interface ILanguageModelManager3 : ILanguageModelManager2
    {
        ITypeInfo TypeInfo { get; }
        Guid GetApplicationGuidByName(string stApplicationName);
        /// <summary>The variable an expression ("App.POU.var") names; with bThrowOnError a bad expression throws.</summary>
        IVariable GetVariable(string stExpression, bool bThrowOnError);
        IVarRef GetVarReference(string stExpression);
    }
}
