// Stand-in of the host (IDE core) type ObjectNameNotUniqueException: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object can't have its name: another object in the same namespace has it.</summary>
    public class ObjectNameNotUniqueException : Exception
    {
        public ObjectNameNotUniqueException(string stName)
            : base(string.Format("The name {0} is already used.", stName))
        {
            Name = stName;
        }

        public string Name { get; }
    }
}
