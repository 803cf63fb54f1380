// Stand-in of the host (IDE core) type ISilencableMessageService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A message service that can answer prompts with their defaults without asking.</summary>
    public interface ISilencableMessageService
    {
        bool Silent { get; set; }
    }
}
