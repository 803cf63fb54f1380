/*
 * Exposes one property value both as raw bytes and as a string.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnPropertyValue
	{
		byte[] RawValue { get; }
       
		string StringValue { get; }
	}
}
