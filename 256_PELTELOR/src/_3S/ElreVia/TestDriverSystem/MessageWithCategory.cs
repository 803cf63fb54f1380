/*
 * An immutable pair of a stored message and the text of the category it was read from, so
 * TestActionFindMessage can report matches together with their category.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverSystem
{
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
