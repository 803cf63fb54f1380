// Stand-in of the host (IDE core) type IRootKey: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Older face of a root key of the option storage (every IOptionKey is one).</summary>
    public interface IRootKey
    {
        ISubKey CreateSubKey(string stSubKeyName);
    }
}
