/*
 * Formats values, and reads and writes device parameter values through a device editor wrapper and
 * a parameter reference. The extended interface adds setting a parameter from an object.
 */
namespace CodeBase.DeviceBinding
{
	public interface IValueAccessProvider
	{
		string FormatValue(object value);

		string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);

		object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef);

		void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);
	}

	public interface IValueAccessProviderEx : IValueAccessProvider
	{
		void SetObjectValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject);
	}
}
