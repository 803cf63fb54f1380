// Stand-in of the host (IDE core) type IDiffGenericNodeWithSimpleValue: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node that stands for one value of the object.</summary>
    public interface IDiffGenericNodeWithSimpleValue : IDiffGenericNode
    {
        object Value { get; }

        /// <summary>Writes the value into the object.</summary>
        void AssignValue(IObject modifiableObject, object value);
    }
}
