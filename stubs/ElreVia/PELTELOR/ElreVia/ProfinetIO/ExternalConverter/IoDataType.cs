// Stand-in of the host (IDE core) type IoDataType : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>
    /// Data types of IO data items: the GSDML names, and the names of the safety IO (IOInputDt_*)
    /// for the same types (bit arrays of 1, 2, 4 and 8 bytes are the unsigned types used as bits;
    /// the BOOL8 status and control items are the F-message trailers of the PROFIsafe telegram).
    /// Safety IO types with no GSDML name follow those.
    /// </summary>
    public enum IoDataType : byte
    {
        Integer8 = 2,
        Integer16 = 3,
        Integer32 = 4,
        Unsigned8 = 5,
        Unsigned16 = 6,
        Unsigned32 = 7,
        FloatingPoint32 = 8,
        VisibleString = 9,
        OctetString = 10,
        Date = 50,
        TimeOfDayWithDateIndication = 12,
        TimeOfDayWithoutDateIndication = 52,
        TimeDifferenceWithDateIndication = 13,
        TimeDifferenceWithoutDateIndication = 53,
        FloatingPoint64 = 15,
        Integer64 = 55,
        Unsigned64 = 56,
        NetworkTime = 58,
        NetworkTimeDifference = 59,
        FloatingPoint32Unsigned8 = 100,
        Unsigned8Unsigned8 = 101,
        FMessageTrailer4Byte = 102,
        FMessageTrailer5Byte = 103,

        IOInputDt_INT8 = Integer8,
        IOInputDt_INT16 = Integer16,
        IOInputDt_INT32 = Integer32,
        IOInputDt_INT64 = Integer64,
        IOInputDt_BIT = Unsigned8,
        IOInputDt_BITARR8 = Unsigned16,
        IOInputDt_BITARR16 = Unsigned32,
        IOInputDt_BITARR64 = Unsigned64,
        IOInputDt_REAL32 = FloatingPoint32,
        IOInputDt_REAL64 = FloatingPoint64,
        IOInputDt_UNSIGNED8_UNSIGNED8 = Unsigned8Unsigned8,
        IOInputDt_COMPOSITE = FloatingPoint32Unsigned8,
        IOInputDt_UNSIGNED8_Array = OctetString,
        IOInputDt_TIME = TimeDifferenceWithDateIndication,
        IOInputDt_TIMEDATE = TimeOfDayWithDateIndication,
        IOInputDt_TIMEOFDAY = TimeOfDayWithoutDateIndication,
        IOInputDt_BOOL8_IsInUse = FMessageTrailer4Byte,
        IOInputDt_BOOL8_IsOutUse = FMessageTrailer5Byte,
        IOInputDt_UNSIGNED16_Array = 120,
        IOInputDt_MAC_ADDR = 121,
        IOInputDt_SECONDS = 122,
        IOInputDt_Version = 123,
        IOInputDt_SLOT_NUMBER = 124
    }
}
