// Stand-in of the host (IDE core) type ILMDataType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A data type (DUT) of a language model: its declaration and the object it belongs to (273 builds one).</summary>
    public interface ILMDataType
    {
        System.Guid ObjectGuid { get; set; }

        ISequenceStatement Interface { get; set; }
    }
}
