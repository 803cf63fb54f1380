// Stand-in of the host (IDE core) type IConverterFromIEC: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Reads IEC literals as values.</summary>
    public interface IConverterFromIEC
    {
        /// <summary>
        /// The value of an IEC integer literal (e.g. 10, 16#1A00, UDINT#2#1010) and the class of its
        /// type; throws FormatException when the text is no integer literal.
        /// </summary>
        void GetInteger(string stLiteral, out object value, out TypeClass typeClass);

        /// <summary>
        /// The value of an IEC literal (TRUE/FALSE, an integer, a real, a 'string') and the class of its type;
        /// throws FormatException when the text is no literal.
        /// </summary>
        void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass);

        /// <summary>The value of a boolean literal (TRUE, FALSE); throws FormatException for any other text.</summary>
        bool GetBoolean(string stLiteral);

        /// <summary>
        /// The value of an IEC real literal (e.g. 1.5, -2.0E3, REAL#3.25) and the class of its type; throws
        /// FormatException when the text is no real literal.
        /// </summary>
        void GetReal(string stLiteral, out object value, out TypeClass typeClass);

        /// <summary>The duration of a TIME literal (T#1h2m3s4ms); FormatException when the text is none.</summary>
        System.TimeSpan GetDuration(string stLiteral);

        /// <summary>The text of a single-byte string literal ('...' with $-escapes); text without quotes is returned as it is.</summary>
        string GetSingleByteString(string stLiteral);
    }
}
