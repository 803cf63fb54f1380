// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>The node of an object that is deleted in the working copy but still in its base revision (it is no node of the project any more).</summary>
    public interface ISvnDeletedPSNode : ISvnVirtualPSNode
    {
    }
}
