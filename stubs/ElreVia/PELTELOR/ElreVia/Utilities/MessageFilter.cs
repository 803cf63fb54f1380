// Stand-in of the host (IDE core) type MessageFilter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// The host's message filter for calls into COM servers (it retries calls a busy server refused). Part 161 names it in
    /// a using alias only; no member is used. (Members are added as callers need them.)
    /// </summary>
    public static class MessageFilter
    {
    }
}
