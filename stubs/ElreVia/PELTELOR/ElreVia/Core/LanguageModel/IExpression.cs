// Stand-in of the host (IDE core) type IExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An expression of the language model.</summary>
    public interface IExpression : IExprement
    {
        /// <summary>The type given by the typifier; null before typifying or when it cannot be typed.</summary>
        ICompiledType Type { get; }
    }
}
