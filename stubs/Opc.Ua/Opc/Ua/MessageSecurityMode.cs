// Plain replacement of the OPC UA stack's MessageSecurityMode (the stack is not served here): not the real library.
namespace Opc.Ua
{
    /// <summary>How the messages of a secure channel are protected.</summary>
    public enum MessageSecurityMode
    {
        Invalid = 0,
        None = 1,
        Sign = 2,
        SignAndEncrypt = 3
    }
}
