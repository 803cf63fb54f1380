/*
 * Bundles one instance of each helper, created with the object and kept for its lifetime. AP
 * reaches the editor helper and the value parser through this object.
 */
using PELTELOR.ElreVia.Core.Components;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Pous;


namespace CdsObjectsHelper
{
	[TypeGuid("{380d4eed-b1b4-42b6-8d51-e7bb50b2d407}")]
	public class ObjectsHelper : IObjectHelper
	{
		public IDeviceHelper Device { get; } = new DeviceHelper();

		public IEditorHelper Editor { get; } = new EditorHelper();

		public IParameterHelper Parameter { get; } = new ParameterHelper();

		public IPouHelper Pou { get; } = new PouHelper();

		public ITargetHelper TargetHelper { get; } = new TargetHelper();

		public IValueParser ValueParser { get; } = new ValueParser();
	}
}
