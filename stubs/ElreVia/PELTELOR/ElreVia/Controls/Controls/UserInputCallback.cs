// Stand-in of the host (IDE core) type UserInputCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Asked before a typed character is handled; true when the callback handled it.</summary>
    public delegate bool UserInputCallback(char ch);
}
