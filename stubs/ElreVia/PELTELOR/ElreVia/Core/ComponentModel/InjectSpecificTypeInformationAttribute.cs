// Stand-in of the host (IDE core) type InjectSpecificTypeInformationAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Marks a property (ISpecificTypeInformation) that the component model fills with the type of the guid.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectSpecificTypeInformationAttribute : Attribute
    {
        public InjectSpecificTypeInformationAttribute(string stTypeGuid)
        {
            TypeGuid = new Guid(stTypeGuid);
        }

        public Guid TypeGuid { get; }
    }
}
