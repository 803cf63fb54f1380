// Stand-in of the host (IDE core) type ISignature: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU, type or variable list of an application.</summary>
    public interface ISignature
    {
        Guid ObjectGuid { get; }

        /// <summary>The original (declared) name.</summary>
        string OrgName { get; }

        /// <summary>The kind of POU (e.g. FbDecl for a method or property of a function block).</summary>
        Operator POUType { get; }

        bool GetFlag(SignatureFlag flag);

        string Name { get; }

        /// <summary>True when the POU is declared with the attribute (pragma {attribute '...'}).</summary>
        bool HasAttribute(string stAttribute);

        /// <summary>The value of the attribute, or null when it has none.</summary>
        string GetAttributeValue(string stAttribute);

        /// <summary>The library the signature comes from; null or empty for one of the project.</summary>
        string LibraryPath { get; }

        /// <summary>The object the signature belongs to (e.g. the function block of a method); Guid.Empty when none.</summary>
        Guid ParentObjectGuid { get; }

        /// <summary>All variables of the signature.</summary>
        IVariable[] All { get; }

        /// <summary>Its id in the compiled application.</summary>
        int Id { get; }

        /// <summary>The id of the signature it belongs to (a method's function block), or -1.</summary>
        int ParentSignatureId { get; }

        /// <summary>The signatures that belong to it (methods, actions, properties).</summary>
        ISignature[] SubSignatures { get; }

        /// <summary>The object its messages refer to.</summary>
        Guid MessageGuid { get; }
    }
}
