// Stand-in of the host (IDE core) type IEmbeddedObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object held inside another object (e.g. a POU's declaration or implementation).</summary>
    public interface IEmbeddedObject
    {
        /// <summary>The object the embedded object is part of.</summary>
        IObject OwnerObject { get; set; }

        /// <summary>A readable text for a position inside the embedded object (e.g. "Line 3").</summary>
        string GetPositionText(long nPosition);
    }
}
