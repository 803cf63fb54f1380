// Stand-in of the host (IDE core) type ISpecificTypeInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injected for InjectSpecificTypeInformation: the plug-in type with the guid the attribute names.</summary>
    public interface ISpecificTypeInformation
    {
        Guid TypeGuid { get; }

        /// <summary>The loaded type with the guid; null when no plug-in holds it.</summary>
        Type Type { get; }


        /// <summary>What the plug-in cache knows of the type (e.g. the plug-in owning it); null for a type no loaded plug-in holds.</summary>
        TypeInformation TypeInformation { get; }
    }
}
