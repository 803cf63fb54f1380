/*
 * Ties a text document to a signature that is identified both by a GUID and by a name.
 */
using System;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnVersionInfoTextElement
    {
        Guid SignatureGuid { get; }

        string SignatureName { get; }

        ITextDocument TextDocument { get; }
    }
}
