/*
 * Turns an ICondition into an IConditionMatcher; the data element helper argument is optional and
 * defaults to null.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionMatcherFactory
    {
        IConditionMatcher Create(ICondition condition, IDataElementHelper dataElementHelper = null);
    }
}
