using System;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Base class for the model of a message handler test action.
    /// </summary>
    internal abstract class MessageHandlerModel
    {
        /// <summary>
        /// Name of the config entry "list of expected messages"
        /// </summary>
        public const string CFG_MESSAGES = "Messages";

        /// <summary>
        /// Name of the config entry "how to handle other (unexpected) messages"
        /// </summary>
        public const string CFG_OTHERMESSAGES = "OtherMessages";

        /// <summary>
        /// Load the settings (test configuration) for the message handler into this model.
        /// </summary>
        /// <param name="data">The configuration data.</param>
        public virtual void Load(ITestDataAccess data)
        {
            // An absent entry yields an empty string, so the pattern list is cleared and loaded
            // empty rather than left with stale patterns from an earlier load.
            var stMessages = data.ReadString(CFG_MESSAGES, "");
            _expectedMessages.Clear();
            _expectedMessages.Load(stMessages);

            // The default is the name of the Unexpected member, so a missing entry parses to
            // Unexpected.
            var stOtherMessages = data.ReadString(CFG_OTHERMESSAGES, UnknownMessageHandling.Unexpected.ToString());
            try
            {
                // Enum.Parse is case sensitive here and also accepts numeric strings, so "2"
                // parses to whatever member has that value even if undefined.
                _otherMessages = (UnknownMessageHandling)Enum.Parse(typeof(UnknownMessageHandling), stOtherMessages);
            }
            catch
            {
                // Any unparsable text silently falls back to Unexpected; the bad value is lost on
                // the next save.
                _otherMessages = UnknownMessageHandling.Unexpected;
            }
        }
        /// <summary>
        /// Save the model's content into the settings (test configuration).
        /// </summary>
        /// <param name="data">The configuration data.</param>
        public virtual void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_MESSAGES, _expectedMessages.Save());
            data.UpdateString(CFG_OTHERMESSAGES, _otherMessages.ToString());
        }
        /// <summary>
        /// List of messages to watch for.
        /// </summary>
        public IMessagePatterns ExpectedMessages => _expectedMessages;
        /// <summary>
        /// Storage for the list of messages to watch for.
        /// </summary>
        private readonly IMessagePatterns _expectedMessages = APEnvironment.TestMessageHandlingFactory.CreateMessagePatterns();

        /// <summary>
        /// What to do with unexpected messages.
        /// </summary>
        public UnknownMessageHandling UnknownMessageHandling
        {
            get => _otherMessages;
            set => _otherMessages = value;
        }
        private UnknownMessageHandling _otherMessages;
    }

    /// <summary>
    /// A MessageHandlerModel that has a timeout setting.
    /// </summary>
    internal class WaitForMessageModel
        : MessageHandlerModel
    {
        /// <summary>
        /// Name of the config entry "timeout in milliseconds".
        /// </summary>
        public const string CFG_TIMEOUT = "TimeoutMs";

        /// <inheritdoc/>
        public override void Load(ITestDataAccess data)
        {
            // The base part is read first; the timeout entry is independent, so order only matters
            // if keys overlap.
            base.Load(data);
            // A missing timeout reads as zero; no range is checked, so negative values pass
            // through unchanged.
            _nTimeoutMs = data.ReadInt(CFG_TIMEOUT, 0);
        }
        /// <inheritdoc/>
        public override void Save(ITestDataAccess data)
        {
            // Save writes the timeout before the base entries, the reverse of Load; the keys
            // differ, so the result is the same.
            data.UpdateInt(CFG_TIMEOUT, _nTimeoutMs);
            base.Save(data);
        }

        /// <summary>
        /// Timeout in milliseconds.
        /// </summary>
        public int TimeoutMs
        {
            get => _nTimeoutMs;
            set => _nTimeoutMs = value;
        }
        private int _nTimeoutMs;
    }
}
