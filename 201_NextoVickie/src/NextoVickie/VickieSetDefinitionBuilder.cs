/*
 * Collects the set definitions that initializers register, one bus device per call. Add requires a
 * Vickie tag and materialises the device pairs once, so the matcher and the service share one
 * list. It then builds criteria, accesses and a service through the shared factory before storing
 * the definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextoSet;

namespace NextoVickie
{
    internal class VickieSetDefinitionBuilder : IVickieSetDefinitionBuilder
    {
        public void Add(string busDeviceId, INextoTag tag, IEnumerable<TargetCpuPair> vickieDevices)
        {
            if (!(tag is INextoVickieTag))
            {
                throw new InvalidOperationException("All tags must be INextoVickieTag.");
            }

            if (!(vickieDevices is IList<TargetCpuPair>))
            {
                vickieDevices = vickieDevices.ToArray();
            }

            var targetMatcher = new VickieSetMatchCriteria(busDeviceId, vickieDevices);
            var accesses = new VickieSetAccesses(targetMatcher);
            var service = AP.NextoSetFactory.CreateService(vickieDevices);
            var definition = AP.NextoSetFactory.CreateDefinition(tag, targetMatcher, accesses, service);

            definitions.Add(definition);
        }

        /// <summary>
        /// Returns a copy, so later Add calls leave arrays already handed out unchanged.
        /// </summary>
        public INextoSetDefinition[] GetDefinitions()
            => definitions.ToArray();

        private readonly List<INextoSetDefinition> definitions = new List<INextoSetDefinition>();
    }
}
