// Stand-in of the host (IDE core) type IUnitConversionBase: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.UnitConversionObject
{
    /// <summary>One conversion of a unit-conversion object: its name, its id and the guid of the function block generated for it.</summary>
    public interface IUnitConversionBase
    {
        string Name { get; }

        Guid ConversionId { get; }

        Guid ConversionFBGuid { get; }
    }
}
