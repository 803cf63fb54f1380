// Stand-in of the host (IDE core) type IUserdefType2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A user-defined type with the expression naming it.</summary>
    public interface IUserdefType2 : IUserdefType
    {
        /// <summary>The type's (qualified) name as an expression.</summary>
        IExpression NameExpression { get; }
    }
}
