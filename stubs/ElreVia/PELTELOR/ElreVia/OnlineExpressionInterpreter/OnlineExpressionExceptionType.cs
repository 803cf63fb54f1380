// Stand-in of the host (IDE core) type OnlineExpressionExceptionType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>What kind of failure an <see cref="OnlineExpressionException"/> reports.</summary>
    public enum OnlineExpressionExceptionType
    {
        /// <summary>Any failure not named below.</summary>
        General,
        /// <summary>The expression uses an operator or a call that cannot be evaluated online.</summary>
        UnsupportedOperator,
        /// <summary>An index of the expression cannot be monitored.</summary>
        InvalidOnlineIndexAccessExpression
    }
}
