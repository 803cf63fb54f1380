/*
 * A string value to apply to a parameter, paired with a byte priority.
 */
namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public interface IParameterUpdate
    {
        byte Priority { get; set; }
        string Value { get; set; }
    }
}
