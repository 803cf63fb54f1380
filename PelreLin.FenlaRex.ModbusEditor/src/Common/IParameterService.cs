// Missing code of part 058, written for this build from its callers: the parameters a page of the Modbus editor works on.
namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public interface IParameterService
    {
        /// <summary>Whether the parameter of that id is one of the page's (its page reloads when it changes).</summary>
        bool ContainsParam(long paramId);
    }
}
