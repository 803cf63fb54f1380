/*
 * Supplies set definitions by running every injected initializer against one shared builder the
 * first time GetDefinitions is called. The Lazy field caches the resulting array for each provider
 * instance and returns it on later calls.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using NextoSet;

namespace NextoVickie
{
    [TypeGuid("{CCB989E9-9A90-4FD8-864D-23E2F9CC500B}")]
    public class VickieSetDefinitionProvider : INextoSetDefinitionProvider
    {
        public IEnumerable<INextoSetDefinition> GetDefinitions()
            => lazyDefinitions.Value;

        private static INextoSetDefinition[] CreateVickieSetDefinitions()
        {
            var builder = new VickieSetDefinitionBuilder();

            foreach (var initializer in AP.CreateVickieInitializers())
            {
                initializer.Initialize(builder);
            }

            return builder.GetDefinitions();
        }

        private readonly Lazy<INextoSetDefinition[]> lazyDefinitions = new Lazy<INextoSetDefinition[]>(CreateVickieSetDefinitions);
    }
}
