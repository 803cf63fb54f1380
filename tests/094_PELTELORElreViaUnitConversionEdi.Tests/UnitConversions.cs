using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.Tests
{
    // A unit-conversion object that a test fills (the host's object is not in the repository): inserting gives the
    // conversion a new id, as the host's object does.
    public class UnitConversions : IObject, IUnitConversionObject
    {
        public class Conversion : IUnitConversionBase
        {
            public Conversion(string stName) { Name = stName; ConversionId = Guid.NewGuid(); ConversionFBGuid = Guid.NewGuid(); }
            public string Name { get; }
            public Guid ConversionId { get; set; }
            public Guid ConversionFBGuid { get; }
        }

        public UnitConversions(params string[] names)
        {
            ConversionList = names.Select(n => (IUnitConversionBase)new Conversion(n)).ToList();
        }

        public IMetaObject MetaObject { get; set; }
        public IList<IUnitConversionBase> ConversionList { get; }

        public IUnitConversionBase InsertConversionAt(int nIndex, IUnitConversionBase conversion)
        {
            var inserted = new Conversion(conversion.Name);
            ConversionList.Insert(nIndex, inserted);
            return inserted;
        }

        public void SetConversionId(IUnitConversionBase conversion, Guid conversionId) { ((Conversion)conversion).ConversionId = conversionId; }
        public IUnitConversionBase GetConversion(string stName) { return ConversionList.FirstOrDefault(c => c.Name == stName); }
        public void RemoveConversion(string stName) { ConversionList.Remove(GetConversion(stName)); }
    }
}
