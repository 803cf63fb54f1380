// Stand-in of the host (IDE core) type POULevel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>Where a POU is visible: in its application only (local), or in the application and below it.</summary>
    [Core.Components.TypeGuid("{16F20222-5C77-4C7D-8954-0CD53C4EF794}")]
    public enum POULevel
    {
        Local,
        Application,
    }
}
