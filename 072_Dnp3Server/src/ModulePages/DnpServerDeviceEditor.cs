/*
 * Creates the editor for a DNP3 server device that is not a module, showing a single page of
 * general parameters.
 */
using Dnp3.Server.ModulePages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Server.ModulePages
{
	[TypeGuid("{04ec33a8-66fe-4b21-8d80-0e281e38336f}")]
	public class DnpServerDeviceEditor : AbstractDeviceEditor
	{		
		#region Methods

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		protected override void CreatePages()
		{
			AddEditorPages(
				new DnpServerGeneralParametersPage(DeviceEditorFrame));
		}

		#endregion
	}

	[TypeGuid("{a01cc449-9354-4c6c-b834-b924e478f681}")]
	public class DnpServerDeviceEditorFactory : IDeviceEditorFactory
	{
		#region IDeviceEditorFactory Members

		public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
		{
			// Neither the device object nor the parameter filter is used, so each call returns a
			// new, identical editor.
			return new DnpServerDeviceEditor();
		}

		/// <summary>
		/// Returns -1 to decline the device and 1000 to accept it.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject)
		{
			// Check if this editor is for the DNP3 server device
			const string DnpServerDeviceId = "1026 8001";
			// The id must match exactly, so for example "1026 8002" returns -1.
			if (deviceObject.DeviceIdentification.Id != DnpServerDeviceId)
				return -1;

			// Don't show it for modules
			if (deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification)
				return -1;

			return 1000;
		}

		#endregion
	}
}
