/*
 * Pairs one versioned object's info with its properties, keyed by property name, as
 * GetPropertyList returns them.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnPropertyList
	{
		ISvnObjectInfo ObjectInfo { get; }
        
        IDictionary<string, ISvnPropertyValue> Properties { get; }
	}
}
