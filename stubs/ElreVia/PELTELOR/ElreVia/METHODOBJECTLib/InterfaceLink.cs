// Stand-in of the host (IDE core) type InterfaceLink: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.METHODOBJECTLib
{
    /// <summary>How a method is linked to an interface. 249's using lines name the type; no part uses a member yet.</summary>
    public enum InterfaceLink
    {
    }
}
