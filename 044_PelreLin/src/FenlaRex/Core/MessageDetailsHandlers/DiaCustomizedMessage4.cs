/*
 * Wraps an IMessage4 on top of the base class's IMessage3 wrapper and passes icon, number and
 * prefix straight through to it. The one-argument constructor takes the details-handler data from
 * the message itself.
 */
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    internal class DiaCustomizedMessage4 : DiaCustomizedMessage3, IMessage4
    {
        internal DiaCustomizedMessage4(IMessage4 msg, object detailsHandlerData) : base(msg, detailsHandlerData)
        {
            Message = msg;
        }

        internal DiaCustomizedMessage4(IMessage4 msg) : this(msg, msg.DetailsHandlerData)
        {
        }

        protected IMessage4 Message { get; set; }

        public Icon Icon => Message.Icon;

        public uint? Number => Message.Number;

        public string Prefix => Message.Prefix;
    }
}
