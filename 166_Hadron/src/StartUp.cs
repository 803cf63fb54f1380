/*
 * Plugin entry point that first makes this assembly's device builder types visible to
 * DeviceBuilder and then, once every system instance exists, registers a fixed list of I/O module
 * identifiers with the shared module list.
 */
using PELTELOR.ElreVia.Core.Components;
using Waa.DiagramEditor.IoMappings;
using Waa.Devices;
using Hadron.Devices;

namespace Hadron
{
	[TypeGuid("{7ad5f091-b30b-4a32-abb5-61b5d36af01d}")]
	[SystemInterface("Hadron.StartUp")]
	public class StartUp : ISystemInstanceRequiresInitialization
	{
		public StartUp()
		{
			// 将Assembly添加到DeviceBUilder的外部Assembly列表中，这样在动态声明生成时，才能使用到
			DeviceBuilder.AddExternalAssembly(typeof(DeviceBuilderHadron).Assembly);
		}

		public void OnAllSystemInstancesAvailable()
		{
			// plugin startup entry
			IIoModulesList modules = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IIoModulesList>();
			// Eight identifiers are added in this order.
			modules.AddIoModule("074B HX1100");
			modules.AddIoModule("074B HX1120");
			modules.AddIoModule("074B HX2200");
			modules.AddIoModule("074B HX2300");
			modules.AddIoModule("074B HX2320");
			modules.AddIoModule("074B HX6000");
			modules.AddIoModule("074B HX6020");
			modules.AddIoModule("074B HX6065");
		}
	}
}
