/*
 * Names four node kinds: device, connector, parameter and data element.
 */
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	internal enum SelectParameterNodeType
	{
		Device,
		Connector,
		Parameter,
		DataElement,
	}
}
