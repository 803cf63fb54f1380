using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Sdk.Online;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Commissioning session state for one commissioning object and its watched application.
    /// </summary>
    public interface ICommissionContext : IContext
    {
        ICommissioningObject CommissioningObject { get; }

        string CommissionObjectInstanceName { get; }

        IAppStateWatcher AppWatcher { get; }

        bool Started { get; }

        bool IsCommandInProgress { get; }

        /// <summary>
        /// Settable so callers can choose to drop requests that timed out.
        /// </summary>
        bool ClearTimeoutedRequests { get; set; }

        /// <summary>
        /// Gets a value indicating whether the context has some errors and needs additional validation.
        /// </summary>
        bool IsError { get; }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        IList<string> ErrorInfo { get; }

        /// <summary>
        /// Resets IsError and ErrorInfo.
        /// </summary>
        void ClearError();
    }
}
