// Stand-in of the host (IDE core) type IIsEnumTypeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The pragma condition that asks whether a type is an enumeration (the stand-in's parser makes none).</summary>
    public interface IIsEnumTypeExpression : IExpression
    {
    }
}
