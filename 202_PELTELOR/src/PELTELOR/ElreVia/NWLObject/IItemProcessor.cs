using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Used to process a document with an <see cref="PELTELOR.ElreVia.NWLObject.NWLTraverser"/>. A class implementing this interface maintains the state of the traversal.
    /// </summary>
    public interface IItemProcessor
    {
        /// <summary>
        /// Once true, the traversal stops handing items to Process.
        /// </summary>
        bool Finished { get; }

        void Process(INWLItem inwlItem);
    }
    public interface IItemProcessor2 : IItemProcessor
    {
        /// <summary>
        /// Called for structured text snippets in addition to network items.
        /// </summary>
        void ProcessSnippet(ISTSnippet snippet);
    }
}
