/*
 * Adds a completeness flag and a list of text elements, each tied to a signature.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnVersionInfoObject2 : ISvnVersionInfoObject
    {
        bool IsCompletelyAvailable { get; }

        IList<ISvnVersionInfoTextElement> TextElements { get; }
    }
}
