// Stand-in of the host (IDE core) type IPreCompileContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The precompiled state of one application.</summary>
    public interface IPreCompileContext : ICompileContextCommon
    {
        Guid ApplicationGuid { get; }

        IPrecompileScope CreatePrecompileScope(Guid objectGuid);

        /// <summary>An expression text read in the application: the parsed expression and its type; null when nothing is read.</summary>
        IExpressionInfo GetExpressionInfo(Guid applicationGuid, string stExpression);

        /// <summary>The signature of the object, or null.</summary>
        ISignature GetSignature(Guid objectGuid);

        /// <summary>The signature of the POU with the name, or null.</summary>
        ISignature GetSignature(string stName);

        /// <summary>The library the context belongs to; null or empty for the project's own.</summary>
        string LibraryPath { get; }

        /// <summary>The elements an access path names in an object (e.g. "fb." the members of fb); null when it names none.</summary>
        IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bSuccessfulFinally);

        /// <summary>What an identifier (or access path) stands for in an object.</summary>
        IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stIdentifier);

        /// <summary>Whether the context holds no precompiled objects.</summary>
        bool IsEmpty();

        /// <summary>All signatures of the precompiled application or library.</summary>
        ISignature[] AllSignatures { get; }

        /// <summary>The signatures of the global variable lists.</summary>
        ISignature[] GVLSignatures { get; }

        /// <summary>The signatures below the object's (its methods, actions and properties); none when it has none.</summary>
        ISignature[] GetSubSignatures(Guid objectGuid);

        /// <summary>The compiled POU of the object (with its statements), null when the context has none.</summary>
        ICompiledPOU GetCompiledPOU(Guid objectGuid);

        /// <summary>The namespace of a library's context (empty for the project's).</summary>
        string Namespace { get; }
    }
}
