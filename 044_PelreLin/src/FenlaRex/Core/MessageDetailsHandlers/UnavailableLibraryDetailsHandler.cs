/*
 * Claims could-not-open-library messages and decides their details handler. If the message's
 * private unavailable-reason field reads PlaceholderNotResolved, the handler comes from a new
 * UnresolvedUnboundPlaceholderUpdater; otherwise the message keeps its original handler.
 * TryReplaceMessageWithHandler stores the message first, because the DetailHandler property reads
 * that stored message.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    [TypeGuid("{6614F7DE-D52E-41C5-9B3E-F03649947364}")]
    internal class UnavailableLibraryDetailsHandler : IDiaMessageDetailsHandler
    {
        private IMessage3 OriginalMessage { get; set; }

        public MatchCode GetMatch(IMessage message)
        {
            if (!(message is IMessage3 message3)) { return MatchCode.Unknown; }
            if (!(message is IUnresolvedUnboundPlaceholderDescription description)) { return MatchCode.Unknown; }
            // The type is matched by its full name, ignoring case: only that type yields Common,
            // and every other message yields Unknown.
            return message.GetType().FullName.Equals("PELTELOR.ElreVia.LibManObject.CouldNotOpenLibraryMessage", StringComparison.OrdinalIgnoreCase) ? MatchCode.Common : MatchCode.Unknown;
        }

        public bool TryReplaceMessageWithHandler(IMessage message, out IMessage3 newMessage)
        {
            // This must be set before DetailHandler is read below, since that property works from
            // OriginalMessage.
            OriginalMessage = message as IMessage3;
            newMessage = DiaCustomizedMessageFactory.Create(message);
            (newMessage as IDiaCustomizedMessage).NewDetailsHandler = DetailHandler;
            return newMessage.DetailsHandler != null;
        }

        private MessageDetailsHandler DetailHandler
        {
            get
            {
                var originalDetailsHandler = OriginalMessage.DetailsHandler;
                if (originalDetailsHandler == null) { return null; }

                var reason = OriginalMessage.GetPrivateFieldValue("_eUnavailableReason");
                // A missing field value, or any reason other than PlaceholderNotResolved, keeps
                // the original handler.
                if (reason == null || !"PlaceholderNotResolved".Equals(reason.ToString())) { return originalDetailsHandler; }

                var updater = new UnresolvedUnboundPlaceholderUpdater();
                return updater.DetailsHandler;
            }
        }
    }
}
