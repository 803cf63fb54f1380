/*
 * Lists the protocols for external files: EtherNet/IP, CANopen, or Unknown.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public enum ExtFileProtocolType
    {
        EtherNetIP,
        CANopen,
        Unknown
    }
}
