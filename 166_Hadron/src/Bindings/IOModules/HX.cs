using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using Waa.Devices.ModuleBindings;
namespace Hadron.Bindings.IOModules
{
	/// <summary>
	/// Each class only ties one module name to a mapping pair over the "Nexto.CYTATRO" connector and
	/// adds no members. Modules sharing the same pair, such as HX2200, HX2300 and HX2320, share one
	/// mapping layout.
	/// </summary>
	[DeviceBind( "074B HX2200", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x01000002, 0x00000002 )]
	public class HX2200MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX2300", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x01000002, 0x00000002 )]
	public class HX2300MappingBinding : IOMappingAbstract
	{
	}
	/// <summary>
	/// HX6065 keeps the 0x01000002 first value like HX2200, but its second value differs, so it
	/// gets a separate mapping.
	/// </summary>
	[DeviceBind( "074B HX6065", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x01000002, 0x00000035 )]
	public class HX6065MappingBinding : IOMappingAbstract
	{
	}
	/// <summary>
	/// HX8300 and HX8320 use the same 0x02000002 and 0x00000001 pair.
	/// </summary>
	[DeviceBind( "074B HX8300", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x02000002, 0x00000001 )]
	public class HX8300MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX8320", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x02000002, 0x00000001 )]
	public class HX8320MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX6000", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x02000002, 0x00000020 )]
	public class HX6000MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX6020", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x02000002, 0x00000008 )]
	public class HX6020MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX2320", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x01000002, 0x00000002 )]
	public class HX2320MappingBinding : IOMappingAbstract
	{
	}
	[DeviceBind( "074B HX1120", "" )]
	[ConnectorBind( "Nexto.CYTATRO" )]
	[IOMappingBind( 0x02000002, 0x00000004 )]
	public class HX1120MappingBinding : IOMappingAbstract
	{
	}


}
