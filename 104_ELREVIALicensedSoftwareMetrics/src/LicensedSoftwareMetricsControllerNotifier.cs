/*
 * Keeps the list of metric controllers and runs one action on each of them in registration order.
 */
using System.Collections.Generic;

namespace ELREVIA.LicensedSoftwareMetrics
{
    class LicensedSoftwareMetricsControllerNotifier
    {
        /// <summary>
        /// Duplicates are allowed: a controller added twice is notified twice, and one unregister
        /// removes only its first occurrence.
        /// </summary>
        private readonly List<LicensedSoftwareMetricsController> _registeredLicensedSoftwareMetricsControllers;

        internal LicensedSoftwareMetricsControllerNotifier()
        {
            _registeredLicensedSoftwareMetricsControllers = new List<LicensedSoftwareMetricsController>();
        }

        internal void RegisterLicensedSoftwareMetricsController(LicensedSoftwareMetricsController controller)
        {
            _registeredLicensedSoftwareMetricsControllers.Add(controller);
        }

        internal void UnregisterLicensedSoftwareMetricsController(LicensedSoftwareMetricsController controller)
        {
            _registeredLicensedSoftwareMetricsControllers.Remove(controller);
        }

        internal void NotifyAllControllers(GenericControllerNotifyingAction action)
        {
            // An action must not register or unregister a controller: changing the list during
            // this foreach makes the enumeration throw InvalidOperationException.
            foreach (LicensedSoftwareMetricsController controller in _registeredLicensedSoftwareMetricsControllers)
            {
                action(controller);
            }
        }
    }
}
