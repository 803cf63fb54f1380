/*
 * Picks the matcher for a condition: a ConditionEx with a positive ParentLevel gets a
 * ConditionExMatcher, and every other condition gets a plain ConditionMatcher.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using PelreLin.FenlaRex.Core.Utilities;

    internal class ConditionMatcherFactory : IConditionMatcherFactory
    {
        public IConditionMatcher Create(ICondition condition, IDataElementHelper dataElementHelper = null)
        {
            // A ParentLevel of zero or less falls back to the plain matcher, even when the
            // condition is a ConditionEx.
            return condition is ConditionEx ex && ex.ParentLevel > 0
                ? (IConditionMatcher)new ConditionExMatcher(ex, dataElementHelper)
                : (IConditionMatcher)new ConditionMatcher(condition, dataElementHelper);
        }
    }
}
