/*
 * Routes cross-reference lookups for precompiled signatures and variables to whichever service is
 * available: the early service when APEnvironment exposes one, otherwise the regular precompile
 * service. Signature lookups on the regular path prefer the flags-aware interface and fall back to
 * an id-only call.
 */
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal static class PrecompileCrossRefWrapper
    {
        /// <summary>
        /// Returns the nodes referencing one variable, identified by its signature id together with
        /// its own variable id.
        /// </summary>
        internal static IList<ICrossReferenceNode> GetVariableCrossReferences(int signaturePrecompileId, int variablePrecompileId)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
            {
                return APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.GetEarlyVariableCrossReferences(signaturePrecompileId, variablePrecompileId);
            }

            return APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signaturePrecompileId, variablePrecompileId);
        }

        #pragma warning disable CS0612
        internal static IList<ICrossReferenceNode> GetSignatureCrossReferences(int signaturePrecompileId, SignatureCrossReferenceFlags flags)
        {
            if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
            {
                return APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.GetEarlySignatureCrossReferences(signaturePrecompileId, flags);
            }

            // Hier muesste eigentlich nur `APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signaturePrecompileId, flags)`
            // stehen, aber dadurch würde die GetSignatureCrossReferences(int) Implementierung getriggert werden...

            var service = APEnvironment.PrecompileCrossReferenceService as IPrecompileCrossReferenceService3;
            // The as-cast yields null when the registered service lacks the flags-aware interface,
            // selecting the fallback below.
            if (service != null)
            {
                return service.GetSignatureCrossReferences(signaturePrecompileId, flags);
            }

            // This fallback ignores the flags argument; the CS0612 suppression around the method
            // covers this obsolete overload.
            return APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signaturePrecompileId);
        }
        #pragma warning restore CS0612
    }
}
