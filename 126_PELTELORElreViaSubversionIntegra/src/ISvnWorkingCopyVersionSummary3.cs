/*
 * Adds a Disconnected flag, both readable and settable, to the version summary.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnWorkingCopyVersionSummary3 : ISvnWorkingCopyVersionSummary2
    {
        bool Disconnected { get; set; }
    }
}
