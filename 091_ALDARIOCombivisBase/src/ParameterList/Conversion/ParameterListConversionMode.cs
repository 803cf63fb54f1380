/*
 * Enumerates source-to-target conversions among Indirect, Direct and CANopen lists; Invalid
 * implicitly takes 6.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    public enum ParameterListConversionMode
    {
        Indirect_to_Direct = 0,
        Indirect_to_CANopen = 1,
        Direct_to_Indirect = 2,
        Direct_to_CANopen = 3,
        CANopen_to_Direct = 4,
        CANopen_to_Indirect = 5,
        Invalid
    }
}
