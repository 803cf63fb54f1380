/*
 * An object holding a settable working copy version summary and base URL, plus an obsolete text
 * document superseded by ISvnVersionInfoObject2.TextElements.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnVersionInfoObject : IObject
    {
        ISvnWorkingCopyVersionSummary VersionInfo { get; set; }
        Uri BaseUrl { get; set; }

        [Obsolete("Use ISvnVersionInfoObject2.TextElements instead")]
        ITextDocument TextDocument { get; }
    }
}
