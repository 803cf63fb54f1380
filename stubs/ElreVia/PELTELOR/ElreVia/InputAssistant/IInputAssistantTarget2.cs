// Stand-in of the host (IDE core) type IInputAssistantTarget2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: the input assistant plug-in the view asks for.</summary>
    public interface IInputAssistantTarget2 : IInputAssistantTarget
    {
        Guid InputAssistantGuid { get; set; }
    }
}
