// Stand-in of the host (IDE core) type ICallInstanceExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The instance of a call, written once and read by the nodes of the call.</summary>
    public interface ICallInstanceExpression : IExpression
    {
        /// <summary>True where the instance pointer is written (the first node).</summary>
        bool WriteAccess { get; }

        /// <summary>Where the instance pointer is kept.</summary>
        IValueLocation IntermediateValueLocation { get; }
    }
}
