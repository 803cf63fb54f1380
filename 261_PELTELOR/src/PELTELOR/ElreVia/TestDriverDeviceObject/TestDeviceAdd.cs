using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	public delegate void DeviceTypeChangedEvent();
	/// <summary>
	/// Add is the first member and therefore the default value.
	/// </summary>
	public enum AddMode
	{
		Add,
		Insert,
		Plug,
		External = Add // this build: the name the executor uses for Add (a device added at the end, also at the top)
	}
	/// <summary>
	/// Raises both TypeChanged and the standard PropertyChanged, so listeners may subscribe to
	/// either.
	/// </summary>
	public interface IDeviceTypeModel : System.ComponentModel.INotifyPropertyChanged
	{
		event DeviceTypeChangedEvent TypeChanged;
		string DeviceID { get; }
		string DeviceVersion { get; }
		int DeviceType { get; }
		string ModuleID { get; }
	}
}	
