/*
 * Supplies the localized text and description of the device command category and exposes its type
 * guid, which the device commands return as their Category.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{61ACA6D6-F298-47be-972E-99601E7E9410}")]
	public class DeviceCommandCategory : ICommandCategory
	{
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceCommandCategoryText"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceCommandCategoryDescription"); }
		}

		public static Guid TypeGuid
		{
			// Reads the TypeGuid attribute by reflection on every access; index 0 relies on the
			// attribute that sits on this class.
			get { return ((TypeGuidAttribute)typeof(DeviceCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}
	}
}
