// Stand-in of the host (IDE core) type ILanguageModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A language model under construction: the POUs and global variable lists of an object.</summary>
    public interface ILanguageModel
    {
        void AddPou(ILMPOU pou);

        void AddGlobalVariableList(ILMGlobVarlist globVarList);

        /// <summary>The libraries the model references.</summary>
        ILMLibraryList LMLibraryList { get; set; }

        /// <summary>Adds a data type to the model (273 calls it).</summary>
        void AddDataType(ILMDataType dataType);
    }
}
