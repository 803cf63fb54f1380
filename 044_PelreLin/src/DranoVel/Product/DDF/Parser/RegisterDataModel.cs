/*
 * Maps a Modbus access code and a pair of decimal addresses to a DataModel. The model records
 * whether the area holds bits or words, whether it is read-only or read-write, and its addresses
 * in hex, each one less than its decimal address. SetDataModelByAccessCode is the only member with
 * logic. RegisterUnit.AddressInfo calls it with the digit and numbers it splits out of an address
 * element's DecAddr1 and DecAddr2 attributes.
 */
using System;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Values are the digit that leads a DDF decimal address (see AddressInfo): 0 coils, 1 discrete
    /// inputs, 3 input registers and 4 holding registers, with 5 marking an invalid model.
    /// </summary>
    public enum AccessCode
    {
        DISCRETEINPUTS = 1,
        COILS = 0,
        INPUTREGISTERS = 3,
        HOLDINGREGISTERS = 4,
        INVALID = 5
    }
    public enum DataLength
    {
        BIT = 0,
        WORD,
        INVALID
    }
    public enum AccessType
    {
        READONLY,
        READWRITE,
        INVALID
    }
    public static class RegisterDataModel
    {
        public struct DataModel
        {
            public AccessCode AccessCode;
            public DataLength DataLength;
            public AccessType AccessType;
            public string HexAddress_Begin;
            public string HexAddress_End;
            public int DecAddress_Begin;
            public int DecAddress_End;

            public DataModel(AccessCode code,
                DataLength length,
                AccessType type,
                string hexB,
                string hexE,
                int decB,
                int decE)
            {
                AccessCode = code;
                DataLength = length;
                AccessType = type;
                HexAddress_Begin = hexB;
                HexAddress_End = hexE;
                DecAddress_Begin = decB;
                DecAddress_End = decE;
            }
        }
        /// <summary>
        /// Convert DDF AccessCode to DataModel
        /// </summary>
        public static DataModel SetDataModelByAccessCode(int accessCode, int decB, int decE)
        {
            // Hex text is one less than the decimal value, in uppercase with no prefix; a negative
            // decimal gives "-1". Example: decB 1 gives "0" and decE 9999 gives "270E".
            var hexB = decB < 0 ? "-1" : (decB - 1).ToString("X");
            var hexE = decE < 0 ? "-1" : (decE - 1).ToString("X");
            switch ((AccessCode)accessCode)
            {
                case AccessCode.DISCRETEINPUTS:
                    return new DataModel(AccessCode.DISCRETEINPUTS, DataLength.BIT, AccessType.READONLY, hexB, hexE, decB, decE);
                case AccessCode.COILS:
                    return new DataModel(AccessCode.COILS, DataLength.BIT, AccessType.READWRITE, hexB, hexE, decB, decE);
                case AccessCode.INPUTREGISTERS:
                    return new DataModel(AccessCode.INPUTREGISTERS, DataLength.WORD, AccessType.READONLY, hexB, hexE, decB, decE);
                // Holding registers are built here as READWRITE, unlike input registers.
                case AccessCode.HOLDINGREGISTERS:
                    return new DataModel(AccessCode.HOLDINGREGISTERS, DataLength.WORD, AccessType.READWRITE, hexB, hexE, decB, decE);
                // Any other code, such as 2, gives an all-invalid model with -1 for every address.
                default:
                    return new DataModel(AccessCode.INVALID, DataLength.INVALID, AccessType.INVALID, "-1", "-1", -1, -1);
            }
        }
    }
}
