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

        /// <summary>The size of its data in bytes (of a POU: its parameters and locals).</summary>
        int Size { get; }

        /// <summary>The size of the part of its data the called POU keeps on the stack.</summary>
        int CalleeSize { get; }

        /// <summary>Its outputs (of a function: the return value first).</summary>
        IVariable[] Outputs { get; }

        /// <summary>The variable of the name, or null.</summary>
        IVariable this[string stName] { get; }

        /// <summary>Its inputs (in declaration order).</summary>
        IVariable[] AllInputs { get; }

        /// <summary>Where the address of its code is kept (the "function pointer" of a POU), or null.</summary>
        IDataLocation FPDataLocation { get; }
    }
}
