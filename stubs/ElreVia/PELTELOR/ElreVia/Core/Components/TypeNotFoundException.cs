// Stand-in of the host (IDE core) type TypeNotFoundException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TypeNotFoundException : Exception
    {
        public TypeNotFoundException(Guid typeGuid)
            : base(string.Format("No type of the guid {0} is loaded.", typeGuid.ToString("B")))
        {
            TypeGuid = typeGuid;
        }
        
        /// <summary>The guid asked for.</summary>
        public Guid TypeGuid { get; }
    }
}
