// Stand-in of the host (IDE core) type UserInputCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Asked before a character typed into an IEC editor is taken: true refuses it (e.g. the object can't be changed).</summary>
    public delegate bool UserInputCallback(char c);
}
