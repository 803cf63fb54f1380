/*
 * Expected value of a parameter: flags say whether it is an enum, a range, a boolean or a string,
 * and the limits, the expected bool, the enum values and the allowed strings are all held as
 * strings.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IExpectValue
    {
        bool IsEnum { get; }
        bool IsRange { get; }
        bool IsBoolean { get; }
        bool IsString { get; }
        TypeClass DataType { get; }
        string Max { get; }
        string Min { get; }
        string ExpectBool { get; }
        IDictionary<string, string> EnumValues { get; }
        IList<string> ExpectStrings { get; }
    }
}
