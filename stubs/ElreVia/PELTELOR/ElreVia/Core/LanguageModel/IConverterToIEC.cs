// Stand-in of the host (IDE core) type IConverterToIEC: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Writes values as IEC literals.</summary>
    public interface IConverterToIEC
    {
        /// <summary>The integer value as an IEC literal of the type class (e.g. 16#2100).</summary>
        string GetInteger(object value, TypeClass typeClass);

        /// <summary>The value as an IEC literal of the type class.</summary>
        string GetLiteralText(object value, TypeClass typeClass);

        /// <summary>The IEC literal of the boolean (TRUE, FALSE).</summary>
        string GetBoolean(bool bValue);
    }
}
