/*
 * Builds object filters from a sequence of object factories passed as excludes, wraps a filter in
 * a relationship, and exposes a default filter.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IObjectConstraintsFactory
	{
		IObjectFilter CreateFilter(IEnumerable<IObjectFactory> excludes);

		IObjectRelationship CreateRelationship(IObjectFilter filter);

		IObjectFilter DefaultFilterAnyObject { get; }
	}
}
