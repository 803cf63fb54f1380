// Stand-in of the host (IDE core) type IMessage4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A message with an icon and an optional prefix and number (e.g. "C0032").</summary>
    public interface IMessage4 : IMessage3
    {
        System.Drawing.Icon Icon { get; }

        uint? Number { get; }

        string Prefix { get; }
    }
}
