// Stand-in of the host (IDE core) type IVisualElemInitData3: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>What a new visual element is made of (<see cref="IVisualElem15.Init"/>).</summary>
    public interface IVisualElemInitData3 : IVisualElemInitData2
    {
        /// <summary>The signature of the element's type (of a function block element); null when none.</summary>
        ISignature Signature { get; }

        /// <summary>The element's name.</summary>
        string Identifier { get; }

        Guid OwningObjectGuid { get; }

        bool InitByDefault { get; }

        ISubElementType SubElementType { get; }

        /// <summary>The element's type (e.g. the function block of an alarm table).</summary>
        string TypeName { get; }

        int Id { get; }
    }
}
