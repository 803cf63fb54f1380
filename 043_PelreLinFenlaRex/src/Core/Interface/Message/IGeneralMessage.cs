/*
 * A message that carries a position, a short offset and a short length.
 */
namespace PelreLin.FenlaRex.Core.Interface.Message
{
    public interface IGeneralMessage : PELTELOR.ElreVia.Core.Messages.IMessage
    {
        short Length { get; set; }
        long Position { get; set; }
        short PositionOffset { get; set; }
    }
}
