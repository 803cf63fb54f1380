using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.TestManager.Execution;

namespace _3S.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Pairs a message with the name of its category for use in report output.
    /// </summary>
    class MessageWithCategory : IMessageWithCategory
    {
        IMessage _message;
        string _stCategory;

        public MessageWithCategory(IMessage msg, string stCategory)
        {
            _message = msg;
            _stCategory = stCategory;
        }

        public IMessage Message
        {
            get { return _message; }
        }

        public string Category
        {
            get { return _stCategory; }
        }
    }
}
