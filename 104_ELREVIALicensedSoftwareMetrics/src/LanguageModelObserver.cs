/*
 * Turns compile and language model events into metric updates. The constructor subscribes to the
 * compile, precompile and command services, so creating an instance is what starts observation.
 * Code changes, clean and clear-all first tell the affected metric providers that code changed,
 * then ask every registered controller to refresh. Signature changes and compiled POU changes only
 * trigger the controller refresh.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.LicensedSoftwareMetrics
{
    class LanguageModelObserver
    {
        internal LanguageModelObserver()
        {
            // Register event handler
            APEnvironment.LMServiceProvider.CompileService.CodeChanged += new PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler(OnCodeChanged);

            // Inserted, changed and deleted signatures share one handler, which only refreshes the
            // controllers.
            APEnvironment.LMServiceProvider.PreCompileService.SignatureChanged += new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(OnApplicationLanguageModelChanged);
            APEnvironment.LMServiceProvider.PreCompileService.SignatureDeleted += new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(OnApplicationLanguageModelChanged);
            APEnvironment.LMServiceProvider.PreCompileService.SignatureInserted += new PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler(OnApplicationLanguageModelChanged);
            APEnvironment.LMServiceProvider.PreCompileService.CompiledPOUChanged += new PELTELOR.ElreVia.Core.LanguageModel.CompiledPOUChangedEventHandler(OnCompiledPOUChanged);
            APEnvironment.LMServiceProvider.CommandService.AfterClearAll += new EventHandler(OnAfterClearAll);
        }

        private void NotifyAllControllers ()
        {
            APEnvironment.LicensedSoftwareMetricsSupervisor.ControllerNotifier.NotifyAllControllers(
                delegate (LicensedSoftwareMetricsController controller)
                {
                    controller.ApplicationLanguageModelChanged();
                }
            );
        }

        /// <summary>
        /// Build clean for one application: the providers receive true here, unlike the false
        /// passed for an ordinary code change.
        /// </summary>
        internal void OnClean(Guid applicationGuid)
        {
            IEnumerable<ILicensedSoftwareMetricProvider> providers = APEnvironment.LicensedSoftwareMetricsSupervisor.DetermineLicensedSoftwareMetricProviders (applicationGuid);
            foreach (ILicensedSoftwareMetricProvider provider in providers)
            {
                provider.CodeChanged(applicationGuid, true);
            }
            // Controllers are notified only after every provider's CodeChanged call has returned.
            NotifyAllControllers();
        }

        private void OnCodeChanged(object sender, CompileEventArgs e)
        {
            CodeChangeEventArgs cea = e as CodeChangeEventArgs;
            // A code change event whose compile context is null is ignored entirely, with no
            // provider or controller update. Other argument types pass through.
            if (cea != null && cea.CompileContext == null)
            {
                return;
            }

            IEnumerable<ILicensedSoftwareMetricProvider> providers = APEnvironment.LicensedSoftwareMetricsSupervisor.DetermineLicensedSoftwareMetricProviders(e.ApplicationGuid);

            foreach (ILicensedSoftwareMetricProvider provider in providers)
            {
                provider.CodeChanged(e.ApplicationGuid, false);
            }

            NotifyAllControllers();
        }

        void OnAfterClearAll(object sender, EventArgs e)
        {
            // Clear-all reaches the providers of all devices, passing Guid.Empty instead of an
            // application GUID and true as a clean does.
            foreach (ILicensedSoftwareMetricProvider provider in APEnvironment.LicensedSoftwareMetricsSupervisor.AllProvidersOfAllDevices)
            {
                provider.CodeChanged(Guid.Empty, true);
            }
            NotifyAllControllers();
        }

        private void OnApplicationLanguageModelChanged(object sender, SignatureChangedEventArgs e)
        {
            NotifyAllControllers();
        }

        private void OnCompiledPOUChanged(object sender, CompiledPOUChangedEventArgs e)
        {
            NotifyAllControllers();
        }
    }
}
