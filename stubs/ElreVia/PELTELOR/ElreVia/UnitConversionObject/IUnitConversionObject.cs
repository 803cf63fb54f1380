// Stand-in of the host (IDE core) type IUnitConversionObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UnitConversionObject
{
    /// <summary>The unit-conversion object: its conversions in their order, found by name.</summary>
    public interface IUnitConversionObject
    {
        IList<IUnitConversionBase> ConversionList { get; }

        /// <summary>Inserts the conversion at the index; returns the conversion as the object holds it (it may get a new id).</summary>
        IUnitConversionBase InsertConversionAt(int nIndex, IUnitConversionBase conversion);

        void SetConversionId(IUnitConversionBase conversion, Guid conversionId);

        /// <summary>The conversion of that name, or null.</summary>
        IUnitConversionBase GetConversion(string stName);

        void RemoveConversion(string stName);
    }
}
