/*
 * Hands out one NextoSet per tag type. Each is built on the first request from the definitions
 * whose tags are of that type, then reused for later requests of the same type.
 */
using System;
using System.Collections.Generic;
using NetExtensions;
using PELTELOR.ElreVia.Core.Components;

namespace NextoSet {
	[TypeGuid("{02C6D07A-A424-4C99-83ED-EABB3001F319}")]
	[SystemInterface("INextoSetRepository")]
	public class NextoSetRepository: INextoSetRepository {
		readonly Dictionary<Type, INextoSet> repository = new Dictionary<Type, INextoSet>();
		public INextoSet GetNextoSet<TTag>() where TTag : INextoTag {
			return DictionaryExtension.GetValueOrCreate(repository, typeof(TTag), () => CreateNextoSet<TTag>());
		}

		static INextoSet CreateNextoSet<TTag>() where TTag : INextoTag {
			return new NextoSet(AP.NextoSetDefinitionRepo.GetDefinitionsOfType<TTag>());
		}
	}
}
