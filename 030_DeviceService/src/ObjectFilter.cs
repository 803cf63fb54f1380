/*
 * Object filter holding the object factories to exclude. A null list becomes an empty sequence; a
 * non-null list is copied into an array.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using System.Linq;

namespace DeviceService
{
    internal class ObjectFilter : IObjectFilter
    {
        public ObjectFilter(IEnumerable<IObjectFactory> excludes)
        {
            var excludesDistinct = excludes != null ? excludes.ToArray() : null;
            Excludes = excludesDistinct ?? Enumerable.Empty<IObjectFactory>();
        }

        public IEnumerable<IObjectFactory> Excludes { get; private set; }
    }
}
