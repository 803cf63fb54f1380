// Stand-in of the host (IDE core) type ICheckedAttribute: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An attribute whose value the language model lets its provider check. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface ICheckedAttribute : IAttribute
    {
        /// <summary>True when the value is accepted where the attribute stands; otherwise false with the error text.</summary>
        bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error);
    }
}
