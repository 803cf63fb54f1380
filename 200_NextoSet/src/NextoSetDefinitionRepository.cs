/*
 * Collects the definitions from every injected definition provider once, on first use, and serves
 * them filtered by tag type. Each filtered array is cached per tag type, so later calls for the
 * same type reuse it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;
using static NetExtensions.Contracts;

namespace NextoSet {
	[TypeGuid("{721A733D-DA33-4C0A-B380-3A15436F8AA4}")]
	[SystemInterface("INextoSetDefinitionRepository")]
	public class NextoSetDefinitionRepository: INextoSetDefinitionRepository {
		readonly Lazy<INextoSetDefinition[]> lazyDefinitions = new Lazy<INextoSetDefinition[]>(ReadDefinitions);
		readonly IDictionary<Type, INextoSetDefinition[]> definitionsByTagType = new Dictionary<Type, INextoSetDefinition[]>();

		public IEnumerable<INextoSetDefinition> GetDefinitionsOfType<TTag>() where TTag : INextoTag {
			return definitionsByTagType.GetValueOrCreate(typeof(TTag), () => CreateDefinitionsOfType<TTag>());
		}

		INextoSetDefinition[] CreateDefinitionsOfType<TTag>() where TTag : INextoTag {
			// The is test also accepts tags of derived or implementing types, so asking for a base
			// tag type returns every definition whose tag inherits from it.
			return lazyDefinitions.Value.Where(def => def.Tag is TTag).ToArray();
		}

		static INextoSetDefinition[] ReadDefinitions() {
			return AP.CreateNextoPlcDefinitionProviders()
				.SelectMany(provider => provider.GetDefinitions(), (provider, def) => def)
				.ToArray();
		}
	}
}
