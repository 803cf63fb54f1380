// Stand-in of the host (IDE core) type Message: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.MessageService
{
    /// <summary>A message of the host's message service. Part 027 only names it in a using alias; no member is used yet.</summary>
    public class Message
    {
    }
}
