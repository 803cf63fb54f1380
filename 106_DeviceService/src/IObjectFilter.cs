/*
 * Object filter holding a sequence of object factories as its excludes.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IObjectFilter
	{
		IEnumerable<IObjectFactory> Excludes { get; }
	}
}
