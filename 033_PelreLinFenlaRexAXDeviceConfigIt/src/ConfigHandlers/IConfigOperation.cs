using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// An operation, an intersection of a device and a device association in the config data
    /// </summary>
    public interface IConfigOperation
    {
        /// <summary>
        /// Selects the handler through IConfigHandlerFactory.
        /// </summary>
        string OperationType { get; }
        /// <summary>
        /// Severity used when this operation reports a validation result.
        /// </summary>
        uint ValidationSeverity { get; }
        IEnumerable<IConfigParamSet> ParamSetList { get; }
        /// <summary>
        /// Child operations, listed by index.
        /// </summary>
        IList<int> Child { get; }
        /// <summary>
        /// Position of this operation, which the indexes in Child refer to.
        /// </summary>
        int Index { get; }
    }
}
