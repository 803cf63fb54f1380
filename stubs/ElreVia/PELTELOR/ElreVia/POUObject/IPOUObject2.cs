// Stand-in of the host (IDE core) type IPOUObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>A POU that can be marked to take the 'subsequent' attribute (219: POUs of a redundant application).</summary>
    public interface IPOUObject2 : IPOUObject
    {
        bool AddAttributeSubsequent { get; set; }
    }
}
