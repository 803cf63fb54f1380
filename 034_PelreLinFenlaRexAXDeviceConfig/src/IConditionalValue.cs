/*
 * A customized item that also carries an IElementValue.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionalValue : ICustomizedItem
    {
        IElementValue Value { get; }
    }
}
