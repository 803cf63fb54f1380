// Written for this build: the key of a conversion in the unit-conversion editor (the part's own class was not shipped).
namespace PELTELOR.ElreVia.UnitConversionEditor
{
    /// <summary>A conversion by its name and its index in the conversion list.</summary>
    public class ConversionNodeNameAndIndex
    {
        public ConversionNodeNameAndIndex(string stName, int nIndex)
        {
            Name = stName;
            Index = nIndex;
        }

        public string Name { get; private set; }

        public int Index { get; private set; }
    }
}
