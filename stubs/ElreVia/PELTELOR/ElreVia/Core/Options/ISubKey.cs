// Stand-in of the host (IDE core) type ISubKey: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Older face of a sub key of the option storage (every IOptionKey is one): its named values.</summary>
    public interface ISubKey
    {
        object this[string stValueName] { get; set; }
    }
}
